using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 5 through the player: boot, logo, intro, start menu, delete progress.</summary>
public class StartTests
{
    [Fact]
    public void EntryPointHandsOffToStartScene()
    {
        Play.Start("EntryPoint");
        Play.Do("wait 0.1");
        Assert.Equal("StartScene", Engine.CurrentScene);
    }

    [Fact]
    public void LogoTimerFadesInTheLoadingScreenWhichLoadsIntroAndFadesAway()
    {
        Play.Start("LogoScene");
        // The logo timer fires between 1.9 and 2.1 seconds, so the loading screen must not exist
        // yet here.
        Play.Do("wait 1.9");
        Assert.Null(GameObject.Find("LoadingScreenBackground"));

        Play.Do("wait 0.2");
        Assert.True(Play.Find<UI2DSprite>("LoadingScreenBackground").color.a > 0f);
        Assert.False(Play.Printed("scene: IntroScene"));
        // The intro scene loads only after the fade-in, about 2.5 seconds in, and the loading
        // screen is gone once it has.
        Play.Do("wait 0.4");
        Assert.True(Play.Printed("scene: IntroScene"));
        Assert.Null(GameObject.Find("LoadingScreenBackground"));
    }

    [Fact]
    public void IntroPlaysItsMovieThenStartSceneAndSkipGoesAtOnce()
    {
        Play.Start("IntroScene");
        Play.Do("wait 1.1");
        Assert.True(Play.Printed("movie: Videos/intro.mp4"));
        Assert.Equal("StartScene", Engine.CurrentScene);

        Play.Start("IntroScene");
        Play.Do("tap Skip");
        Assert.Equal("StartScene", Engine.CurrentScene);
    }

    [Fact]
    public void StartMenuShowsStartAfterTheLogoAndOpensItsDialoguesLinksAndLetterBlocks()
    {
        Play.Start("StartScene");
        Assert.False(Play.Shown("Start"));
        Play.Do("wait 2.5");
        Assert.True(Play.Shown("Start"));
        Assert.True(Play.Printed("sfx: intro_sound"));

        Play.Do("tap Info", "tap StoreLink");
        Assert.True(Play.Printed("open url: https://itunes.apple.com/"));
        Play.Do("tap CloseInfo", "tap Help", "tap NavRight");
        Assert.False(Play.Shown("InfoDialogue"));
        Assert.True(Play.Find<UIToggle>("HelpPage2").value);
        // Only the selected help page is white; the others stay black.
        Assert.Equal(Color.white, Play.Find<UI2DSprite>("HelpPage2").color);
        Assert.Equal(Color.black, Play.Find<UI2DSprite>("HelpPage1").color);

        Play.Do("tap CloseHelp");
        Assert.False(Play.Shown("HelpDialogue"));
        Play.Do("tap Start");
        Assert.Equal("LetterBlockScene", Engine.CurrentScene);
    }

    [Fact]
    public void DeleteProgressYesResetsTheSaveAndNoJustCloses()
    {
        Play.Start("StartScene", "trace_complete_00_00", "game_00");
        Play.Do("tap Info", "tap DeleteProgress", "wait 0.3", "tap No", "wait 0.3");
        Assert.False(Play.Shown("DeleteProgressDialogue"));
        Assert.True(Play.Saved("game_00"));

        Play.Do("tap DeleteProgress", "wait 0.3");
        Assert.True(Play.Shown("DeleteProgressDialogue"));
        Play.Do("tap Yes", "wait 0.3");
        Assert.False(Play.Shown("DeleteProgressDialogue"));
        // Yes leaves the fresh trace_00 key and removes the keys passed in at start.
        Assert.True(Play.Saved("trace_00"));
        Assert.False(Play.Saved("trace_complete_00_00"));
        Assert.False(Play.Saved("game_00"));
    }

    [Fact]
    public void HelpArrowsHideOnTheFirstAndLastPages()
    {
        Play.Start("StartScene");
        Play.Do("tap Help");
        Assert.False(Play.Shown("NavLeft"));
        Assert.True(Play.Shown("NavRight"));

        // Two steps from page 1 reach page 3, which is the last page.
        Play.Do("tap NavRight", "tap NavRight");
        Assert.True(Play.Shown("NavLeft"));
        Assert.False(Play.Shown("NavRight"));
        Assert.True(Play.Find<UIToggle>("HelpPage3").value);

        Play.Do("tap NavLeft");
        Assert.True(Play.Shown("NavLeft") && Play.Shown("NavRight"));
    }

    [Fact]
    public void ADueRatePromptKeepsStartHiddenUntilItIsDismissed()
    {
        Play.Start("StartScene");
        // This is set before the 2.5 second logo delay ends, so the rate prompt takes the place of
        // the Start button.
        RateGame.Instance.PromptDue = true;
        Play.Do("wait 2.5");
        Assert.True(Play.Printed("rate prompt"));
        Assert.False(Play.Shown("Start"));

        RateGame.Instance.Dismiss();
        Assert.True(Play.Shown("Start"));
    }

    [Fact]
    public void ASecondLoadReplacesTheFirstLoadingScreen()
    {
        Play.Start("LetterBlockScene");
        Play.Do("tap Back");
        GameObject first = GameObject.Find("LoadingScreen");
        Play.Do("tap Back");

        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // detect, so the first loading screen must really be destroyed.
        Assert.True(first == null);
        Assert.NotNull(GameObject.Find("LoadingScreen"));
        Play.Do("wait 0.5");
        Assert.Equal("StartScene", Engine.CurrentScene);
    }
}
