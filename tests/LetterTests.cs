using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>Jobs 6 to 8 through the player: letter blocks, phonic movie, tracing.</summary>
public class LetterTests
{
    private static LetterBlockButtonController Block(int index)
    {
        return Play.Find<LetterBlockButtonController>("Block" + index);
    }

    /// <summary>Drags the trace button to its line's end.</summary>
    private static void Trace(string button)
    {
        Vector2 end = Play.Find<LetterTraceButton>(button).Line.EndPoint;
        Play.Do("drag " + button + " " + end.x + " " + end.y, "wait 0.5");
    }

    [Fact]
    public void PressingAnOpenBlockSaysItsPhonicPlaysItsMovieAndOpensThePhonicScene()
    {
        Play.Start("LetterBlockScene");
        Play.Do("wait 2.5");
        Assert.Equal("t", ((UILabel)Play.Field(Block(0), "m_Label")).text);
        Assert.Equal("blue", ((UI2DSprite)Play.Field(Block(0), "m_Sprite")).sprite2D.name);
        Assert.Equal("green", ((UI2DSprite)Play.Field(Block(2), "m_Sprite")).sprite2D.name);

        // Block 2 is locked, so tapping it plays no sound even after a second.
        Play.Do("tap Block2", "wait 1");
        Assert.False(Play.Printed("sfx: ch"));
        // Tapping an open block sets the phonic and level and plays its sound at once. The movie
        // and the scene change follow.
        Play.Do("tap Block1");
        Assert.Equal("a", GameManager.Instance.CurrentPhonic.PhonicName);
        Assert.Equal(0, GameManager.Instance.CurrentLevel.LevelIndex);
        Assert.True(Play.Printed("sfx: a"));
        Play.Do("wait 1");
        Assert.True(Play.Printed("movie: Videos/a.mp4"));
        Assert.Equal("PhonicAnimationScene", Engine.CurrentScene);
    }

    [Theory]
    [InlineData("Back", "StartScene")]
    [InlineData("Hairy", "HairiesScene")]
    public void LetterBlockSceneButtonsLeaveForTheirScenes(string button, string scene)
    {
        Play.Start("LetterBlockScene");
        Play.Do("tap " + button, "wait 0.5");
        Assert.Equal(scene, Engine.CurrentScene);
    }

    [Fact]
    public void ABlockIsLockedIceBreakingOrUnlockedFromTheSave()
    {
        // Level 0's tracing is open with phonic 1 traced, so block 1 is open without ice. Block 0
        // pulses until its ice breaks, and blocks 2 and 3 stay locked.
        Play.Start("LetterBlockScene", "trace_00", "trace_complete_00_01");
        Play.Do("wait 0.1");
        Assert.True(Block(1).IsEnabled);
        Assert.False(((MeshRenderer)Play.Field(Block(1), "m_IceAnimMeshRenderer")).gameObject.activeSelf);
        Assert.False(Block(0).IsEnabled);
        Assert.True(((TweenAlpha)Play.Field(Block(0), "m_PulseTween")).enabled);
        Assert.False(Block(2).IsEnabled);

        Play.Do("wait 2.5");
        Assert.True(Block(0).IsEnabled);
        Assert.True(Play.Printed("sfx: block_break"));
        Assert.False(Block(2).IsEnabled);
        Assert.False(Block(3).IsEnabled);
    }

    [Fact]
    public void ANewPlayersYetiPointsAtTheFirstBlockOnceAndSlidesOut()
    {
        Play.Start("LetterBlockScene");
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("YetiHand"));
        YetiHandController hand = Play.Find<YetiHandController>("YetiHand");
        TweenPosition slide = hand.GetComponent<TweenPosition>();
        Assert.Equal(Block(0).transform.position, slide.to);
        int touched = 0;
        // This counter shows that the hand empties the slide's finish list after one slide.
        slide.onFinished.Add(new EventDelegate(() => touched++));

        Play.Do("wait 3");
        Assert.Empty(slide.onFinished);
        Assert.Equal(1, touched);

