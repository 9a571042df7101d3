using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does and drives it with the example's typed commands.
static class Play
{
    public static List<string> Log = new List<string>();
    public static string Dir;

    public static void Launch(string dir = null)
    {
        Dir = dir ?? Directory.CreateTempSubdirectory("game").FullName;
        Log = new List<string>();
        Host.Output = Log.Add;
        Game.Start(Dir);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Commands.Execute(c);
    }

    public static string Look() => Commands.Look();

    public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);

    public static T Script<T>() where T : Component => Host.Live().Select(g => g.GetComponent<T>()).First(c => c != null);

    // Runs frames until the condition holds; fails past the limit.
    public static void Until(Func<bool> condition, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frame();
        Assert.True(condition(), "condition not met in " + seconds + " s");
    }

    // Continues a saved game at the scene with the given build index, as the menu's Continue does.
    public static void Continue(int index)
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        File.WriteAllText(Path.Combine(dir, "gamesave.save"), "{\"activeScene\":" + index + "}");
        Launch(dir);
        Do("wait 0.1", "click Continue", "wait 0.1");
        Assert.Equal(index, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
