/*
 * Turns named scenes into live objects: Register hands each builder to Engine under a name, and
 * Engine.LoadScene later runs the one asked for. Builders make GameObjects with Obj, add
 * components through Add, which fills their private serialized fields by reflection in Set, and
 * wire taps through the Tap component that Player.Tap invokes. Tweens are created disabled and run
 * only when Play, a UIPlayTween or game code starts them. Scenes name one another by strings that
 * must equal the names used in Register. Art and sound are blank textures and one-second clips.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes and the prefab that Unity's editor would hold: each builder makes the objects, adds
/// the scripts, sets their serialized fields (by reflection, as Unity's loader does) and wires the
/// events the inspector would. Blank sprites made here stand for the scenes' art.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Must run before Engine.LoadScene, as Player.Start does. Each string here is the name that
    /// fields such as m_SceneToLoad and the command-line scene argument refer to, with EntryPoint
    /// as Program's default.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterPrefab("LoadingScreen", LoadingScreen);
        Engine.RegisterScene("EntryPoint", EntryPoint);
        Engine.RegisterScene("LogoScene", LogoScene);
        Engine.RegisterScene("IntroScene", IntroScene);
        Engine.RegisterScene("StartScene", StartScene);
        Engine.RegisterScene("LetterBlockScene", LetterBlockScene);
        Engine.RegisterScene("PhonicAnimationScene", PhonicAnimationScene);
        Engine.RegisterScene("LetterTraceScene", LetterTraceScene);
        Engine.RegisterScene("HairiesScene", HairiesScene);
        Engine.RegisterScene("GameScene", GameScene);
    }

    // --- Prefab and start scenes ---

    private static GameObject LoadingScreen()
    {
        // The root holds a background child that carries the manager and a full-screen 2048 × 1536
        // sprite; the root is what this returns.
        GameObject root = Obj("LoadingScreen");
        GameObject background = Obj("LoadingScreenBackground", root);
        Add<LoadingScreenManager>(background, "bgSpr", Sprite(background, 2048, 1536));
        return root;
    }

    private static void EntryPoint()
    {
        Add<EntryPointScene>(Obj("EntryPoint"));
    }

    private static void LogoScene()
    {
        Add<LogoSceneManager>(Obj("LogoSceneManager"), "m_TimerLength", 2f, "m_SceneToLoad", "IntroScene");
    }

    private static void IntroScene()
    {
        AnimatedIntroSceneManager manager = Add<AnimatedIntroSceneManager>(Obj("IntroSceneManager"), "m_SceneToLoad", "StartScene");
        OnTap(Obj("Skip"), manager.OnSkipButtonPressed);
    }

    private static void StartScene()
    {
        GameObject go = Obj("StartSceneManager");
        StartSceneManager manager = go.AddComponent<StartSceneManager>();

        GameObject logo = Obj("Logo", null, 0f, 300f);
        Sprite(logo, 1200, 600);
        // The logo's alpha tween runs from 0 to 1 over 1 s but starts disabled. The UIPlayTween on
        // the same object plays it, and its finish calls OnLogoFadeInFinished.
        Tween<TweenAlpha>(logo, 1f, "from", 0f, "to", 1f);
        UIPlayTween logoPlayTween = Add<UIPlayTween>(logo, "tweenTarget", logo);
        logoPlayTween.onFinished.Add(new EventDelegate(manager.OnLogoFadeInFinished));

        // Start is made hidden, so the player's taps on it are refused until game code shows it.
        GameObject start = Button("Start", null, 0f, -200f, manager.OnStartButtonPressed);
        start.SetActive(false);
        Button("Info", null, 900f, 650f, manager.OnInfoButtonPressed);
        Button("Help", null, 750f, 650f, manager.OnHelpButtonPressed);

        GameObject overlay = Obj("DialogueOverlay");
        GameObject info = Obj("InfoDialogue");
        info.SetActive(false);
        Button("CloseInfo", info, 500f, 400f, manager.OnCloseInfoDialoguePressed);
        Button("WebsiteLink", info, 0f, 100f, manager.OnDorrerenLinkPress);
        Button("StoreLink", info, 0f, -100f, manager.OnDorrerenLinkPress2);
        // DeleteProgress, Yes and No get no action from Button. Their taps below call the manager
        // first and then replay a 0.2 s press tween, whose end runs the matching AnimFinished
        // handler.
        GameObject deleteProgress = Button("DeleteProgress", info, 0f, -300f, null);
        TweenScale deleteTween = PressTween(deleteProgress, manager.OnDeleteProgressButtonAnimFinished);
        OnTap(deleteProgress, () => { manager.OnDeleteProgressPressed(); Play(deleteTween); });

        GameObject deleteDialogue = Obj("DeleteProgressDialogue");
        deleteDialogue.SetActive(false);
        GameObject yes = Button("Yes", deleteDialogue, -200f, -100f, null);
        TweenScale yesTween = PressTween(yes, manager.OnYesButtonAnimFinished);
        OnTap(yes, () => { manager.OnYesButtonPressed(); Play(yesTween); });
        GameObject no = Button("No", deleteDialogue, 200f, -100f, null);
        TweenScale noTween = PressTween(no, manager.OnNoButtonAnimFinished);
        OnTap(no, () => { manager.OnNoButtonPressed(); Play(noTween); });

        GameObject help = Obj("HelpDialogue");
        help.SetActive(false);
        Button("CloseHelp", help, 500f, 400f, manager.OnCloseHelpPressed);
        GameObject navLeft = Button("NavLeft", help, -800f, 0f, manager.OnNavLeftPressed);
        GameObject navRight = Button("NavRight", help, 800f, 0f, manager.OnNavRightPressed);
        // Three page dots in one UIToggle group, at x = -100, 0 and 100. The first starts white
        // and the others black, matching ToggleDot's active and inactive colours. Each change runs
        // the dot's colour update before the manager's NavChanged.
        UIToggle[] helpPanels = new UIToggle[3];
        for (int i = 0; i < helpPanels.Length; i++)
        {
            GameObject dot = Obj("HelpPage" + (i + 1), help, -100f + i * 100f, -500f);
            Sprite(dot, 40, 40).color = i == 0 ? Color.white : Color.black;
            ToggleDot toggleDot = Add<ToggleDot>(dot, "activeColour", Color.white, "inactiveColour", Color.black);
            helpPanels[i] = Add<UIToggle>(dot, "group", 1);
            helpPanels[i].onChange.Add(new EventDelegate(toggleDot.OnToggleChange));
            helpPanels[i].onChange.Add(new EventDelegate(manager.NavChanged));
        }

        // Filled before the first page is switched on below, so the change that fires then finds
        // the manager's fields already set.
        Set(manager, "m_DeleteProgressDialogue", deleteDialogue, "m_InfoDialogue", info, "m_HelpDialogue", help,
            "m_DialogueOverlay", overlay, "m_DeleteProgressButton", deleteProgress, "m_NavLeftButton", navLeft,
            "m_StartButton", start, "m_NavRightButton", navRight, "m_LogoPlayTween", logoPlayTween,
            "m_YesButtonTweenScale", yesTween, "m_NoButtonTweenScale", noTween, "m_helpPanels", helpPanels,
            "introSound", Clip("intro_sound"), "m_SceneToLoad", "LetterBlockScene");
        // The first help page starts active, which hides the left arrow as NGUI's start-up change does.
        helpPanels[0].value = true;
    }

    // --- Letter blocks, phonic movie and tracing ---

    /// <summary>One letter block button for each letter_block_index of the shipped game data.</summary>
    private const int NUM_LETTER_BLOCKS = 4;
    /// <summary>
    /// Each colour names two fields and two textures. Lilac, for example, fills m_LilacSpritePrefab
    /// with art named lilac in the normal set and lilac_selected in the selected set. A colour
    /// without a matching field makes Set throw.
    /// </summary>
    private static readonly string[] COLOURS = { "Blue", "Green", "Lilac", "Pink", "Purple", "Red", "Turquoise", "Yellow" };

    private static void LetterBlockScene()
    {
        LetterBlockSceneManager manager = Obj("LetterBlockSceneManager").AddComponent<LetterBlockSceneManager>();

        GameObject table = Obj("Table", null, 0f, 0f);
        table.AddComponent<UITable>();
        for (int i = 0; i < NUM_LETTER_BLOCKS; i++)
        {
            // Blocks sit 200 apart under the table, at x = -300, -100, 100 and 300 for the four
            // blocks.
            GameObject block = Obj("Block" + i, table, -300f + i * 200f, 0f);
            GameObject ice = Obj("Ice", block);
            GameObject label = Obj("Label", block);
            TweenScale pressTween = Tween<TweenScale>(block, 0.2f, "from", Vector3.one, "to", new Vector3(1.2f, 1.2f, 1f));
            UIPlayTween playTween = Add<UIPlayTween>(block, "tweenTarget", block);
            // The press tween scales from 1 to 1.2 in 0.2 s and the pulse fades alpha from 1 to
            // 0.5 in 0.5 s, both disabled until played. The ice animation is named break.
            LetterBlockButtonController button = Add<LetterBlockButtonController>(block,
                "m_PlayTween", playTween,
                "m_Sprite", Sprite(block, 180, 180),
                "m_IceAnimation", ice.AddComponent<SkeletonAnimation>(),
                "m_IceAnimMeshRenderer", Obj("IceMesh", ice).AddComponent<MeshRenderer>(),
                "m_IceAnimationName", "break",
                "m_Label", label.AddComponent<UILabel>(),
                "m_PulseTween", Tween<TweenAlpha>(block, 0.5f, "from", 1f, "to", 0.5f),
                "m_BlockBreak", Clip("block_break"));
            OnTap(block, () =>
            {
                // A locked block's press animation is off.
                if (playTween.enabled)
                {
                    playTween.Play(true);
                }
                manager.OnLetterBlockPressed(button);
            });
        }

        LetterBlockColours colours = new LetterBlockColours();
        LetterBlockColours selectedColours = new LetterBlockColours();
        // Set changes the object it is given, so the values are set through these object
        // references and the same references go to the manager. Were the colour sets value types,
        // the filled box, not a copy, is what reaches the manager.
        object boxedColours = colours, boxedSelectedColours = selectedColours;
        foreach (string colour in COLOURS)
        {
            Set(boxedColours, "m_" + colour + "SpritePrefab", Art(colour.ToLower(), 180, 180));
            Set(boxedSelectedColours, "m_" + colour + "SpritePrefab", Art(colour.ToLower() + "_selected", 180, 180));
        }

        YetiHandController yetiHand = YetiHand();
        // Only this scene's hand reports its slide tween ending, by calling
        // OnYetiTouchedLetterBlock.
        yetiHand.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(manager.OnYetiTouchedLetterBlock));

        GameObject hairyParent = Obj("HairyButton", null, 700f, -500f);
        GameObject hairy = Obj("Hairy", hairyParent);
        SkeletonAnimation hairySkeleton = hairy.AddComponent<SkeletonAnimation>();
        HairyButtonController hairyButton = Add<HairyButtonController>(hairy,
            "m_SkeletonAnimation", hairySkeleton,
            "m_IdleAnimation", IdleAnimation(hairy, hairySkeleton),
            "showAnimationString", "show",
            "m_ButtonPressedSound", Clip("hairy_button"));
        // The tap goes on the Hairy child, not on HairyButton, and reaches the manager's
        // OnHairyPressed rather than the HairyButtonController.
        OnTap(hairy, manager.OnHairyPressed);
        OnTap(Button("Back", null, -900f, 650f, null), manager.OnBackPressed);

        Set(manager, "m_PhonicScene", "PhonicAnimationScene", "m_HairiesScene", "HairiesScene", "m_Table", table.GetComponent<UITable>(),
            "m_LetterBlockColours", boxedColours, "m_SelectedLetterBlockColours", boxedSelectedColours,
            "m_YetiHandController", yetiHand, "m_HairyScreenButton", hairyButton, "m_LetterTraceDelay", 0.5f);
    }

    private static void PhonicAnimationScene()
    {
        PhonicAnimationSceneManager manager = Add<PhonicAnimationSceneManager>(Obj("PhonicAnimationSceneManager"), "m_LevelToLoad", "LetterTraceScene");
        OnTap(Obj("Skip"), manager.OnSkipButtonPressed);
    }

    private static void LetterTraceScene()
    {
        GameObject go = Obj("LetterTraceManager");
        LetterTraceManager manager = go.AddComponent<LetterTraceManager>();

        GameObject particles = Obj("Particles");
        particles.AddComponent<ParticleSystem>();
        // Sparkles is a child particle system of Particles; only the parent's system is handed to
        // the manager.
        Obj("Sparkles", particles).AddComponent<ParticleSystem>();

        // LetterTraceButtons and LetterTraceTiming are filled through their public fields and then
        // passed whole in the Set call below.
        LetterTraceButtons buttons = new LetterTraceButtons();
        buttons.m_BlackLetterTraceButton_01 = TraceButton("BlackButton1");
        buttons.m_BlackLetterTraceButton_02 = TraceButton("BlackButton2");
        buttons.m_PinkLetterTraceButton_01 = TraceButton("PinkButton1");
        buttons.m_PinkLetterTraceButton_02 = TraceButton("PinkButton2");

        LetterTraceTiming timing = new LetterTraceTiming();
        timing.m_PauseBeforeParticles = 0.2f;
        timing.m_PauseBeforeSound = 0.2f;
        timing.m_PauseBeforeLoadLevel = 0.5f;

        LetterTraceRenderer renderer = Add<LetterTraceRenderer>(Obj("LetterTraceRenderer"),
            "m_LineTex", new Texture2D(32, 32), "m_capLineTex", new Texture2D(32, 32), "m_capTex", new Texture2D(32, 32),
            "randomHairySounds", Clips("hairy_1", "hairy_2"));

        GameObject abc = Button("ABC", null, -900f, 650f, manager.OnABCButtonPressed);
        GameObject laugh1 = Obj("Laugh1", null, -700f, -500f);
        GameObject laugh2 = Obj("Laugh2", null, 700f, -500f);
        laugh1.SetActive(false);
        laugh2.SetActive(false);

        Set(manager, "m_LetterBlockScene", "LetterBlockScene", "m_TraceActivityGuidelinesSprite", Add<UI2DSprite>(Obj("Guidelines")),
            "m_LevelToLoad", "LetterBlockScene", "m_ParticleSystem", particles.GetComponent<ParticleSystem>(),
            "m_LetterTraceButtons", buttons, "m_LetterTraceTiming", timing, "m_ABCButton", abc, "m_LetterTraceRenderer", renderer,
            "laugh1", laugh1.AddComponent<SkeletonAnimation>(), "laugh2", laugh2.AddComponent<SkeletonAnimation>(),
            "randomEndTraceSounds", Clips("laugh_1", "laugh_2"));
    }

    /// <summary>A trace button, hidden until the tracing puts it on a line's start.</summary>
    private static LetterTraceButton TraceButton(string name)
    {
        // Each button starts hidden. Its m_Sprite takes the 100 × 100 unselected size, while the
        // selected art is 120 × 120. Art names follow the object name, as in PinkButton1_selected.
        GameObject go = Obj(name);
        go.SetActive(false);
        return Add<LetterTraceButton>(go,
            "m_AudioClip", Clip("trace"), "m_ButtonPressedSound", Clip("trace_press"),
            "m_lineTex", new Texture2D(32, 32), "m_capLineTex", new Texture2D(32, 32), "m_capTex", new Texture2D(32, 32),
            "m_Sprite", Sprite(go, 100, 100), "m_SelectedSprite", Art(name + "_selected", 120, 120), "m_UnselectedSprite", Art(name, 100, 100),
            "m_LineMaterial", new Material());
    }

    /// <summary>The yeti's pointing hand, which slides in with its TweenPosition.</summary>
    private static YetiHandController YetiHand()
    {
        // Each call makes a new object named YetiHand at the origin, so every scene that calls
        // this gets its own hand; its 1 s slide tween starts disabled.
        GameObject go = Obj("YetiHand");
        return Add<YetiHandController>(go,
            "m_Sprite", Sprite(go, 300, 300),
            "m_LeftHandSpritePrefab", Art("left_hand", 300, 300),
            "m_RightHandSpritePrefab", Art("right_hand", 300, 300),
            "m_TweenPosition", Tween<TweenPosition>(go, 1f),
            "m_SlideOutDelay", 0.5f);
    }

    private static IdleAnimationController IdleAnimation(GameObject go, SkeletonAnimation skeleton)
    {
        // A new AudioClipList for each call, holding the giggle and hum clips, with m_InitialDelay
        // 1 and m_MinDelay and m_MaxDelay of 2 and 4.
        AudioClipList sounds = new AudioClipList();
        Set(sounds, "m_AudioClips", Clips("hairy_giggle", "hairy_hum"));
        return Add<IdleAnimationController>(go, "m_AudioClipList", sounds, "m_IdleAnimationName", "idle",
            "m_InitialDelay", 1f, "m_MinDelay", 2f, "m_MaxDelay", 4f, "m_SkeletonAnimation", skeleton);
    }

    // --- Building blocks ---

    private static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        // The position is set after parenting, so x and y are an offset from the parent.
        // FireNugget0 at (0, 150) under Hairy0 at (-500, -200) lands at (-500, -50).
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>Adds the component and sets its serialized fields, given as name, value pairs.</summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Set throws if a name matches nothing on the component, so a misspelt field stops the
        // scene build at once.
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    private static void Set(object target, params object[] fields)
    {
        // Fields come in name, value pairs, so i moves by two. An odd count runs past the array on
        // the last name, and a name that is not a string fails the cast.
        for (int i = 0; i < fields.Length; i += 2)
        {
            string name = (string)fields[i];
            // Walks from the object's own type up to object, looking only at members declared on
            // each level, because a lookup on a derived type does not return a base class's
            // private fields.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = type.GetField(name, FLAGS);
                // A field beats a property of the same name on the same level. The first level
                // with either one wins, so a derived member hides a base member of the same name.
                PropertyInfo property = field == null ? type.GetProperty(name, FLAGS) : null;
                if (field != null)
                {
                    field.SetValue(target, fields[i + 1]);
                    break;
                }
                if (property != null)
                {
                    property.SetValue(target, fields[i + 1]);
                    break;
                }
                // Reaching the top of the chain with no match throws MissingFieldException, naming
                // the object's runtime type and the member.
                if (type.BaseType == null)
                {
                    throw new MissingFieldException(target.GetType().Name, name);
                }
            }
        }
    }

    /// <summary>A blank texture of the given size standing for the scene's art.</summary>
    private static Sprite Art(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        // The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5).
        return UnityEngine.Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
    }

    private static UI2DSprite Sprite(GameObject go, int width, int height)
    {
        // The art is named after the object, and MakePixelPerfect sizes the widget to its 2D
        // sprite, so width and height set the widget's size.
        UI2DSprite sprite = Add<UI2DSprite>(go, "sprite2D", Art(go.name, width, height));
        sprite.MakePixelPerfect();
        return sprite;
    }

    private static AudioClip Clip(string name)
    {
        // 44100 samples of one channel at 44100 Hz make a one-second clip, created unstreamed.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    private static AudioClip[] Clips(params string[] names)
    {
        return Array.ConvertAll(names, Clip);
    }

    private static void OnTap(GameObject go, Action action)
    {
        // Each call adds another Tap. Player.Tap uses the one GetComponent returns, so an object
        // should get a tap action only once.
        go.AddComponent<Tap>().onTap = action;
    }

    private static GameObject Button(string name, GameObject parent, float x, float y, Action action)
    {
        GameObject go = Obj(name, parent, x, y);
        Sprite(go, 150, 150);
        // Without an action the button has no Tap, so the player's tap is refused until the caller
        // wires one, as StartScene does to pair a handler with a press tween.
        if (action != null)
        {
            OnTap(go, action);
        }
        return go;
    }

    /// <summary>A tween that waits, disabled, until something plays it.</summary>
    private static T Tween<T>(GameObject go, float duration, params object[] fields) where T : UITweener
    {
        T tween = Add<T>(go, fields);
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    /// <summary>A button's press animation, whose end runs the given handler.</summary>
    private static TweenScale PressTween(GameObject go, EventDelegate.Callback onFinished)
    {
        // Scales from 1 to 1.2 over 0.2 s. The handler sits on the tween's own onFinished, so it
        // runs each time the press ends.
        TweenScale tween = Tween<TweenScale>(go, 0.2f, "from", Vector3.one, "to", new Vector3(1.2f, 1.2f, 1f));
        tween.onFinished.Add(new EventDelegate(onFinished));
        return tween;
    }

    private static void Play(UITweener tween)
    {
        // Rewinds before playing, so a second press starts again from scale 1 instead of from the
        // finished end state.
        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