        // Pointing again slides in from the start, after the last slide ended.
        hand.PointAt(Vector3.zero);
        Engine.Step();
        Assert.NotEqual(Vector3.zero, hand.transform.localPosition);
    }

    [Fact]
    public void ThePhonicSceneShowsThePhonicsMovieThenTracingAndSkipGoesAtOnce()
    {
        Play.Start("PhonicAnimationScene");
        Play.Choose(1, 0);
        Play.Do("wait 1.1");
        Assert.True(Play.Printed("movie: Videos/ch.mp4"));
        Assert.Equal("LetterTraceScene", Engine.CurrentScene);

        Play.Start("PhonicAnimationScene");
        Play.Do("tap Skip");
        Assert.Equal("LetterTraceScene", Engine.CurrentScene);
    }

    [Fact]
    public void TracingEveryLineCompletesThePhonicSavesItAndReturnsToTheBlocks()
    {
        Play.Start("LetterTraceScene");
        Play.Choose(1, 0);
        LetterTraceRenderer renderer = Play.Find<LetterTraceRenderer>("LetterTraceRenderer");
        // Once the guide lines start fading, one more frame gives an alpha between full and none.
        Play.WaitUntil(() => (bool)Play.Field(renderer, "m_bFadeOut"));
        Engine.Step();
        List<VectorLine> drawn = (List<VectorLine>)Play.Field(renderer, "m_VectorLineList");
        Assert.InRange(drawn[0].GetColor(0).a, 1, 254);
        // After 1.5 s the guide lines are fully gone.
        Play.Do("wait 1.5");
        Assert.Equal(5, drawn.Count);
        Assert.Equal(0, drawn[0].GetColor(0).a);
        LetterTraceButton first = Play.Find<LetterTraceButton>("BlackButton1");
        // Only the first button is shown, on its line's start. The next one stays invisible until
        // its turn.
        Assert.Equal((Vector3)first.Line.StartPoint, first.transform.position);
        Assert.Equal(0f, Play.Find<UI2DSprite>("BlackButton2").color.a);

        // Black 1, Black 2 and then Pink 2 trace the whole phonic. Only level 1, phonic 0 is saved
        // as complete.
        Trace("BlackButton1");
        Assert.True(Play.Find<ParticleSystem>("Particles").isPlaying);
        Assert.True(Play.Printed("sfx: ting"));
        Trace("BlackButton2");
        Trace("PinkButton2");
        Assert.True(Play.Printed("Phoneme complete!"));
        Assert.True(Play.Saved("trace_complete_01_00"));
        Assert.False(Play.Saved("trace_complete_01_01"));

        Play.Do("wait 2");
        Assert.Equal("LetterBlockScene", Engine.CurrentScene);
    }

    [Fact]
    public void EveryLetterOfAThreeLetterPhonemeIsTracedOnTheSharedButtons()
    {
        Play.Start("LetterTraceScene");
        Play.Choose(0, 0);
        string shipped = Resources.root;
        // Only the root moves, so the letter's texture is copied from the shipped root. The trace
        // data gives t three letters of one vertical line each.
        Resources.root = Play.Temp();
        Play.WriteResource("Data/LetterTracingData/1.1/t.json",
            "[[[{\"line\":[-300,0,-300,200]}]],[[{\"line\":[0,0,0,200]}]],[[{\"line\":[300,0,300,200]}]]]");
        Directory.CreateDirectory(Path.Combine(Resources.root, "Textures/LetterTrace/Activities"));
        File.Copy(Path.Combine(shipped, "Textures/LetterTrace/Activities/t.png"), Path.Combine(Resources.root, "Textures/LetterTrace/Activities/t.png"));
        Play.SetField(Play.Find<LetterTraceManager>("LetterTraceManager"), "randomEndTraceSounds",
            new[] { AudioClip.Create("laugh_1", 1, 1, 1, false), AudioClip.Create("laugh_2", 1, 1, 1, false), AudioClip.Create("laugh_3", 1, 1, 1, false) });
        Play.Do("wait 7");

        // The first letter uses BlackButton1, and the other two letters reuse BlackButton2.
        Trace("BlackButton1");
        LetterTraceButton shared = Play.Find<LetterTraceButton>("BlackButton2");
        for (int letter = 1; letter < 3; letter++)
        {
            // An early release puts the shared button back on this letter's line.
            Play.Do("drag BlackButton2 0 0");
            Assert.Equal((Vector3)shared.Line.StartPoint, shared.transform.position);
            Trace("BlackButton2");
        }
        Assert.True(Play.Printed("Phoneme complete!"));
    }

    [Fact]
    public void AnEarlyReleaseClearsTheDrawnLineAndPutsTheButtonBack()
    {
        Play.Start("LetterTraceScene");
        Play.Choose(0, 0);
        Play.Do("wait 4");
        LetterTraceButton button = Play.Find<LetterTraceButton>("BlackButton1");
        Vector3 start = button.transform.position;
        // The pointer is moved by hand: the button is selected at its position, then the pointer
        // moves 100 down over two frames, which draws one traced line.
        Input.mousePosition = start;
        button.OnSelected();
        Engine.Step();
        Input.mousePosition = start + new Vector3(0f, -100f, 0f);
        Engine.Step();
        List<VectorLine> traced = (List<VectorLine>)Play.Field(button, "m_TracedLineList");
        VectorLine line = traced[0];

        // On an early release the traced line is destroyed and the button returns to its start.
        button.OnDeselected();
        Assert.Empty(traced);
        Assert.True(line.IsDestroyed);
        Assert.Equal(start, button.transform.position);

        // The ABC button still leaves for the blocks after a trace is cut short.
        Play.Do("tap ABC", "wait 0.5");
        Assert.Equal("LetterBlockScene", Engine.CurrentScene);
    }
}
