/*
 * Checks the phone letter scenes: scene 15 opens through an alert while scene 21 opens straight
 * away. Both then run the same exchange through RunLetter, two bubbles, a third after the Arrow,
 * up to the Continue button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LetterTests
{
    /// <summary>
    /// Each bubble is a copy of the panel, so the copies are counted.
    /// </summary>
    static GameObject[] Panels() => Host.Live().Where(g => g.name == "DialoguePanel(Clone)").ToArray();

    // Runs a letter from its first line to continue; the bubbles' texts in order.
    static void RunLetter()
    {
        // After 4 s both opening bubbles are up, each with one new-line sound.
        Play.Do("wait 4");
        Assert.Contains("sound: music", Play.Log);
        GameObject[] panels = Panels();
        Assert.Equal(new[] { "are you still up?", "i found the old garden keys." },
            panels.Select(p => p.GetComponentInChildren<Text>().text));
        Assert.Equal(2, Play.Log.Count(l => l == "sound: new_line"));
        // Clicking the Arrow brings the third bubble within 2.5 s.
        Play.Do("click Arrow", "wait 2.5");
        Assert.Equal(3, Panels().Length);
        // The older bubbles got a buffer of 15 + the bubble's 120 when the third came.
        Assert.All(panels, p => Assert.Equal(135, p.GetComponentInChildren<PhoneBufferBehavior>().GetComponent<RectTransform>().sizeDelta.y));
        Assert.Contains("button Continue", Play.Look());
        Play.Do("wait 1");
        // A second later every bubble's message image is hidden.
        Assert.All(Panels(), p => Assert.False(p.GetComponentInChildren<PhoneMessageBehavior>().GetComponent<Image>().enabled));
    }

    [Fact]
    public void LetterOpensFromTheAlertOnceAndRunsToContinue()
    {
        Play.Continue(15);
        Assert.Contains("sound: message_alert", Play.Log);
        Assert.Contains("button PhoneAlert\n", Play.Look());
        // The second click must change nothing; the letter is opened once.
        Play.Do("click PhoneAlert", "click PhoneAlert", "wait 1");
        Assert.False(Play.Find("PhoneWallpaper").GetComponent<Image>().enabled);
        Assert.False(Play.Find("PhoneAlert").GetComponent<Image>().enabled);
        RunLetter();
        Play.Do("click Continue", "wait 1");
        // Continue from the letter leads to build index 1, the first labor scene.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FinalLetterOpensWithoutTheAlert()
    {
        Play.Continue(21);
        // Scene 21 has no alert object, and its sound never plays.
        Assert.Null(Play.Find("PhoneAlert"));
        Assert.DoesNotContain("sound: message_alert", Play.Log);
        RunLetter();
    }
}
