using UnityEngine;

public class EntryPointScene : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        // This scene only hands off to StartScene.
        Application.LoadLevel("StartScene");
	}
}
