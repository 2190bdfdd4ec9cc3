/*
 * Plays each user-facing job through the scene that SceneTest builds. Every test drives the game
 * only with player commands (click, drag, press, key, wait, menu) and reads back three things: the
 * printed log, the objects that are shown, and the saved PlayerPrefs data. Press and Hold turn a
 * stick length into a hold time of one frame per sixth of a unit. NotNew marks a level as played
 * so that the tutorial stays off. OpenLevel raises the first subject's maxLevel just enough to
 * open the level it is given.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of shared/JOBS.md, played through the player's scene.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartBuildsHomePlaysMusicEffectBackgroundAndCallsTheSdk()
    {
        // A fresh save has no stars, so the home star total reads 0.
        Assert.Equal("0", TextOf("HomePanel/TextStar"));
        Assert.Contains("[sound] play bgm (loop)", started);
        Assert.Contains("[android] CallStatic TuiSongType()", started);
        Assert.Contains("[android] CallStatic GameBannerADshow()", started);
        Assert.Contains("[android] CallStatic GameBannerADprestrain()", started);
        // After 1.2 s the frame animation has started, but the clouds are still fully transparent.
        // After a further 1.5 s both clouds have faded in to full alpha.
        Run("wait 1.2");
        Assert.StartsWith("frame", Get<Image>("HomePanelEffect/Frames").sprite.name);
        Assert.Equal(0f, Get<Image>("HomePanelEffect/Cloud").color.a);
        Run("wait 1.5");
        Assert.Equal(1f, Get<Image>("HomePanelEffect/Cloud").color.a);
        Assert.Equal(1f, Get<Image>("HomePanelEffect/Cloud2").color.a);
        Transform first = Get<Transform>("Background/Cloud0"), last = Get<Transform>("Background/Cloud2");
        // Cloud0 starts above 19.2. Moving it to y 20 makes the background place it one unit below
        // the last cloud on the next frame, within three decimals.
        Assert.True(first.position.y > 19.2f);
        first.position = new Vector3(-1, 20, 5);
        Run("wait 0.1");
        Assert.Equal(last.position.y - 1, first.position.y, 3);
    }

    [Fact]
    public void ProgressIsSavedFreshLoadedLaterAndStartsFreshWhenUnreadable()
    {
        // The first start writes the save at once, with the first level of the first subject open.
        Assert.Equal(1, Saved().subjects[0].maxLevel);
        // Three stars on the fifth level of the second subject give a home total of 3 once the
        // data has been saved and reloaded.
        Game.userData.subjects[1].stars[4] = 3;
        Game.SaveData();
        Restart();
        Assert.Equal("3", TextOf("HomePanel/TextStar"));
        // A save that is not JSON is logged as a failure and replaced by fresh data. The fresh
        // data is also written back, so maxLevel reads 1 again.
        PlayerPrefs.SetString("UserData", "not json");
        Assert.Contains("Load UserData Fail.", Restart());
        Assert.Equal("0", TextOf("HomePanel/TextStar"));
        Assert.Equal(1, Saved().subjects[0].maxLevel);
    }

    [Fact]
    public void HomeButtons()
    {
        Assert.Contains("ButtonAD_Click", Run("click HomePanel/AD"));
        Assert.Contains("ButtonRank_Click", Run("click HomePanel/Rank"));
        Run("click HomePanel/Share");
        // The QQ handler logs before the click sound plays.
        Assert.Contains("ButtonQQ_Click\n[sound] play click", Run("click SharePanel/QQ"));
        Assert.Contains("ButtonWX_Click", Run("click SharePanel/WX"));
        Run("click SharePanel/Close");
        Assert.False(Shown("SharePanel"));
        // The Set button toggles the two mute toggles: the first click shows them and the second
        // hides them.
        Run("click HomePanel/Set");
        Assert.True(Shown("HomePanel/ToggleSound") && Shown("HomePanel/ToggleMusic"));
        Run("click HomePanel/Set");
        Assert.False(Shown("HomePanel/ToggleSound") || Shown("HomePanel/ToggleMusic"));
        Run("click HomePanel/Start");
        Assert.True(Shown("ModePanel") && !Shown("HomePanel"));
    }

    [Fact]
    public void MutesSilenceSoundAndMusicAndHoldAfterRestart()
    {
        // Muting sound and then music means the Start click prints no sound line. The music source
        // keeps playing, only muted.
        Run("click HomePanel/Set", "click HomePanel/ToggleSound", "click HomePanel/ToggleMusic");
        Assert.DoesNotContain("[sound]", Run("click HomePanel/Start"));
        AudioSource music = AudioManager.DefaultMusicSource;
        Assert.True(music.mute && music.isPlaying);
        // Both mutes come back from PlayerPrefs on restart, so the restart prints no sound lines
        // and the toggles show as off.
        string again = Restart();
        Assert.DoesNotContain("[sound]", again);
        Assert.True(AudioManager.SoundMute && AudioManager.MusicMute && AudioManager.DefaultMusicSource.mute);
        Run("click HomePanel/Set");
        Assert.False(Get<Toggle>("HomePanel/ToggleSound").isOn || Get<Toggle>("HomePanel/ToggleMusic").isOn);
        // Turning music back on unmutes the source that was already playing.
        Run("click HomePanel/ToggleMusic");
        Assert.True(!AudioManager.DefaultMusicSource.mute && AudioManager.DefaultMusicSource.isPlaying);
        // After Engine.Reset, calling SetMusicMute alone still stores MusicMute as 1 in
        // PlayerPrefs.
        Engine.Reset();
        AudioManager.SetMusicMute(true);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicMute", 0));
    }

    [Fact]
    public void EscapeOrHomeOnTheHomeScreenQuitsAndKeepsTheData()
    {
        Run("click HomePanel/Start");
        // Neither key quits from the mode screen. Only the home screen quits.
        Assert.DoesNotContain("QuiteGame", Run("key Escape", "key Home"));
        Run("click ModePanel/Back");
        // Quitting clears Game.userData after the data has been written to the PlayerPrefs file.
        // Restart(false) is used next because the game has already quit.
        Assert.Contains("[android] CallStatic QuiteGame()", Run("key Home"));
        Assert.True(Engine.hasQuit);
        Assert.Null(Game.userData);
        Assert.Contains("UserData", File.ReadAllText(PlayerPrefs.path));
        Restart(false);
        Assert.Contains("[android] CallStatic QuiteGame()", Run("key Escape"));
    }

    [Fact]
    public void ModeScreenSwipesBetweenClassicAndEndless()
    {
        // Two stars on the first level show as the mode screen's star total.
        Game.userData.subjects[0].stars[0] = 2;
        Run("click HomePanel/Start");
        Assert.Equal("2", TextOf("ModePanel/TextStar"));
        // A 150 drag leaves the mode screen on page 1. A -300 drag moves it to page 2, where only
        // Endless can be clicked, and +300 moves it back.
        Run("drag ModePanel 150");
        Assert.Equal("1 / 2", TextOf("ModePanel/TextMode"));
        Run("drag ModePanel -300");
        Assert.Equal("2 / 2", TextOf("ModePanel/TextMode"));
        Assert.False(Get<Button>("ModePanel/Classics").interactable);
        Assert.True(Get<Button>("ModePanel/Endless").interactable);
        Run("drag ModePanel 300");
        Assert.Equal("1 / 2", TextOf("ModePanel/TextMode"));
        Assert.True(Get<Button>("ModePanel/Classics").interactable);
        Run("click ModePanel/Back");
        Assert.True(Shown("HomePanel") && !Shown("ModePanel"));
    }

    [Fact]
    public void ClassicOpensTheLevelScreen()
    {
        Run("click HomePanel/Start", "click ModePanel/Classics");
        Assert.True(Shown("LevelPanel") && !Shown("ModePanel"));
        // Choosing Classic sets the play mode to LEVEL before the level screen appears.
        Assert.Equal(PlayMode.LEVEL, Game.userData.mode);
    }

    [Fact]
    public void LockedEndlessAsksToPayAndStaysLockedUnpaid()
    {
        Run("click HomePanel/Start", "drag ModePanel 300", "click ModePanel/Endless");
        Assert.True(Shown("ModePanel/EndlessDialog"));
        // Unlock asks the SDK to pay for item 1. With no reply within a second, endlessState stays
        // 0 and the dialog stays open.
        Assert.Contains("[android] Call StartPay(1)", Run("click EndlessDialog/Unlock", "wait 1"));
        Assert.Equal(0, Game.userData.endlessState);
        Assert.True(Shown("ModePanel/EndlessDialog"));
        Run("click EndlessDialog/Cancel");
        Assert.False(Shown("ModePanel/EndlessDialog"));
        // Clicking Endless again after Cancel keeps the locked sprite while nothing has been paid.
        Run("click ModePanel/Endless");
        Assert.Equal("endlessLock", Get<Image>("ModePanel/Endless").sprite.name);
        // A BuySuccess for item 1 saves endlessState 1, swaps in the unlocked sprite and leaves
        // the dialog hidden.
        SDK.sdk.BuySuccess("1");
        Assert.Equal(1, Saved().endlessState);
        Assert.Equal("endless", Get<Image>("ModePanel/Endless").sprite.name);
        Assert.False(Shown("ModePanel/EndlessDialog"));
    }

    [Fact]
    public void FinishingLevel12WithAStarUnlocksEndlessRounds()
    {
        // NotNew stops the tutorial, so the hold scores normally. A single star on level 12 saves
        // endlessState 1.
        NotNew();
        OpenLevel(12);
        Hold(Draw.star1 + 0.5f);
        Assert.Equal(1, Saved().endlessState);
        // After the last level of a subject the end panel shows the subject tips instead of Next.
        Assert.True(Shown("LevelEndPanel/SubjectTips") && !Shown("LevelEndPanel/Next"));
        Run("click LevelEndPanel/Back", "click LevelPanel/Back", "drag ModePanel 300", "click ModePanel/Endless");
        // With endless open, the Endless button goes straight into a round on the first floor, and
        // the draw collider is ready for input.
        Assert.False(Shown("ModePanel/EndlessDialog"));
        Assert.Equal("无尽模式", TextOf("GamePanel/Title"));
        Assert.Equal("第1层", TextOf("GamePanel/Title2"));
        Assert.True(Get<Collider2D>("Draw").enabled);
    }

    [Fact]
    public void LevelScreenShowsSubjectSumsAndEachButton()
    {
        var animal = Game.userData.subjects[0];
        (animal.maxLevel, animal.stars[0], animal.stars[1]) = (3, 4, 2);
        Run("click HomePanel/Start", "click ModePanel/Classics");
        Assert.Equal(new[] { "动物专题", "1/4", "6", "1" }, new[] { "TextSubject", "TextIndex", "TextStar", "TextMedal" }.Select(t => TextOf("LevelPanel/" + t)));
        // Level 1 shows the full picture, its third star filled and a medal. Level 2 shows its
        // first star filled, its second empty and no medal.
        Assert.Equal("full", Get<Image>("ANIMAL/Level1/ImageIcon").sprite.name);
        Assert.Equal("star", Get<Image>("ANIMAL/Level1/Stars/ImageStar (3)").sprite.name);
        Assert.True(Shown("ANIMAL/Level1/ImageMedal"));
        Assert.Equal("star", Get<Image>("ANIMAL/Level2/Stars/ImageStar (1)").sprite.name);
        Assert.Equal("starEmpty", Get<Image>("ANIMAL/Level2/Stars/ImageStar (2)").sprite.name);
        Assert.False(Shown("ANIMAL/Level2/ImageMedal"));
        // With maxLevel 3, level 4 is locked and has no icon sprite.
        Assert.True(GameObject.Find("ANIMAL/Level4").GetComponent<LevelButton>().IsLocked);
        Assert.Null(Get<Image>("ANIMAL/Level4/ImageIcon").sprite);
        Run("click LevelPanel/Back");
        Assert.True(Shown("ModePanel"));
    }

    [Fact]
    public void SwipingPagesChangesTheSubject()
    {
        // A -400 drag followed by 0.3 s snaps to the second page. Its content sits at x -1080, one
        // page width, and the page dot moves to sibling index 1.
        Run("click HomePanel/Start", "click ModePanel/Classics", "drag LevelPanel/ScrollView -400", "wait 0.3");
        Assert.Equal("打扮专题", TextOf("LevelPanel/TextSubject"));
        Assert.Equal("2/4", TextOf("LevelPanel/TextIndex"));
        Assert.Equal(1, Get<Transform>("LevelPanel/Dots/Point").GetSiblingIndex());
        Assert.Equal(-1080f, Get<RectTransform>("ScrollView/Content").anchoredPosition.x, 1);
    }

    [Fact]
    public void LockedLevelShowsAMessageAndAnOpenLevelStarts()
    {
        // A fresh save opens only level 1, so level 2 shows the locked message until the message
        // panel is clicked.
        Run("click HomePanel/Start", "click ModePanel/Classics", "click ANIMAL/Level2");
        Assert.Equal("通过上一关后解锁", TextOf("MessagePanel/Content"));
        Run("click MessagePanel");
        Assert.False(Shown("MessagePanel"));
        Run("click ANIMAL/Level1");
        Assert.True(Shown("GamePanel") && !Shown("LevelPanel"));
        Assert.Equal("动物专题", TextOf("GamePanel/Title"));
        // Level 1 opens the game screen with the first subject's title and Draw.levId set to 1.
        Assert.Equal(1, Draw.levId);
    }

    [Fact]
    public void ARoundWalksTheOutlineScoresAndEndsOnTheLevelEndPanel()
    {
        NotNew();
        OpenLevel(1);
        // A length halfway between the star3 and star4 thresholds scores three stars.
        float len = (Draw.star3 + Draw.star4) / 2;
        Press(len);
        Run("wait 0.1");
        // The stick grows in sixths of a unit, so its tip stands at round(len*6)/6. For example,
        // 7.3 units gives 44 frames and a tip at about 7.333.
        Assert.Equal((float)System.Math.Round(len * 6) / 6, Get<LineRenderer>("Draw/Line2").GetPosition(1).y, 2);
        Run("wait 0.6");
        // Three stars show the full picture. The outline line holds three positions at this point
        // of the walk.
        Assert.Equal("full", Get<SpriteRenderer>("Draw/Picture").sprite.name);
        Assert.Equal(3, Get<LineRenderer>("Draw/Line").numPositions);
        // About 2.9 s in, the result view shows three stars with its message and plays the star3
        // sound.
        string round = Run("wait 2.2");
        Assert.True(Shown("GamePanel/ResultView/Star3") && !Shown("GamePanel/ResultView/Star4"));
        Assert.Equal("msg1_3", Get<Image>("ResultView/Msg1").sprite.name);
        Assert.Contains("[sound] play star3", round);
        // 5.6 s later the end panel shows Next, the full picture and exactly three stars. It has
        // no medal and no subject tips, and its frame plays the Drop state.
        Run("wait 5.6");
        Assert.True(Shown("LevelEndPanel/Next"));
        Assert.Equal("full", Get<Image>("LevelEndPanel/Icon").sprite.name);
        Assert.True(Get<Image>("LevelEndPanel/Star3").enabled && !Get<Image>("LevelEndPanel/Star4").enabled);
        Assert.False(Get<Image>("LevelEndPanel/Medal").enabled || Shown("LevelEndPanel/SubjectTips"));
        Assert.Equal("Drop", Get<Animator>("LevelEndPanel/Frame").playingState);
    }

    [Fact]
    public void TheTutorialCapsTheStickAndEndsOnlyAtFullLength()
    {
        // Without NotNew, level 1 runs the tutorial with the finger shown pressing.
        OpenLevel(1);
        Assert.True(Shown("GuidePanel/Hand/FingerDown"));
        // The first one-second press leaves the stick at 10 units and the menu disabled.
        Run("press Draw 1", "wait 2");
        Assert.Equal(10f, Get<LineRenderer>("Draw/Line2").GetPosition(1).y, 2);
        Assert.False(Get<Button>("GamePanel/Menu").interactable);
        // A second press brings the stick to Draw.length and switches the hand to the finger-up
        // pose.
        Run("press Draw 1");
        Assert.Equal(Draw.length, Get<LineRenderer>("Draw/Line2").GetPosition(1).y);
        Assert.True(Shown("GuidePanel/Hand/FingerUp") && !Shown("GuidePanel/Hand/FingerDown"));
        // The finished tutorial saves four stars for level 1 and closes the guide panel.
        Run("wait 8");
        Assert.Equal(4, Saved().subjects[0].stars[0]);
        Assert.True(Shown("LevelEndPanel") && !Shown("GuidePanel"));
    }

    [Fact]
    public void ATapCancelsAndPressesDuringARoundAreIgnored()
    {
        NotNew();
        OpenLevel(1);
        // A 0.05 s press counts as a tap. It starts and stops the pressed loop, draws no stick and
        // keeps the Menu and Tips buttons usable.
        Assert.Contains("[sound] play pressed (loop)\n[sound] stop pressed", Run("press Draw 0.05", "wait 0.1"));
        Assert.Equal(0, Get<LineRenderer>("Draw/Line2").numPositions);
        Assert.True(Get<Button>("GamePanel/Menu").interactable && Get<Button>("GamePanel/Tips").interactable);
        // A 0.5 s press starts a round, which disables Menu and Tips until the round ends.
        Run("press Draw 0.5");
        Assert.False(Get<Button>("GamePanel/Menu").interactable || Get<Button>("GamePanel/Tips").interactable);
        // Re-enabling the collider by hand still lets no second press start the loop, so presses
        // during a round are ignored without relying on the collider.
        Get<Collider2D>("Draw").enabled = true;
        Assert.DoesNotContain("play pressed", Run("press Draw 0.5"));
        Run("wait 8");
        Assert.True(Get<Button>("GamePanel/Menu").interactable);
    }

    [Fact]
    public void ARoundSavesItsProgressAtOnce()
    {
        NotNew();
        OpenLevel(1);
        // A two-star hold shows in the saved data, with the next level opened, without any
        // explicit SaveData call.
        Hold(Draw.star2 + 0.5f);
        UserData saved = Saved();
        Assert.Equal(2, saved.subjects[0].stars[0]);
        Assert.Equal(2, saved.subjects[0].maxLevel);
    }

    [Fact]
    public void LevelEndButtons()
    {
        NotNew();
        OpenLevel(1);
        // Four stars on level 1 let Next open level 2.
        Hold(Draw.star4 + 0.3f);
        Run("click LevelEndPanel/Next");
        Assert.Equal(2, Draw.levId);
        Assert.True(Shown("GamePanel") && !Shown("LevelEndPanel"));
        // One star on level 2 and then Restart replays level 2 with the collider re-enabled.
        Hold(Draw.star1 + 0.3f);
        Run("click LevelEndPanel/Restart");
        Assert.Equal(2, Draw.levId);
        Assert.True(Get<Collider2D>("Draw").enabled);
        Hold(Draw.star1 + 0.3f);
        Assert.Contains("[sound] play click", Run("click LevelEndPanel/Share"));
        Run("click LevelEndPanel/Back");
        // Back from the end panel closes both the game screen and the end panel.
        Assert.True(Shown("LevelPanel") && !Shown("GamePanel") && !Shown("LevelEndPanel"));
    }

    [Fact]
    public void GameMenuShowsAndSetsTheMutes()
    {
        // Sound is muted before the level opens, so the menu shows music on and sound off.
        AudioManager.SetSoundMute(true);
        OpenLevel(1);
        Run("click GamePanel/Menu");
        Assert.True(Get<ImageToggle>("MenuView/Music").isOn);
        Assert.False(Get<ImageToggle>("MenuView/Sound").isOn);
        // Each toggle flips its mute, which unmutes sound and mutes music. The sound icon then
        // reads SoundOn.
        Run("click MenuView/Music", "click MenuView/Sound");
        Assert.True(AudioManager.MusicMute);
        Assert.False(AudioManager.SoundMute);
        Assert.Equal("SoundOn", Get<Image>("MenuView/Sound").sprite.name);
        Run("click MenuView/Close");
        Assert.False(Shown("GamePanel/MenuView"));
        // With sound unmuted, Tips plays the click sound.
        Assert.Contains("[sound] play click", Run("click GamePanel/Tips"));
        Run("click GamePanel/Menu", "click MenuView/Level");
        Assert.True(Shown("LevelPanel") && !Shown("GamePanel"));
    }

    [Fact]
    public void MissingBrokenAndEmptyLevelDataShowMessages()
    {
        NotNew();
        OpenLevel(1);
        // Level 99 is given a data file that holds only a length. Loading it shows the broken-data
        // message, but Draw.length still takes 10 from that file.
        string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources/ImageData/ANIMAL/99");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "data.json"), "{\"length\":10.0}");
        try
        {
            // The directory is removed in finally, so a failed assertion leaves no level 99
            // behind.
            Draw.levId = 99;
            Draw.LoadData();
            Assert.Equal("关卡数据异常", TextOf("MessagePanel/Content"));
        }
        finally { Directory.Delete(dir, true); }
        Assert.Equal(10f, Draw.length);
        // Level 13 has no data file, so loading it shows a separate message.
        Draw.levId = 13;
        Draw.LoadData();
        Assert.Equal("关卡数据还在制作中", TextOf("MessagePanel/Content"));
        Run("click MessagePanel", "press Draw 0.05", "click GamePanel/Menu", "click MenuView/Level");
        string level1 = Path.Combine(System.AppContext.BaseDirectory, "Resources/ImageData/ANIMAL/1/data.json"), saved = File.ReadAllText(level1);
        // An empty points array makes opening level 1 log an IndexOutOfRangeException. The real
        // file is restored in finally.
        File.WriteAllText(level1, "{\"length\":10.0,\"star1\":2.0,\"star2\":4.0,\"star3\":6.0,\"star4\":8.0,\"points\":[]}");
        try { Assert.Contains("Error: System.IndexOutOfRangeException", Run("click ANIMAL/Level1")); }
        finally { File.WriteAllText(level1, saved); }
        // A press after that failed load shows the no-data message instead of starting a round.
        Run("press Draw 1");
        Assert.Equal("还没有数据", TextOf("MessagePanel/Content"));
    }

    [Fact]
    public void EndlessGoesOnWithThreeStarsAndEndsWithFewer()
    {
        NotNew();
        // endlessState is set directly, so Endless starts without the pay dialog.
        Game.userData.endlessState = 1;
        Run("click HomePanel/Start", "drag ModePanel 300", "click ModePanel/Endless");
        // A three-star length moves endless play to the second floor, and no end panel appears.
        Hold((Draw.star3 + Draw.length) / 2);
        Assert.Equal("第2层", TextOf("GamePanel/Title2"));
        Assert.False(Shown("EndlessEndPanel"));
        // A round below three stars ends the run. The end panel counts one cleared floor.
        Hold(Draw.star1 + 0.2f);
        Assert.Equal("1", TextOf("EndlessEndPanel/TextCount"));
        // Restart goes back to the first floor, and failing at once counts zero floors.
        Run("click EndlessEndPanel/Restart");
        Assert.Equal("第1层", TextOf("GamePanel/Title2"));
        Assert.False(Shown("EndlessEndPanel"));
        Hold(Draw.star1 + 0.2f);
        Assert.Equal("0", TextOf("EndlessEndPanel/TextCount"));
        Run("click EndlessEndPanel/Back");
        Assert.True(Shown("ModePanel") && !Shown("GamePanel") && !Shown("EndlessEndPanel"));
    }

    [Fact]
    public void TweenComponentsPlayOnEnableStopOnDisableAndRecordValues()
    {
        var title = Get<RectTransform>("HomePanel/Title");
        var frames = Get<Image>("HomePanelEffect/Frames");
        // At 0.75 s the title tween has moved its y to between 505 and 525.
        Run("wait 0.75");
        Assert.InRange(title.anchoredPosition.y, 505f, 525f);
        Run("click HomePanel/Start", "wait 1");
        Vector2 stopped = title.anchoredPosition;
        // Hiding and showing the home panel restarts the title tween from its begin value, near y
        // 500.
        Run("click ModePanel/Back");
        Assert.InRange(title.anchoredPosition.y, 500f, 501f);
        Run("wait 0.5");
        float y = title.anchoredPosition.y;
        // RecordEndValue stores the title's current y as the tween's end value.
        Run("menu HomePanel/Title RecordEndValue");
        Assert.Equal(y, title.GetComponent<TweenAnchorPos>().endValue.y);
        Run("click HomePanel/Start", "click ModePanel/Back");
        Assert.InRange(title.anchoredPosition.y, 500f, 501f);

        OpenLevel(1);
        // A three-second press finishes the round. 2.5 s later the Perfect badge has reached full
        // scale and keeps rotating.
        Run("press Draw 3", "wait 2.5");
        var perfect = Get<Transform>("ResultView/Perfect");
        Assert.Equal(Vector3.one, perfect.localScale);
        float z = perfect.localEulerAngles.z;
        Run("wait 0.2");
        Assert.NotEqual(z, z = perfect.localEulerAngles.z);
        // While the badge is inactive its rotation does not change. Enabling it again restarts the
        // scale tween, so 0.05 s later the scale lies strictly between 0 and 1.
        perfect.gameObject.SetActive(false);
        Run("wait 0.2");
        Assert.Equal(z, perfect.localEulerAngles.z);
        perfect.gameObject.SetActive(true);
        Run("wait 0.05");
        Assert.InRange(perfect.localScale.x, 0.01f, 0.99f);
        (Vector3 scale, z) = (perfect.localScale, perfect.localEulerAngles.z);
        // RecordBeginValue copies the current scale and z rotation into the begin values of both
        // tweens.
        Run("menu ResultView/Perfect RecordBeginValue");
        Assert.Equal(scale, perfect.GetComponent<TweenScale>().beginValue);
        Assert.Equal(z, perfect.GetComponent<TweenRotation>().beginValue.z);
        Run("wait 4");
        // The end panel effect keeps changing alpha between frames.
        var effect = Get<Image>("LevelEndPanel/Effect");
        float alpha = effect.color.a;
        Run("wait 0.1");
        Assert.NotEqual(alpha, effect.color.a);
        // The home frame image read at the start of the test shows frame0 by this point.
        Assert.Equal("frame0", frames.sprite.name);
    }

    [Fact]
    public void IndexPointFollowsTheMouseAndTakesItsIndex()
    {
        var point = GameObject.Find("IndexPoint");
        // Pressing the mouse over the point turns it green.
        Input.SetMouse(true, Camera.main.WorldToScreenPoint(point.transform.position), point);
        Engine.Step();
        Assert.Equal(Color.green, point.GetComponent<Renderer>().material.color);
        // Dragging 96 and -48 pixels moves the point to (5, -7.5, 0) and turns it red.
        Run("drag IndexPoint 96 -48");
        Assert.Equal(new Vector3(5, -7.5f, 0).ToString(), point.transform.position.ToString());
        Assert.Equal(Color.red, point.GetComponent<Renderer>().material.color);
        point.GetComponent<IndexPoint>().SetIndex(7);
        Assert.Equal("7", point.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void ImageButtonAndContextMenuEntries()
    {
        var button = new GameObject("ImageButton").AddComponent<ImageButton>();
        button.index = 5;
        // A click with no onclick set is ignored. After onclick is set, a click passes it the
        // button's index.
        button.Button_Click();
        int got = 0;
        button.onclick = i => got = i;
        button.Button_Click();
        Assert.Equal(5, got);

        OpenLevel(1);
        // The FingerUp and FingerDown menu entries each show one hand pose and hide the other.
        Run("menu GuidePanel FingerUp");
        Assert.True(Shown("Hand/FingerUp") && !Shown("Hand/FingerDown"));
        Run("menu GuidePanel FingerDown");
        Assert.True(Shown("Hand/FingerDown") && !Shown("Hand/FingerUp"));
        // AddButton adds a second Button to the level button, and the new Button targets the icon
        // image.
        Run("click GamePanel/Menu", "click MenuView/Level", "menu ANIMAL/Level1 AddButton");
        Button[] buttons = GameObject.Find("ANIMAL/Level1").GetComponents<Button>();
        Assert.Equal(2, buttons.Length);
        Assert.Same(Get<Image>("ANIMAL/Level1/ImageIcon"), buttons[1].targetGraphic);
    }

    [Fact]
    public void PublicCallsWithNoCallerWork()
    {
        // TestData opens all 12 levels of every subject and saves them, which unlocks the last
        // furniture level.
        Game.TestData();
        Assert.All(Saved().subjects, s => Assert.Equal(12, s.maxLevel));
        Run("click HomePanel/Start", "click ModePanel/Classics");
        Assert.False(GameObject.Find("FURNITURE/Level12").GetComponent<LevelButton>().IsLocked);
        // SplashAD and PauseGame can be called directly, without any scene caller, and each
        // reaches the Android bridge.
        Assert.Contains("[android] Call GameSplashAd()", Do(SDK.SplashAD));
        Assert.Contains("[android] CallStatic GameAD(2)", Do(SDK.PauseGame));
    }
}
