/*
 * Starts the menu, scene 0, through Play.Launch, which makes a fresh temporary folder unless
 * handed Play.Dir. A second Launch on the same folder therefore sees the save and preferences the
 * first one wrote, and several tests rely on this. Each test covers one part of the menu: the
 * fade-in, a new game and its save file, Continue, the panels, the options, credits and quit.
 */
using Example;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartFadesInPlaysMenuAmbienceAndHidesContinueWithoutSave()
    {
        Play.Launch();
        Image fade = Play.Find("ScreenFade").GetComponent<Image>();
        Play.Do("wait 0.5");
        // Half a second in, the fade is part way; by 1.5 s its image is off.
        Assert.InRange(fade.color.a, 0.2f, 0.8f);
        Play.Do("wait 1");
        Assert.False(fade.enabled);
        Assert.Contains("sound: ambience7", Play.Log);
        // A fresh folder has no save, so no Continue button is listed.
        Assert.DoesNotContain("button Continue", Play.Look());
    }

    [Fact]
    public void NewGameFadesToBlackThenLoadsTheEntranceAndSavesIt()
    {
        Play.Launch();
        // Start is clicked once the fade-in is over; 0.4 s later the fade is part way to black and
        // the scene has not yet changed.
        Play.Do("wait 1", "click Start", "wait 0.4");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.InRange(Play.Find("ScreenFade").GetComponent<Image>().color.a, 0.3f, 0.7f);
        Play.Do("wait 0.6");
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("{\"activeScene\":14}", File.ReadAllText(Path.Combine(Play.Dir, "gamesave.save")));
        // The entrance's ambience must be the very next log line after its scene loads.
        Assert.Equal("sound: ambience1", Play.Log[Play.Log.IndexOf("scene loaded: 14 _entrance") + 1]);
    }

    [Fact]
    public void ContinueLoadsTheSavedSceneAndIgnoresAnEmptySave()
    {
        Play.Launch();
        Play.Do("wait 1", "click Start", "wait 1");
        // The same folder now holds the save that Start wrote.
        Play.Launch(Play.Dir);
        Play.Do("wait 0.1");
        Assert.Contains("button Continue", Play.Look());
        Play.Do("click Continue", "wait 0.1");
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);

        // An empty save file still shows Continue, but clicking it must stay on the menu.
        File.WriteAllText(Path.Combine(Play.Dir, "gamesave.save"), "");
        Play.Launch(Play.Dir);
        Play.Do("wait 0.1", "click Continue", "wait 0.5");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("button Continue", Play.Look());
    }

    [Fact]
    public void PanelsSwapAndReturn()
    {
        Play.Launch();
        Play.Do("wait 0.1", "click ContentWarning");
        Assert.True(Play.Find("ContentWarningPanel") != null && Play.Find("MenuPanel") == null);
        // Back returns to the menu first; Options must then replace it.
        Play.Do("click Back", "click Options");
        Assert.True(Play.Find("OptionsPanel") != null && Play.Find("MenuPanel") == null);
        Play.Do("click Back");
        Assert.True(Play.Find("MenuPanel") != null && Play.Find("OptionsPanel") == null && Play.Find("ContentWarningPanel") == null);
    }

    [Fact]
    public void OptionsToggleAndAreKeptForTheNextLaunch()
    {
        Play.Launch();
        // Each click flips its setting once: sound off, fullscreen on, font to Standard.
        Play.Do("wait 0.1", "click Options", "click Volume", "click Mode", "click Font", "wait 0.1");
        string look = Play.Look();
        Assert.Contains("volume 0, fullscreen", look);
        Assert.Contains("\"Volume: Off\"", look);
        Assert.Contains("\"Mode: Fullscreen\"", look);
        Assert.Contains("text FontLabel: \"Font: Standard\" font Arial", look);
        // Switching to fullscreen logs the resolution chosen.
        Assert.Contains("resolution: 1024 x 768 fullscreen", Play.Log);

        Play.Launch(Play.Dir);
        Play.Do("wait 0.1", "click Options");
        look = Play.Look();
        Assert.Contains("volume 0, fullscreen", look);
        Assert.Contains("\"Font: Standard\"", look);
        // Toggling again from Standard gives Stylized, so the saved value must have been read
        // back.
        Play.Do("click Font", "wait 0.1");
        Assert.Contains("text FontLabel: \"Font: Stylized\" font Stylized", Play.Look());

        // The very first launch in a folder clears preferences left there.
        string fresh = Directory.CreateTempSubdirectory("game").FullName;
        File.WriteAllText(Path.Combine(fresh, "playerprefs.txt"), "isMuted=1");
        Play.Launch(fresh);
        // The leftover isMuted=1 must not survive the first launch, so volume stays 1.
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void CreditsOpensTheStudioPageAndQuitEndsTheRun()
    {
        Play.Launch();
        Play.Do("wait 0.1", "click Credits", "click Nothing");
        Assert.Contains("open URL: http://gamestudio.example/12-labors", Play.Log);
        // A click with no such button is logged and does nothing else.
        Assert.Equal("no button to click: Nothing", Play.Log[^1]);
        // Execute gives false for Quit, the test's sign that the run is over.
        Assert.False(Commands.Execute("click Quit"));
        Assert.Equal("quit", Play.Log[^1]);
    }
}
