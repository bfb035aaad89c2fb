/*
 * Tests the data the game rests on: the shipped and bad level JSON, save keys kept in per-user
 * files, user renaming, the PlayerPrefs-backed store, the strings resource, the on-screen log, the
 * word scrambler and the letter trace parser. Most tests start with Play.Reset, and those that
 * read resources point Resources.root at a fresh temporary folder and write their own files into
 * it, so no test depends on the shipped resources or on another test's state. The two pure tests,
 * for the store and the scrambler, skip Play.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HairyPhonics;
using UnityEngine;
using Xunit;

/// <summary>Jobs 11 to 14, the calls other code makes, and the rules of the data they rest on.</summary>
public class DataTests
{
    /// <summary>
    /// A minimal one-level game file with one phonic and one word. The theory below breaks it in
    /// one place: it either drops the hairy_sled entry or points the word at a letter block, lb_zz,
    /// that blocks.json does not define.
    /// </summary>
    private const string LEVEL = "{\"levels\":[{\"level_index\":0,\"letter_block_colour\":\"red\",\"hairy_skeleton\":\"h\","
        + "\"background_image\":\"b\",\"left_bookend\":\"l\",\"right_bookend\":\"r\",\"hairy_sled\":\"s\","
        + "\"phonics\":[{\"name\":\"a\",\"letter_block_index\":0,\"letter_trace_filename\":\"a\"}],"
        + "\"words\":[{\"word\":\"a\",\"image\":\"i\",\"sound_id\":\"w\",\"letter_blocks\":[\"lb_a\"]}]}]}";

    [Fact]
    public void GameDataManagerLoadsTheShippedLevelsPhonicsAndWords()
    {
        Play.Reset();
        GameData gameData = GameDataManager.Instance.GameData;

        // The shipped data has two levels. Level 1's phonics are ch then e, indexed 0 and 1 in
        // file order, and its second word is built from the blocks a, ch and e.
        Assert.Equal(2, gameData.NumLevels);
        LevelData level = gameData.LevelDataList[1];
        Assert.Equal(new[] { "ch", "e" }, level.PhonicList.Select(p => p.PhonicName));
        Assert.Equal(new[] { 0, 1 }, level.PhonicList.Select(p => p.PhonicIndex));
        Assert.Equal(new[] { "a", "ch", "e" }, level.WordList[1].LetterBlockList.Select(b => b.Name));
        Assert.True(level.silentEndings);
        Assert.False(gameData.LevelDataList[0].silentEndings);
        Assert.Equal("k", level.twoPartTranslations.Single(t => t.block == "ch").sound);
        Assert.Null(level.LeftBookendOverlay);
    }

    [Theory]
    [InlineData(LEVEL, "\"hairy_sled\":\"s\",", "", "Unable to find object \"hairy_sled\" in json data!")]
    [InlineData(LEVEL, "\"lb_a\"]", "\"lb_zz\"]", "Letter block \"lb_zz\" not found!")]
    [InlineData("not json", "", "", "Unable to parse raw JSON!")]
    public void ParseLogsAnErrorAndFailsOnBadGameData(string data, string cut, string replacement, string error)
    {
        Play.Reset();
        Resources.root = Play.Temp();
        Play.WriteResource("blocks.json", "{\"letter_blocks\":[{\"letter_block_id\":\"lb_a\",\"name\":\"a\",\"image\":\"i\",\"highlighted_image\":\"h\",\"sound_id\":\"a\"}]}");
        // An empty cut means the data is used as it stands; string.Replace throws on an empty old
        // value, so the check is needed.
        Play.WriteResource("game.json", cut.Length > 0 ? data.Replace(cut, replacement) : data);
        Dictionary<string, LetterBlockData> blocks = new Dictionary<string, LetterBlockData>();
        // The blocks must be parsed first, because the game parser looks up each word's
        // letter_blocks ids in the dictionary this call fills.
        Assert.True(new LetterBlockDataParser("blocks", blocks).Parse());

        Assert.False(new GameDataParser("game", blocks).Parse());
        // Debug.LogError prints with an "error: " prefix, so the logged message is checked through
        // the printed output.
        Assert.Contains("error: " + error, Play.Output.ToString());
    }

    [Fact]
    public void ProgressIsKeptInTheUsersSaveFileAcrossRuns()
    {
        Play.Reset();
        SaveDataManager.Instance.SaveData.SetTraceActivityComplete(0, 1);
        SaveDataManager.Instance.SaveData.UnlockGameActivity(1);

        Assert.True(File.Exists(Path.Combine(Play.SaveDir, "default", "UserData.xml")));
        // A fresh object loading the default user's file proves the progress reached disk, not
        // just the manager's memory.
        User.UserId = "default";
        HairyPhonicsSaveData reloaded = new HairyPhonicsSaveData();
        reloaded.Load();
        Assert.True(reloaded.IsTraceComplete(0, 1));
        Assert.False(reloaded.IsTraceComplete(0, 0));
        Assert.True(reloaded.IsGameUnlocked(1));
    }

    [Fact]
    public void UnlockAllLevelsCompletesAllButTheLastLevelAndResetLeavesOnlyLevelZerosTracing()
    {
        Play.Reset();
        SaveDataManager manager = SaveDataManager.Instance;
        // With two levels, level 0 ends fully complete, while level 1 is only unlocked for tracing
        // and the game, so not every game is complete.
        manager.UnlockAllLevels();
        Assert.True(manager.SaveData.IsGameComplete(0) && manager.SaveData.AreAllTraceActivitiesComplete(0));
        Assert.False(manager.IsEveryGameComplete());
        Assert.False(manager.SaveData.AreAllTraceActivitiesComplete(1));
        Assert.True(manager.SaveData.IsTraceUnlocked(1) && manager.SaveData.IsGameUnlocked(1));

        manager.Reset();

        // Keys carry two-digit numbers, e.g. trace_complete_00_00 is level 0, activity 0. After
        // Reset, only level 0's trace unlock is still saved.
        Assert.True(Play.Saved("trace_00"));
        foreach (string key in new[] { "trace_01", "trace_complete_00_00", "game_00", "game_complete_00", "game_complete_01" })
        {
            Assert.False(Play.Saved(key), key);
        }
        Assert.False(manager.SaveData.IsTraceUnlocked(1));
    }

    [Fact]
    public void RenamingAUserMovesTheFolderAndKeepsTheData()
    {
        // Starts with trace_complete_00_00 already saved for the default user, so the rename has
        // data to carry.
        Play.Reset("trace_complete_00_00");

        User.UpdateUserID("ann");

        Assert.False(Directory.Exists(Path.Combine(Play.SaveDir, "default")));
        Assert.True(File.Exists(Path.Combine(Play.SaveDir, "ann", "UserData.xml")));
        Assert.Equal("ann", User.UserId);
        Assert.True(User.GetBool("trace_complete_00_00"));
        Assert.Equal(0, User.Index);
    }

    [Fact]
    public void SAMDataStoreRoundTripsThroughPlayerPrefs()
    {
        // A fresh key each run keeps this store apart from anything else in PlayerPrefs, which
        // lasts for the whole test process.
        string key = "store_" + Guid.NewGuid().ToString("N");
        SAMDataStore store = SAMDataStore.LoadFromPlayerPrefs(key);
        store.SAMDataCollection("Main").SetValue("stars", 3);
        store.SAMDataCollection("Main").SetValue("name", "Ann");
        store.Save();

        SAMDataStore loaded = SAMDataStore.LoadFromPlayerPrefs(key);
        Assert.Equal(3, loaded.SAMDataCollection("Main").GetValueAsInt("stars", 0));
        Assert.Equal("Ann", loaded.SAMDataCollection("Main").GetValueAsString("name", string.Empty));
    }

    [Fact]
    public void LevelSaveDataKeysCarryTheTwoDigitLevelAndActivity()
    {
        // With game_complete_01 saved, Load on level 1 finds its game complete, which shows the
        // level is written with two digits.
        Play.Reset("game_complete_01");
        LevelSaveData level = new LevelSaveData(1, 2);
        level.Load();
        Assert.True(level.IsGameComplete);

        level.SetTraceActivityComplete(1);
        level.UnlockTraceActivity();

        // Completing activity 1 of level 1 writes trace_complete_01_01, and unlocking writes
        // trace_01. Activity 0 stays unsaved.
        Assert.True(Play.Saved("trace_complete_01_01"));
        Assert.True(Play.Saved("trace_01"));
        Assert.False(Play.Saved("trace_complete_01_00"));
    }

    [Fact]
    public void StringStoreReadsKeyValueLinesOfTheStringsResource()
    {
        Play.Reset();
        Resources.root = Play.Temp();
        // Each line is "key: value". The asserts show that <nl> becomes a newline and that the
        // first of two equal keys wins. A value ends at its next colon, so the url reads "http". A
        // line starting with // gives no key, and GetStrings collects help, help01 and help02,
        // stopping at the missing help03.
        Play.WriteResource("Strings.txt", "// note: a comment\ntitle: Hello<nl>World\ntitle: Again\nurl: http://site\nhelp: one\nhelp01: two\nhelp02: three\nhelp04: five\n");
        StringStore store = StringStore.Instance;

        Assert.Equal("Hello" + Environment.NewLine + "World", store.GetString("title"));
        Assert.Equal("http", store.GetString("url"));
        Assert.Equal(new[] { "one", "two", "three" }, store.GetStrings("help"));
        Assert.Equal(string.Empty, store.GetString("// note"));

        // One placed in the scene serves strings before its Start has run.
        UnityEngine.Object.Destroy(store.gameObject);
        // One frame is run so the destroyed store is gone before a new one is built.
        Engine.Step();
        new GameObject("Strings", typeof(StringStore));
        Assert.Equal("http", StringStore.Instance.GetString("url"));
    }

    [Fact]
    public void DebugOnScreenDrawsMessagesLoggedAfterShowUntilClearedOrHidden()
    {
        Play.Reset();
        DebugOnScreen screen = DebugOnScreen.Instance;
        // Only messages logged after Show are kept for drawing.
        Debug.Log("before");
        screen.Show();
        Debug.Log("hello");
        // Drawn texts come from a completed frame, so one Step is needed before they can be
        // checked.
        Engine.Step();
        Assert.Contains("hello", GUI.DrawnTexts);
        Assert.DoesNotContain("before", GUI.DrawnTexts);

        GUI.Click("Clear");
        // Two frames are needed: the first delivers the click to the Clear button, and the second
        // draws the list without the cleared message.
        Engine.Step();
        Engine.Step();
        Assert.DoesNotContain("hello", GUI.DrawnTexts);

        GUI.Click("Hide");
        Engine.Step();
        Engine.Step();
        Assert.Empty(GUI.DrawnTexts);
    }

    [Fact]
    public void WordScramblerMovesEveryItemButPossiblyTheLast()
    {
        // Counts 0 to 5 take in the empty and one-item lists. Fifty runs each are used because the
        // order is random.
        for (int count = 0; count < 6; count++)
        {
            List<int> items = Enumerable.Range(0, count).ToList();
            for (int run = 0; run < 50; run++)
            {
                List<int> scrambled = WordScrambler.ScrambleItems(items);
                // The result holds the same items, only reordered.
                Assert.Equal(items, scrambled.OrderBy(i => i));
                // Items equal their first indexes, so value i at index i means it did not move.
                // The last index is left out of the check.
                for (int i = 0; i < count - 1; i++)
                {
                    Assert.NotEqual(i, scrambled[i]);
                }
            }
        }
    }

    [Fact]
    public void LetterTraceParserReadsLinesAndBeziersAndRefusesAWrongCoordinateCount()
    {
        Play.Reset();
        Resources.root = Play.Temp();
        // One letter with two lines. In a line entry, the four numbers are the start x and y, then
        // the end x and y. A bezier's eight numbers are the start, control A, control B and end.
        // The second line has only three numbers, which is a wrong count.
        Play.WriteResource("trace.json", "[[[{\"line\":[0,0,10,20]},{\"bezier\":[10,20,1,2,3,4,5,6]}],[{\"line\":[0,0,10]}]]]");
        Phoneme phoneme = new Phoneme("x");

        // Parse still succeeds overall; the bad line is left with null segments and an error is
        // logged.
        Assert.True(new LetterTraceParser().Parse("trace", phoneme));

        List<Line> lines = phoneme.GetLetter(0).LineList;
        LineSegmentData curve = lines[0].m_LineSegments[1];
        Assert.False(lines[0].m_LineSegments[0].IsBezierCurve);
        Assert.Equal(new Vector2(10, 20), lines[0].m_LineSegments[0].endPoint);
        Assert.True(curve.IsBezierCurve);
        Assert.Equal(new[] { new Vector2(10, 20), new Vector2(1, 2), new Vector2(3, 4), new Vector2(5, 6) },
            new[] { curve.startPoint, curve.controlPointA, curve.controlPointB, curve.endPoint });
        Assert.Null(lines[1].m_LineSegments);
        Assert.Contains("error: Invalid point data!", Play.Output.ToString());
    }
}
