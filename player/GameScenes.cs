/*
 * Builds the hairies scene and the word game scene. Each builder makes its objects with Obj, adds
 * components whose serialized fields Add and Set fill by name, and wires taps through OnTap. The
 * scene manager is filled last, once every object it points at exists. Scene names given as
 * strings, such as GameScene and LetterBlockScene, must match those passed to
 * Engine.RegisterScene. Object names are what the player's tap and show commands look up.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>One hairy for each level of the shipped game data.</summary>
    private const int NUM_HAIRIES = 2;
    /// <summary>Enough letter blocks for the longest word of the shipped game data.</summary>
    private const int NUM_WORD_BLOCKS = 4;
    /// <summary>One star for each word of a level of the shipped game data.</summary>
    private const int NUM_STARS = 3;

    private static void HairiesScene()
    {
        HairiesSceneManager manager = Obj("HairiesSceneManager").AddComponent<HairiesSceneManager>();

        HairyData[] hairies = new HairyData[NUM_HAIRIES];
        for (int i = 0; i < hairies.Length; i++)
        {
            // Spreads the hairies evenly between x = -500 and x = 500. The divisor NUM_HAIRIES - 1
            // means the spacing needs at least two hairies. With two, Hairy0 sits at (-500, -200)
            // and Hairy1 at (500, -200).
            GameObject go = Obj("Hairy" + i, null, -500f + i * 1000f / (NUM_HAIRIES - 1), -200f);
            // A child placed 150 above its hairy, so its 80 by 80 sprite stays over that hairy
            // wherever the loop puts it; it becomes the controller's m_FireNuggetSprite.
            GameObject nugget = Obj("FireNugget" + i, go, 0f, 150f);
            SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
            HairyController hairy = Add<HairyController>(go,
                "m_FireNuggetSprite", Sprite(nugget, 80, 80),
                "m_SkeletonAnimation", skeleton,
                "m_IdleAnimationController", IdleAnimation(go, skeleton),
                "m_ButtonPressedSound", Clip("hairy_button"));
            OnTap(go, hairy.OnPressed);
            hairies[i].Name = "Hairy" + i;
            hairies[i].HairyController = hairy;
        }

        // The snowman's SkeletonAnimation is added in the Set call below and becomes the manager's
        // m_CentralCharacter, while taps on the snowman go to the manager.
        GameObject snowman = Obj("Snowman", null, 0f, 100f);
        OnTap(snowman, manager.OnSnowmanPress);
        GameObject extras = Obj("Extras", null, 0f, -600f);
        // Extras starts hidden, so the show command reports it as hidden until game code turns it
        // on.
        extras.SetActive(false);
        GameObject yetiNugget = Obj("YetiFireNugget", null, 800f, 400f);
        Sprite(yetiNugget, 80, 80);
        // Button is given no action, so it adds no Tap, and this OnTap gives the ABC button its
        // only handler.
        OnTap(Button("ABC", null, -900f, 650f, null), manager.OnABCButtonPressed);

        Set(manager, "m_GameScene", "GameScene", "m_LetterBlockScene", "LetterBlockScene", "m_HairyDataList", hairies,
            "m_LoadLevelDelay", 0.5f, "m_CentralCharacter", snowman.AddComponent<SkeletonAnimation>(),
            "m_AnimationExtras", extras.AddComponent<SkeletonAnimation>(), "m_YetiHandController", YetiHand(),
            "m_SlideInDelay", 0.5f, "m_PointDelay", 1.5f, "yetiFirenugget", yetiNugget);
    }

    private static void GameScene()
    {
        GameObject go = Obj("GameSceneManager");

        GameObject particles = Obj("StarParticles", null, 0f, 600f);
        particles.AddComponent<ParticleSystem>();
        UI2DSprite[] stars = new UI2DSprite[NUM_STARS];
        for (int i = 0; i < stars.Length; i++)
        {
            // Stars sit in a row at y = 650, 100 apart: x = -100, 0 and 100 for the three stars,
            // with the particle object just below at (0, 600).
            stars[i] = Sprite(Obj("Star" + i, null, -100f + i * 100f, 650f), 80, 80);
        }
        // Added first, so its Start picks the level when none is set before the game starts.
        ScoreManager score = Add<ScoreManager>(go, "m_StarList", stars, "m_ParticleSystem", particles.GetComponent<ParticleSystem>());
        GameSceneManager manager = go.AddComponent<GameSceneManager>();

        GameObject blocks = Obj("Blocks");
        LetterBlockController[] pool = new LetterBlockController[NUM_WORD_BLOCKS];
        for (int i = 0; i < pool.Length; i++)
        {
            GameObject block = Obj("Block" + i, blocks);
            UI2DSprite sprite = Add<UI2DSprite>(block, "width", 200, "height", 200);
            BoxCollider2D collider = block.AddComponent<BoxCollider2D>();
            Add<FallingBlockController>(block, "m_Collider", collider);
            TweenPosition tween = Tween<TweenPosition>(block, 0.5f);
            // m_SnapToThreshold is given as 500 × 500 = 250000, not 500. The block's position
            // tween lasts 0.5 s and starts disabled, as Tween makes it.
            pool[i] = Add<LetterBlockController>(block, "SLIDE_IN_SPEED", 0.5f, "SNAP_TO_SPEED", 0.3f,
                "m_AudioSource", block.AddComponent<AudioSource>(), "m_Sprite", sprite,
                "m_SnapToThreshold", 500f * 500f, "m_TweenPosition", tween);
            // Wired once the controller exists, so the end of each block's snap tween reaches that
            // same block's OnSnapToComplete.
            tween.onFinished.Add(new EventDelegate(pool[i].OnSnapToComplete));
        }

        GameObject sled = Obj("Sled");
        UI2DSprite sledSprite = Add<UI2DSprite>(sled);
        GameObject sledNugget = Obj("SledNugget", sled, 0f, 100f);
        // The controller gets three child objects as its fire, floor and collected nuggets, the
        // fire nugget placed 100 above the sled, plus a disabled 1 s position tween.
        HairySledController sledController = Add<HairySledController>(sled, "m_MoveToWaitDuration", 1f, "m_MoveToFallDuration", 1f,
            "m_MoveToEndDuration", 1.5f, "m_TweenPosition", Tween<TweenPosition>(sled, 1f), "m_FireNugget", sledNugget,
            "m_FloorNugget", Obj("FloorNugget", sled), "m_CollectedNugget", Obj("CollectedNugget", sled));

        GameObject audioYeti = Obj("AudioYeti", null, 800f, -500f);
        OnTap(audioYeti, manager.OnAudioYetiPressed);
        OnTap(Button("Back", null, -900f, 650f, null), manager.OnBackButtonPressed);
        GameObject fade = Obj("ScreenFade");
        GameObject nugget = Obj("FireNugget");
        Sprite(nugget, 80, 80);

        // Scene names here must match Register. m_CliffHeight and m_BlockOverlap are passed as
        // ints and the timings as floats, so each boxed value has to suit its field's type.
        Set(manager, "m_BackgroundImage", Add<UI2DSprite>(Obj("Background")),
            "m_LeftBookendImage", Add<UI2DSprite>(Obj("LeftBookend")), "m_RightBookendImage", Add<UI2DSprite>(Obj("RightBookend")),
            "m_LeftBookendImageOverlay", Add<UI2DSprite>(Obj("LeftBookendOverlay")),
            "m_RightBookendImageOverlay", Add<UI2DSprite>(Obj("RightBookendOverlay")),
            "m_HairySledImage", sledSprite, "m_HairySledController", sledController,
            "m_WordImageSprite", Add<UI2DSprite>(Obj("WordImage", null, 0f, 400f)),
            "m_LetterBlockSceneName", "LetterBlockScene", "m_HairiesScreenName", "HairiesScene",
            "m_LetterBlockList", pool, "m_ScoreManager", score,
            "m_AudioYetiAnimation", Add<AudioYetiController>(audioYeti, "m_SkeletonAnimation", audioYeti.AddComponent<SkeletonAnimation>()),
            "m_YetiHand", YetiHand(), "m_FireNugget", nugget, "m_IceCrackSound", Clip("ice_crack"),
            "m_CliffHeight", 0, "m_BlockOverlap", 20,
            "m_YetiDemoDelay", 0.5f, "m_YetiDemoSwipeDelay", 1f, "m_DisplayWordDelay", 0.5f, "m_HairyAppearsDelay", 0.5f,
            "m_HairySlideInDuration", 1f, "m_SayWordDelay", 0.5f, "m_HighlightWordDelay", 0.5f, "m_AwardStarDelay", 0.5f,
            "m_SoundOutWordDelay", 0.5f, "m_SoundOutPhonicDelay", 0.5f, "m_HairyExitsScreenDelay", 0.5f,
            "m_RandomHairysounds", Clips("hairy_1", "hairy_2"),
            "m_ScreenFade", Add<FadeInOut>(fade, "m_Sprite", Sprite(fade, 2048, 1536)));
    }
}
