using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene, built by the player's builder, with its own PlayerPrefs file.</summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    protected string started;

    protected SceneTest()
    {
        Console.SetOut(output);
        PlayerPrefs.path = prefs;
        started = Restart(false);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    /// <summary>Quits (when asked) and starts the program again on the same saved data.</summary>
    protected string Restart(bool quit = true)
    {
        if (quit) Run("quit");
        PlayerPrefs.path = prefs;
        return Do(Scene.Build);
    }

    /// <summary>Runs player commands and returns what they printed.</summary>
    protected string Run(params string[] commands) => Do(() => { foreach (string c in commands) Player.Execute(c); });

    /// <summary>Calls the action and returns what it printed.</summary>
    protected string Do(Action action)
    {
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(from);
    }

    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string TextOf(string path) => Get<Text>(path).text;
    protected static bool Shown(string path) => GameObject.Find(path) != null;
    protected static Draw Draw => UnityEngine.Object.FindObjectOfType<Draw>();

    /// <summary>Marks a level as played, so no tutorial runs.</summary>
    protected static void NotNew() => Game.userData.subjects[3].stars[0] = 1;

    protected void OpenLevel(int levId)
    {
        Game.userData.subjects[0].maxLevel = Math.Max(Game.userData.subjects[0].maxLevel, levId);
        Run("click HomePanel/Start", "click ModePanel/Classics", "click ANIMAL/Level" + levId);
    }

    /// <summary>Holds until the stick is that long (a frame grows it by a sixth of a unit), lets go
    /// and waits for the round to end.</summary>
    protected string Hold(float units) => Press(units) + Run("wait 8");

    /// <summary>Holds until the stick is that long and lets go.</summary>
    protected string Press(float units) => Run(FormattableString.Invariant($"press Draw {Math.Round(units * 6) / 60}"));

    protected static UserData Saved() => LitJson.JsonMapper.ToObject<UserData>(PlayerPrefs.GetString("UserData"));
}
