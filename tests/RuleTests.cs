/*
 * Checks the rules the jobs rest on. These are star scoring against the four length thresholds,
 * walking a closed outline, progress and unlock rules, scroll snapping, and audio source reuse and
 * muting. Each test sets state directly or through player commands and compares exact results.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void StarsComeFromTheSticksLengthAgainstTheThresholds()
    {
        NotNew();
        OpenLevel(1);
        Draw d = Draw;
        // Each case gives a stick length, the number of stars expected, the end picture, the sound
        // and the message. Over the full length, or below star1, scores 0. Each middle case sits
        // halfway inside one band.
        var cases = new[]
        {
            (d.length + 1, 0, "simple", "fail", "msg2_0"),
            ((d.star4 + d.length) / 2, 4, "full", "star4", "msg2_4"),
            ((d.star3 + d.star4) / 2, 3, "full", "star3", "msg2_3"),
            ((d.star2 + d.star3) / 2, 2, "medium", "star2", "msg2_2"),
            ((d.star1 + d.star2) / 2, 1, "simple", "star1", "msg2_1"),
            (d.star1 / 2, 0, "simple", "fail", "msg2_short"),
        };
        foreach (var (len, stars, picture, sound, message) in cases)
        {
            // The message is read 3 s in, and the end panel 5 s after that. Restart resets the
            // round for the next case.
            string round = Press(len) + Run("wait 3");
            Assert.Equal(message, Get<Image>("Msg2/Msg2").sprite.name);
            round += Run("wait 5");
            Assert.Contains("[sound] play " + sound, round);
            Assert.Equal(stars, Enumerable.Range(1, 4).Count(i => Get<Image>("LevelEndPanel/Star" + i).enabled));
            Assert.Equal(picture, Get<Image>("LevelEndPanel/Icon").sprite.name);
            Run("click LevelEndPanel/Restart");
        }
    }

    [Fact]
    public void CalcPointAndDrawShapeSplitTheClosedOutlineIntoFiveBands()
    {
        Draw d = Draw;
        // A 10 by 10 square closed back to the origin gives an outline of 40. The thresholds 5,
        // 15, 25 and 35 split it into five bands.
        d.points = new[] { new Vector3(0, 0), new Vector3(0, 10), new Vector3(10, 10), new Vector3(10, 0) };
        (d.star1, d.star2, d.star3, d.star4) = (5, 15, 25, 35);
        // At 15 the walk has passed 10 on the first edge, so it lies 5 into edge 1, at (5, 10).
        d.CalcPoint(15, out int index, out Vector3 p);
        Assert.Equal((1, "(5.0, 10.0, 0.0)"), (index, p.ToString()));
        // At 38 three edges have used 30, so it lies 8 into the closing edge from (10, 0), at (2,
        // 0).
        d.CalcPoint(38, out index, out p);
        Assert.Equal((3, "(2.0, 0.0, 0.0)"), (index, p.ToString()));
        // Past the outline's end, CalcPoint returns index 0 and the zero vector.
        d.CalcPoint(41, out index, out p);
        Assert.Equal((0, Vector3.zero.ToString()), (index, p.ToString()));

        // Each band runs from one threshold point to the next and takes in any corners between
        // them. Band 1, for example, turns at (0, 10).
        d.DrawShape();
        string Band(int i)
        {
            var line = GameObject.Find($"Draw/Star{i}Line").GetComponent<LineRenderer>();
            return string.Join(" ", Enumerable.Range(0, line.numPositions).Select(k => ((Vector2)line.GetPosition(k)).ToString()));
        }
        Assert.Equal("(0.0, 0.0) (0.0, 5.0)", Band(0));
        Assert.Equal("(0.0, 5.0) (0.0, 10.0) (5.0, 10.0)", Band(1));
        Assert.Equal("(5.0, 10.0) (10.0, 10.0) (10.0, 5.0)", Band(2));
        Assert.Equal("(10.0, 5.0) (10.0, 0.0) (5.0, 0.0)", Band(3));
        Assert.Equal("(5.0, 0.0) (0.0, 0.0)", Band(4));
    }

    [Fact]
    public void UpdateSubjectOpensLevelsSubjectsAndEndless()
    {
        var data = new UserData();
        Subject animal = data.subjects[0], dress = data.subjects[1], furniture = data.subjects[3];
        animal.maxLevel = 1;
        // Zero stars do not advance maxLevel. Three stars do advance it, and a later single star
        // keeps the best of 3.
        data.UpdateSubject(SubjectType.ANIMAL, 1, 0);
        Assert.Equal(1, animal.maxLevel);
        data.UpdateSubject(SubjectType.ANIMAL, 1, 3);
        data.UpdateSubject(SubjectType.ANIMAL, 1, 1);
        Assert.Equal((2, 3), (animal.maxLevel, animal.stars[0]));

        animal.maxLevel = 12;
        // Three stars on level 12 open endless but not the next subject. Four stars open it at
        // level 1, and a higher maxLevel is never lowered.
        data.UpdateSubject(SubjectType.ANIMAL, 12, 3);
        Assert.Equal((12, 0, 1), (animal.maxLevel, dress.maxLevel, data.endlessState));
        data.UpdateSubject(SubjectType.ANIMAL, 12, 4);
        Assert.Equal(1, dress.maxLevel);
        dress.maxLevel = 5;
        data.UpdateSubject(SubjectType.ANIMAL, 12, 4);
        Assert.Equal(5, dress.maxLevel);

        furniture.maxLevel = 12;
        // Four stars on the last level of FURNITURE only record the stars. maxLevel stays 12.
        data.UpdateSubject(SubjectType.FURNITURE, 12, 4);
        Assert.Equal((12, 4), (furniture.maxLevel, furniture.stars[11]));
    }

    [Fact]
    public void ScrollViewSnapsToThePageAndStopsAtBothEnds()
    {
        Run("click HomePanel/Start", "click ModePanel/Classics");
        var content = Get<RectTransform>("ScrollView/Content");
        // Dragging right on the first page, or a short -150 drag, snaps back to x 0.
        Run("drag LevelPanel/ScrollView 400", "wait 0.3");
        Assert.Equal((0f, "动物专题"), (content.anchoredPosition.x, TextOf("LevelPanel/TextSubject")));
        Run("drag LevelPanel/ScrollView -150", "wait 0.3");
        Assert.Equal(0f, content.anchoredPosition.x);
        // The pages are 1080 wide, so four -400 drags stop on the last page at -3240. A 250 drag
        // then steps back one page.
        for (int i = 0; i < 4; i++) Run("drag LevelPanel/ScrollView -400", "wait 0.3");
        Assert.Equal((-3240f, "家具专题"), (content.anchoredPosition.x, TextOf("LevelPanel/TextSubject")));
        Run("drag LevelPanel/ScrollView 250", "wait 0.3");
        Assert.Equal("水果专题", TextOf("LevelPanel/TextSubject"));
    }

    [Fact]
    public void AudioReusesTheFirstSourceWhenAllAreBusyAndMuteStopsOnlyNewSounds()
    {
        AudioSource[] sources = Enumerable.Range(0, 4).Select(i => Get<AudioSource>("AudioManager/Sound" + i)).ToArray();
        // Four looping sounds fill every source, so the fifth reuses Sound0. Stopping by name then
        // stops only the three pressed sources.
        for (int i = 0; i < 4; i++) AudioManager.PlaySound("pressed", true);
        AudioManager.PlaySound("star1", true);
        Assert.Equal(new[] { "star1", "pressed", "pressed", "pressed" }, sources.Select(s => s.clip.name));
        Assert.Contains("[sound] stop pressed", Do(() => AudioManager.StopSound("pressed")));
        Assert.Equal(new[] { true, false, false, false }, sources.Select(s => s.isPlaying));

        // Mute stops new sounds without printing anything, but leaves Sound0 playing. StopSound
        // with no name stops it.
        AudioManager.SetSoundMute(true);
        Assert.Equal("", Do(() => AudioManager.PlaySound("click")));
        Assert.True(sources[0].isPlaying);
        AudioManager.StopSound();
        Assert.False(sources[0].isPlaying);
    }
}
