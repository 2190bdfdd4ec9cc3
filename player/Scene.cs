/*
 * Builds the game's scene as the Unity scene would hold it: the objects with the real components
 * of src/, every public field that a script reads, and each button and toggle wired to its handler.
 * Each root is built inactive and then activated in order, so every Awake finds what it reads.
 * Pictures are blank placeholder sprites (missing art), named after what they show.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// A blank 100 by 100 sprite, told apart only by its name, which show prints.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name, rect = new Rect(0, 0, 100, 100) };
    /// <summary>
    /// Makes n sprites numbered from 0: Arts("frame", 6) gives frame0 to frame5.
    /// </summary>
    static Sprite[] Arts(string name, int n) => Enumerable.Range(0, n).Select(i => Art(name + i)).ToArray();

    /// <summary>A child object (a root when parent is null) with a component of type T.</summary>
    static T Add<T>(Component parent, string name, bool ui = true) where T : Component
    {
        // UI objects get a RectTransform, which Player takes as the screen centre and which the
        // RectTransform casts below need; world objects keep a plain Transform.
        var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
        // Only roots start inactive; a child takes its root's state and wakes with it.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform);
        // For a Transform type the object's own transform is returned instead of a new component,
        // so Add<RectTransform> gives a bare container object.
        return typeof(Transform).IsAssignableFrom(typeof(T)) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>
    /// Makes a button whose Image shows a sprite named "button" plus its name, such as buttonStart.
    /// The handler goes on onClick, which Player's click invokes.
    /// </summary>
    static Button Btn(Component parent, string name, UnityAction onClick)
    {
        var b = Add<Button>(parent, name);
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        ((Image)b.targetGraphic).sprite = Art("button" + name);
        b.onClick.AddListener(onClick);
        return b;
    }

    static Image Img(Component parent, string name) { var i = Add<Image>(parent, name); i.sprite = Art(name); return i; }

    /// <summary>
    /// Each panel object also carries a PanelManager next to its panel script.
    /// </summary>
    static T Panel<T>(Component canvas, string name) where T : Panel
    {
        var p = Add<T>(canvas, name);
        p.gameObject.AddComponent<PanelManager>();
        return p;
    }

    /// <summary>
    /// The Checkmark child image is the toggle's target graphic; the handler gets the new value on
    /// each change.
    /// </summary>
    static Toggle Tgl(Component parent, string name, UnityAction<bool> onChanged)
    {
        var t = Add<Toggle>(parent, name);
        t.targetGraphic = Img(t, "Checkmark");
        t.onValueChanged.AddListener(onChanged);
        return t;
    }

    public static void Build()
    {
        Engine.Reset();
        Add<SDK>(null, "SDK", false);
        Add<EventSystem>(null, "EventSystem", false);
        BuildAudio();
        // The camera sits at z -10, behind the world objects placed at z 0 to 5.
        Add<Camera>(null, "Main Camera", false).transform.position = new Vector3(0, 0, -10);
        BuildCanvas();
        Add<Game>(null, "Game", false);
        BuildDraw();
        var bg = Add<Background>(null, "Background", false);
        for (int i = 0; i < 3; i++)
        {
            // Three clouds under Background, at (-1, 19, 5), (0, 18, 5) and (1, 17, 5).
            var cloud = Add<SpriteRenderer>(bg, "Cloud" + i, false);
            (cloud.sprite, cloud.transform.position) = (Art("cloud"), new Vector3(i - 1, 19 - i, 5));
        }
        var ip = Add<IndexPoint>(null, "IndexPoint", false);
        // With the camera at (0, 0, -10) and 20 units over 1920 pixels, this point lies at screen
        // (924, 288), where Player clicks it.
        ip.transform.position = new Vector3(4, -7, 0);
        ip.render = ip.gameObject.AddComponent<SpriteRenderer>();
        ((SpriteRenderer)ip.render).sprite = Art("point");
        ip.text = ip.gameObject.AddComponent<TextMesh>();
        ip.gameObject.AddComponent<BoxCollider2D>();
        foreach (GameObject root in Engine.roots) root.SetActive(true);
        // The frame stepped after activation runs the scripts once before the first command.
        Engine.Step();
    }

    static void BuildAudio()
    {
        var am = Add<AudioManager>(null, "AudioManager", false);
        // Four sound sources, Sound0 to Sound3, plus one music source, all children of
        // AudioManager.
        am.SoundSourceList = Enumerable.Range(0, 4).Select(i => Add<AudioSource>(am, "Sound" + i, false)).ToArray();
        am.MusicSource = Add<AudioSource>(am, "Music", false);
        // Silent clips only give each sound a length. Create takes 44100 samples a second, so
        // click's 0.2 s is 8820 samples, and an AudioSource playing it counts as playing for 0.2
        // virtual seconds.
        foreach (var (clip, seconds) in new[] { ("bgm", 60f), ("click", 0.2f), ("pressed", 1f), ("star1", 1.5f), ("star2", 1.5f), ("star3", 1.5f), ("star4", 2f), ("fail", 1.5f) })
            am.clips.Add(AudioClip.Create(clip, (int)(seconds * 44100), 1, 44100, false));
    }

    static void BuildCanvas()
    {
        // The Canvas is a UI root, so every panel below has a RectTransform.
        var canvas = Add<UI>(null, "Canvas");

        // Panels are made in this order as children of the canvas, and they come in that order in
        // its child list and in show's output.
        var home = Panel<HomePanel>(canvas, "HomePanel");
        home.textStar = Add<Text>(home, "TextStar");
        home.toggleSound = Tgl(home, "ToggleSound", home.ToggleSound_Changed);
        home.toggleMusic = Tgl(home, "ToggleMusic", home.ToggleMusic_Changed);
        Btn(home, "Start", home.ButtonStart_Click);
        Btn(home, "AD", home.ButtonAD_Click);
        Btn(home, "Share", home.ButtonShare_Click);
        Btn(home, "Rank", home.ButtonRank_Click);
        Btn(home, "Set", home.ButtonSet_Click);
        // The title moves between anchored positions (0, 500) and (0, 530) over 1.5 s, back and
        // forth without end, since loops -1 means endless.
        var title = Img(home, "Title").gameObject.AddComponent<TweenAnchorPos>();
        (title.beginValue, title.endValue, title.duration, title.loops, title.loopType) = (new Vector3(0, 500), new Vector3(0, 530), 1.5f, -1, LoopType.Yoyo);
        var effect = Add<HomePanelEffect>(home, "HomePanelEffect");
        effect.imageCloud = Img(effect, "Cloud");
        effect.imageCloud2 = Img(effect, "Cloud2");
        effect.imageFrames = Img(effect, "Frames");
        // The Frames image gets six frames, frame0 to frame5. They play once over 0.8 s when
        // started, not on their own at start.
        var frames = effect.imageFrames.gameObject.AddComponent<TweenSprite>();
        (frames.sprites, frames.img, frames.isStartPlay, frames.duration, frames.loop) = (Arts("frame", 6), effect.imageFrames, false, 0.8f, 1);

        var mode = Panel<ModePanel>(canvas, "ModePanel");
        mode.textStar = Add<Text>(mode, "TextStar");
        mode.textMode = Add<Text>(mode, "TextMode");
        mode.btnClassics = Btn(mode, "Classics", mode.ButtonClassics_Click);
        mode.btnEndless = Btn(mode, "Endless", mode.ButtonEndless_Click);
        (mode.endlessSprite, mode.endlessLockSprite) = (Art("endless"), Art("endlessLock"));
        // The dialog is built with its Unlock and Cancel buttons and then hidden, so it shows only
        // once something activates it.
        mode.endlessDialog = Img(mode, "EndlessDialog").gameObject;
        Btn(mode.endlessDialog.transform, "Unlock", mode.ButtonEndlessUnlock_Click);
        Btn(mode.endlessDialog.transform, "Cancel", mode.ButtonEndlessCancel_Click);
        mode.endlessDialog.SetActive(false);
        Btn(mode, "Back", mode.ButtonBack_Click);

        // The level panel is built between the mode and share panels, which keeps its place in the
        // canvas order.
        BuildLevelPanel(canvas);

        var share = Panel<SharePanel>(canvas, "SharePanel");
        Btn(share, "QQ", share.ButtonQQ_Click);
        Btn(share, "WX", share.ButtonWX_Click);
        Btn(share, "Close", share.ButtonClose_Click);

        BuildGamePanel(canvas);

        var guide = Panel<GuidePanel>(canvas, "GuidePanel");
        guide.circle1TFM = Img(guide, "Circle1").rectTransform;
        guide.circle2TFM = Img(guide, "Circle2").rectTransform;
        // Hand is a bare RectTransform holding the finger-down and finger-up images, so both move
        // with it.
        guide.handTFM = Add<RectTransform>(guide, "Hand");
        guide.fingerDown = Img(guide.handTFM, "FingerDown").gameObject;
        guide.fingerUp = Img(guide.handTFM, "FingerUp").gameObject;

        var end = Panel<LevelEndPanel>(canvas, "LevelEndPanel");
        end.frameAni = Img(end, "Frame").gameObject.AddComponent<Animator>();
        end.imageIcon = Add<Image>(end, "Icon");
        // Four star images, Star1 to Star4, kept in that order in the array.
        end.stars = Enumerable.Range(1, 4).Select(i => Img(end, "Star" + i)).ToArray();
        end.imageMedal = Img(end, "Medal");
        end.effect = Img(end, "Effect").gameObject;
        // The Effect image turns a full circle every 4 s at even speed without end, while its
        // alpha swings between 0.5 and 1.
        var spin = end.effect.AddComponent<TweenRotation>();
        (spin.endValue, spin.duration, spin.ease, spin.loops) = (new Vector3(0, 0, 360), 4, Ease.Linear, -1);
        var glow = end.effect.AddComponent<TweenColor>();
        (glow.beginColor, glow.endColor, glow.loop, glow.loopType) = (new Color(1, 1, 1, 0.5f), Color.white, -1, LoopType.Yoyo);
        end.subjectTips = Img(end, "SubjectTips").gameObject;
        end.btnNext = Btn(end, "Next", end.ButtonNext_Click);
        Btn(end, "Back", end.ButtonBack_Click);
        Btn(end, "Restart", end.ButtonRestart_Click);
        Btn(end, "Share", end.ButtonShare_Click);

        var endless = Panel<EndlessEndPanel>(canvas, "EndlessEndPanel");
        endless.textCount = Add<Text>(endless, "TextCount");
        Btn(endless, "Restart", endless.ButtonRestart_Click);
        Btn(endless, "Back", endless.ButtonBack_Click);
        Btn(endless, "Share", endless.ButtonShare_Click);
        // Of the panels made here, only the endless end panel is hidden when built; the others are
        // left active.
        endless.gameObject.SetActive(false);

        var message = Panel<MessagePanel>(canvas, "MessagePanel");
        message.content = Add<Text>(message, "Content");
    }

    static void BuildLevelPanel(Component canvas)
    {
        var level = Panel<LevelPanel>(canvas, "LevelPanel");
        level.textSubject = Add<Text>(level, "TextSubject");
        level.textIndex = Add<Text>(level, "TextIndex");
        level.textStar = Add<Text>(level, "TextStar");
        level.textMedal = Add<Text>(level, "TextMedal");
        // Dots holds three plain dot images and the Point image that level.point refers to.
        var dots = Add<RectTransform>(level, "Dots");
        for (int i = 1; i <= 3; i++) Img(dots, "Dot" + i);
        level.point = Img(dots, "Point").transform;
        // The scroll view covers one whole 1080 by 1920 screen and initialises itself.
        var scroll = Add<ScrollView>(level, "ScrollView");
        (scroll.transform as RectTransform).sizeDelta = new Vector2(1080, 1920);
        scroll.autoInit = true;
        scroll.contentTFM = Add<RectTransform>(scroll, "Content");
        // Makes one page per SubjectType value, named after it and placed 1080 per enum value
        // along x, so the value 2 sits at x 2160.
        foreach (SubjectType type in Enum.GetValues(typeof(SubjectType)))
        {
            var page = Add<SubjectView>(scroll.contentTFM, type.ToString());
            page.type = type;
            (page.transform as RectTransform).anchoredPosition = new Vector2(1080 * (int)type, 0);
            // Each page gets twelve level buttons with levId 1 to 12. Each button has an icon, a
            // Stars group and a medal image.
            for (int id = 1; id <= 12; id++)
            {
                var btn = Add<LevelButton>(page, "Level" + id);
                (btn.levId, btn.star) = (id, Art("star"));
                Add<Image>(btn, "ImageIcon");
                var stars = Add<RectTransform>(btn, "Stars");
                // Four empty-star images, named ImageStar, ImageStar (1), ImageStar (2) and
                // ImageStar (3).
                Img(stars, "ImageStar").sprite = Art("starEmpty");
                for (int s = 1; s <= 3; s++) Img(stars, $"ImageStar ({s})").sprite = Art("starEmpty");
                Img(btn, "ImageMedal");
                // AddButton is called only after the button's children exist.
                btn.AddButton();
            }
        }
        Btn(level, "Back", level.ButtonBack_Click);
    }

    static void BuildGamePanel(Component canvas)
    {
        var game = Panel<GamePanel>(canvas, "GamePanel");
        game.textTitle = Add<Text>(game, "Title");
        game.textTitle2 = Add<Text>(game, "Title2");
        game.btnMenu = Btn(game, "Menu", game.ButtonMenu_Click);
        game.btnTips = Btn(game, "Tips", game.ButtonTips_Click);
        game.imageFade = Add<Image>(game, "Fade");
        // The fade image starts as transparent white.
        game.imageFade.color = new Color(1, 1, 1, 0);

        game.menuView = Img(game, "MenuView").gameObject;
        Btn(game.menuView.transform, "Close", game.ButtonClose_Click);
        Btn(game.menuView.transform, "Level", game.ButtonLevel_Click);
        // An ImageToggle under the menu view, with its own Image and sprites named after it, such
        // as MusicOn and MusicOff. Inside this method the local name Toggle hides the UI type.
        ImageToggle Toggle(string name)
        {
            var t = Add<ImageToggle>(game.menuView.transform, name);
            (t.image, t.enableSprite, t.disableSprite) = (t.gameObject.AddComponent<Image>(), Art(name + "On"), Art(name + "Off"));
            return t;
        }
        game.toggleMusic = Toggle("Music");
        game.toggleAudio = Toggle("Sound");

        // ResultView is a bare container for the messages, stars and perfect effect. Msg2's pieces
        // sit under their own transform so they move together.
        game.resultView = Add<RectTransform>(game, "ResultView").gameObject;
        var result = game.resultView.transform;
        game.imgMsg1bg = Img(result, "Msg1Bg");
        game.imgMsg1 = Img(result, "Msg1");
        game.textMsg1 = Add<Text>(result, "TextMsg1");
        game.msg2TFM = Add<RectTransform>(result, "Msg2");
        game.imgMsg2bg = Img(game.msg2TFM, "Msg2Bg");
        game.imgMsg2 = Img(game.msg2TFM, "Msg2");
        game.textMsg2 = Add<Text>(game.msg2TFM, "TextMsg2");
        // Four star containers, Star1 to Star4, each holding an Image with the star sprite; the
        // array holds the containers' objects.
        game.stars = Enumerable.Range(1, 4).Select(i =>
        {
            var star = Add<RectTransform>(result, "Star" + i);
            Img(star, "Image").sprite = Art("star");
            return star.gameObject;
        }).ToArray();
        game.perfactEffect = Img(result, "Perfect").gameObject;
        // The Perfect image grows from 0 to full size in 0.3 s with OutBack, overshooting slightly
        // before it settles.
        var pop = game.perfactEffect.AddComponent<TweenScale>();
        (pop.beginValue, pop.endValue, pop.duration, pop.ease) = (Vector3.zero, Vector3.one, 0.3f, Ease.OutBack);
        // The image also turns -360 degrees every 3 s forever. The sprite arrays below give two
        // backgrounds and five pictures for each message, plus msg2_short as a separate sprite.
        var turn = game.perfactEffect.AddComponent<TweenRotation>();
        (turn.endValue, turn.duration, turn.ease, turn.loops) = (new Vector3(0, 0, -360), 3, Ease.Linear, -1);

        (game.msg1bgs, game.msg2bgs) = (Arts("msg1bg", 2), Arts("msg2bg", 2));
        (game.msg1Sprites, game.msg2Sprites, game.star0b) = (Arts("msg1_", 5), Arts("msg2_", 5), Art("msg2_short"));
    }

    /// <summary>
    /// The drawing object is a world root. Its collider sits on Draw itself, and points starts as
    /// an empty array rather than null.
    /// </summary>
    static void BuildDraw()
    {
        var draw = Add<Draw>(null, "Draw", false);
        draw.colider2d = draw.gameObject.AddComponent<BoxCollider2D>();
        draw.points = new Vector3[0];
        draw.line = Add<LineRenderer>(draw, "Line", false);
        draw.line2 = Add<LineRenderer>(draw, "Line2", false);
        // Makes a line child named Star<i>Line, drawn in one colour from start to end.
        LineRenderer Band(int i, Color c)
        {
            var band = Add<LineRenderer>(draw, "Star" + i + "Line", false);
            (band.startColor, band.endColor) = (c, c);
            return band;
        }
        // Five bands, Star0Line to Star4Line, each in its own colour.
        draw.star0Render = Band(0, new Color(0.6f, 0.6f, 0.6f));
        draw.star1Render = Band(1, new Color(1, 0.8f, 0.2f));
        draw.star2Render = Band(2, new Color(1, 0.6f, 0.1f));
        draw.star3Render = Band(3, new Color(1, 0.3f, 0.1f));
        draw.star4Render = Band(4, new Color(0.9f, 0.1f, 0.4f));
        // Picture is a world sprite renderer with no sprite; Sphere is a bare transform object.
        draw.spriteRender = Add<SpriteRenderer>(draw, "Picture", false);
        draw.sphere = Add<Transform>(draw, "Sphere", false).gameObject;
    }
}
