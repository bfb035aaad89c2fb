/*
 * Drives the hairies scene and the spelling game through Play's scripted player. Play.Start opens
 * a scene with the listed save keys already saved, and Play.Do runs steps such as "wait", "tap"
 * and "drag". The asserts read shown objects, printed lines, with sounds printed as "sfx: name",
 * and saved keys. Private fields are read and written by reflection through Play.Field and
 * Play.SetField. The helpers find the GameSceneManager, read its placed blocks and drag blocks
 * onto the bridge once they are enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 10 through the player: the hairies and the spelling game.</summary>
public class GameTests
{
    private static GameSceneManager Game { get { return Play.Find<GameSceneManager>("GameSceneManager"); } }

    /// <summary>
    /// The blocks on the bridge, in the order they were placed.
    /// </summary>
    private static List<LetterBlockController> Placed { get { return (List<LetterBlockController>)Play.Field(Game, "m_PlacedBlocks"); } }

    private static LetterBlockController Block(int index)
    {
        return Play.Find<LetterBlockController>("Block" + index);
    }

    private static bool Enabled(int block)
    {
        // A block takes drags only while this private flag is set.
        return (bool)Play.Field(Block(block), "m_bIsEnabled");
    }

    /// <summary>Waits for the blocks to come back, then drags the given ones onto the bridge.</summary>
    private static void Drop(params int[] blocks)
    {
        Play.WaitUntil(() => Enabled(blocks[blocks.Length - 1]));
        foreach (int block in blocks)
        {
            // The point 0, 0 is where each drop lands. The half-second wait between drags lets
            // each block settle before the next one is dragged.
            Play.Do("drag Block" + block + " 0 0", "wait 0.5");
        }
    }

    [Fact]
    public void TappingTheFireNuggetMeltsTheHairyAndOpensItsGame()
    {
        // Level 0's tracing is unlocked and its traces 0 and 1 are done, so hairy 0 holds a nugget
        // and hairy 1 holds none.
        Play.Start("HairiesScene", "trace_00", "trace_complete_00_00", "trace_complete_00_01");
        Play.Do("wait 1.5");
        Assert.True(Play.Shown("FireNugget0"));
        Assert.False(Play.Shown("FireNugget1"));
        Assert.True(Play.Shown("YetiHand"));
        // The hand slides in its sprite's width at the (1, 2) slope, mirrored for a nugget left of centre.
        TweenPosition slide = Play.Find<TweenPosition>("YetiHand");
        // The offset (-600/√5, 300/√5) is 300 × (-2, 1)/√5: a 300-unit slide with x negated for
        // the left side, checked to two decimal places.
        Assert.Equal(-600 / System.Math.Sqrt(5), (slide.to - slide.from).x, 2);
        Assert.Equal(300 / System.Math.Sqrt(5), (slide.to - slide.from).y, 2);

        Play.Do("tap Hairy0");
        // The melt sound and the hidden nugget come at once; the scene changes only after the
        // wait.
        Assert.True(Play.Printed("sfx: block_break"));
        Assert.False(Play.Shown("FireNugget0"));
        Play.Do("wait 4");
        Assert.Equal("GameScene", Engine.CurrentScene);
        Assert.Equal(0, GameManager.Instance.CurrentLevel.LevelIndex);
    }

    [Fact]
    public void AHairyIsFrozenHoldsANuggetOrIsMeltedFromTheSave()
    {
        // Level 0's game is complete and level 1's traces are done, so hairy 0 is melted and opens
        // its game within 0.6 s, while hairy 1 is ready to melt.
        Play.Start("HairiesScene", "game_complete_00", "trace_complete_01_00", "trace_complete_01_01");
        Play.Do("wait 0.1");
        Assert.False(Play.Shown("FireNugget0"));
        Assert.True(Play.Find<HairyController>("Hairy1").IsReadyToMelt);
        Play.Do("tap Hairy0", "wait 0.6");
        Assert.Equal("GameScene", Engine.CurrentScene);

        Play.Start("HairiesScene");
        // With nothing saved, tapping either frozen hairy changes no scene.
        Play.Do("tap Hairy0", "tap Hairy1", "wait 4");
        Assert.False(Play.Find<HairyController>("Hairy0").IsReadyToMelt);
        Assert.Equal("HairiesScene", Engine.CurrentScene);
        Play.Do("tap ABC", "wait 0.5");
        Assert.Equal("LetterBlockScene", Engine.CurrentScene);
    }

    [Fact]
    public void TheSnowmanMakesEveryoneDanceOnceEveryGameIsComplete()
    {
        // With only level 0's game complete, the snowman plays no music. With both games complete,
        // it plays hp1_music, shows Extras and hides the yeti's nugget.
        Play.Start("HairiesScene", "game_complete_00");
        Play.Do("tap Snowman");
        Assert.False(Play.Printed("sfx: hp1_music"));

        Play.Start("HairiesScene", "game_complete_00", "game_complete_01");
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("YetiFireNugget"));
        Play.Do("tap Snowman");
        Assert.True(Play.Printed("sfx: hp1_music"));
        Assert.True(Play.Shown("Extras"));
        Assert.False(Play.Shown("YetiFireNugget"));
    }

    [Fact]
    public void SpellingEveryWordCompletesTheGameAndUnlocksTheNextLevel()
    {
        Play.Start("GameScene");
        Play.Do("wait 2");
        Assert.True(Play.Printed("sfx: word_at"));
        // The game places the first word's Block0 itself, so only Block1 is dropped. The next two
        // words take three and four blocks, and each word earns the next star.
        Play.WaitUntil(() => Placed.Count == 1);
        Assert.Same(Block(0), Placed[0]);

        Drop(1);
        Play.WaitUntil(() => Play.Shown("Star0"));
        Assert.True(Play.Shown("WordImage"));
        Assert.False(Play.Shown("Star1"));
        Drop(0, 1, 2);
        Play.WaitUntil(() => Play.Shown("Star1"));
        Drop(0, 1, 2, 3);
        Play.WaitUntil(() => Engine.CurrentScene == "LetterBlockScene");

        Assert.True(Play.Printed("Hairy reached nugget position!"));
        // Finishing level 0 saves its game as complete and unlocks level 1's tracing, but not
        // level 1's game.
        Assert.True(Play.Saved("game_complete_00"));
        Assert.True(Play.Saved("game_00"));
        Assert.True(Play.Saved("trace_01"));
        Assert.False(Play.Saved("game_complete_01"));
    }

    [Fact]
    public void TheGameStartsOnTheFirstLevelWhenNoneIsChosen()
    {
        Play.Start("GameScene");
        // Unity sets no order between the scene's Start methods: here the game's runs first.
        Play.Find<ScoreManager>("GameSceneManager").enabled = false;
        Play.Do("wait 1.5");
        Assert.Equal(0, GameManager.Instance.CurrentLevel.LevelIndex);
        Assert.True(Play.Printed("sfx: word_at"));
    }

    [Fact]
    public void TheLastGameOfAllOpensTheHairiesWithTheNugget()
    {
        Play.Start("GameScene", "game_complete_00");
        Play.Choose(1, 0);
        // Three words of three blocks each finish the last level's game, which returns to the
        // hairies with the yeti's nugget shown.
        Drop(0, 1, 2);
        Drop(0, 1, 2);
        Drop(0, 1, 2);
        Play.WaitUntil(() => Engine.CurrentScene == "HairiesScene");
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("YetiFireNugget"));
    }

    [Fact]
    public void AWrongSpellingCrashesTheSledAndDropsTheBlocksForAnotherTry()
    {
        Play.Start("GameScene");
        Play.Choose(0, 1);
        // Blocks in the wrong order crash the sled: the fall message is printed, the bridge is
        // emptied and block 0 falls. Then the right order earns the first star.
        Drop(1, 0);
        Play.Do("wait 1.5");
        Assert.True(Play.Printed("Hairy reached fall position!"));
        Assert.Empty(Placed);
        Assert.True(Block(0).GetComponent<FallingBlockController>().IsFalling);

        Drop(0, 1);
        Play.WaitUntil(() => Play.Shown("Star0"));
    }

    [Fact]
    public void OnlyTheLastPlacedBlockCanBePickedUpAgain()
    {
        Play.Start("GameScene");
        Play.Choose(1, 0);
        Drop(0, 1);
        Vector3 first = Block(0).transform.position;

        // Block0 lies under Block1, so dragging it leaves it in place. Dragging Block1, the last
        // one placed, takes it off the bridge and away from the drop height.
        Play.Do("drag Block0 300 -600", "wait 0.5");
        Assert.Equal(first, Block(0).transform.position);
        Play.Do("drag Block1 300 -600", "wait 0.5");
        Assert.Equal(new[] { Block(0) }, Placed);
        Assert.NotEqual(0f, Block(1).transform.position.y);
    }

    [Fact]
    public void ScoreManagerLogsAnErrorAndHidesNoStarWhenStarsAndWordsDiffer()
    {
        Play.Start("GameScene");
        ScoreManager score = Play.Find<ScoreManager>("GameSceneManager");
        UI2DSprite[] stars = (UI2DSprite[])Play.Field(score, "m_StarList");
        // Only two stars remain for level 0's three words. The mismatch is logged, and all three
        // star objects stay shown.
        Play.SetField(score, "m_StarList", new[] { stars[0], stars[1] });
        Play.Do("wait 0.1");

        Assert.True(Play.Printed("error: Number of stars does not match the number of words for this game!"));
        Assert.True(Play.Shown("Star0") && Play.Shown("Star1") && Play.Shown("Star2"));
    }

    [Fact]
    public void FadeInOutIgnoresAFadeAskedForWhileOneRuns()
    {
        Play.Start("GameScene");
        FadeInOut fade = Play.Find<FadeInOut>("ScreenFade");
        int fadedOut = 0, fadedIn = 0;
        fade.FadeOut(() => fadedOut++);
        // The fade-in asked for while the fade-out runs is dropped. Only the fade-out's callback
        // runs, and the screen ends fully opaque.
        fade.FadeIn(() => fadedIn++);
        Play.Do("wait 1.5");

        Assert.Equal(1, fadedOut);
        Assert.Equal(0, fadedIn);
        Assert.Equal(1f, Play.Find<UI2DSprite>("ScreenFade").color.a);
    }

    [Fact]
    public void TheBackButtonLeavesAndTheAudioYetiSaysTheWordAgain()
    {
        Play.Start("GameScene");
        Play.Do("wait 1.5", "tap AudioYeti");
        // Splitting the output on the sound's line counts its plays: once at the start and once
        // for the tap.
        Assert.Equal(2, Play.Output.ToString().Split("sfx: word_at").Length - 1);
        Play.Do("tap Back", "wait 0.5");
        Assert.Equal("HairiesScene", Engine.CurrentScene);
    }

    [Fact]
    public void NextLevelAfterTheLastLevelIsNull()
    {
        Play.Reset();
        // With the last level current, there is no next level.
        GameManager.Instance.CurrentLevel = GameDataManager.Instance.GameData.LevelDataList[1];
        Assert.Null(GameManager.Instance.NextLevel);
        GameManager.Instance.CurrentLevel = null;
        Assert.Equal(1, GameManager.Instance.NextLevel.LevelIndex);
    }
}
