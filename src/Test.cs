/*
 * Parses the letter-block resource into a dictionary, then hands that dictionary to the game-data
 * parser, so the two parses must run in this order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Test : MonoBehaviour 
{
    // Use this for initialization
    void Start()
    {
        Dictionary<string, LetterBlockData> letterBlockDataList = new Dictionary<string, LetterBlockData>();
        LetterBlockDataParser letterBlockDataParser = new LetterBlockDataParser("Data/GameData/letter_block_data", letterBlockDataList);
        letterBlockDataParser.Parse();

        GameDataParser gameDataParser = new GameDataParser("Data/GameData/hp1_game_data", letterBlockDataList);
        gameDataParser.Parse();
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
}
