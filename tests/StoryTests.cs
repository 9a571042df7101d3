/*
 * Checks the entrance scene's dialogue from the fade-in of its panel through typed lines, the
 * Arrow and Continue to scene 15. It also checks the pause menu opened with Escape and keeping its
 * options across launches. The last test feeds Ink.Runtime's Story a small script to check tags,
 * choices, diverts and the end.
 */
using System.Linq;
using Example;
using Ink.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    static Text[] Lines() => Host.Live().Where(g => g.name == "StoryLine(Clone)").Select(g => g.GetComponent<Text>()).ToArray();

    [Fact]
    public void StoryTypesItsLinesWaitsForTheArrowThenContinues()
    {
        Play.Continue(14);
        Image panel = Play.Find("DialoguePanel").GetComponent<Image>();
        // 0.3 s in, the panel is still fading in; by 0.7 s it is almost opaque.
        Play.Do("wait 0.3");
        Assert.InRange(panel.color.a, 0.4f, 0.9f);
        Play.Do("wait 0.4");
        Assert.InRange(panel.color.a, 0.95f, 1f);
        Text[] lines = Lines();
        // The first line is still being typed: a non-empty start of its 28 characters, but not all
        // of them.
        Assert.True(lines[0].text.Length > 0 && "The garden gate stands open.".StartsWith(lines[0].text) && lines[0].text.Length < 28);
        // The second line uses the Alt font, the first the Stylized one.
        Assert.Equal(new[] { "Stylized", "Alt" }, lines.Select(t => t.font.name));
        Play.Do("click Arrow", "wait 1");
        Assert.Equal(2, Lines().Length);
        Assert.Contains("button Arrow\n", Play.Look());

        Play.Do("click Arrow", "wait 0.4");
        // StartsWith takes the expected start first, so this passes while the typed text is any
        // start of the full line.
        Assert.StartsWith(Lines().Single().text, "The path is overgrown.");
        Play.Do("wait 1");
        // A second later the panel is off and its lines are gone.
        Assert.False(panel.enabled);
        Assert.Empty(Lines());
        Play.Until(() => Play.Find("Continue") != null);
        Play.Do("click Continue", "wait 1");
        Assert.Equal(15, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PauseMenuOpensOnEscapeOutsideTheMenuAndKeepsItsOptions()
    {
        Play.Launch();
        // Escape on the menu opens nothing.
        Play.Do("wait 0.1", "key Escape", "wait 0.1");
        Assert.Null(Play.Find("OptionsPanel"));
        Play.Continue(14);
        Play.Do("key Escape", "wait 0.1");
        Assert.NotNull(Play.Find("PausePanel"));
        // A second Escape closes the pause panel; Resume does the same, and Escape reopens it.
        Play.Do("key Escape", "wait 0.1");
        Assert.Null(Play.Find("PausePanel"));
        Play.Do("key Escape", "wait 0.1", "click Resume", "key Escape", "wait 0.1");
        Assert.NotNull(Play.Find("PausePanel"));

        Play.Do("click Volume", "click Mode", "click Font", "wait 0.1");
        string look = Play.Look();
        Assert.Contains("volume 0, fullscreen", look);
        // The font toggle goes to Standard, so the pause labels switch to Arial.
        Assert.Contains("text ResumeLabel: \"Resume\" font Arial", look);
        Play.Launch(Play.Dir);
        Play.Do("wait 0.1", "click Options", "wait 0.1");
        // Options changed from the pause menu are still in place after a relaunch.
        Assert.Contains("text FontLabel: \"Font: Standard\" font Arial", Play.Look());
        Assert.Equal(0, AudioListener.volume);

        Play.Continue(14);
        Play.Do("key Escape", "wait 0.1");
        // Quit from the pause menu also gives false, as from the main menu.
        Assert.False(Commands.Execute("click Quit"));
    }

    [Fact]
    public void InkReplacementReadsTagsChoiceSetsDivertsAndEnd()
    {
        var story = new Story("One. # alt # loud\n* [A] -> knot\n* [B]\nAfter B.\n-> END\n== knot ==\nIn knot.\n-> END\nNever.");
        // The tags after # are split off the text, and Continue stops there since the choices now
        // wait.
        Assert.Equal("One.\n", story.Continue());
        Assert.Equal(new[] { "alt", "loud" }, story.currentTags);
        Assert.False(story.canContinue);
        Assert.Equal(new[] { "A", "B" }, story.currentChoices.Select(c => c.text));
        // A choice's index is its place in the list, counted from 0.
        Assert.Equal(1, story.currentChoices[1].index);
        // Choice A diverts to the knot, so the text after its END is never reached.
        story.ChooseChoiceIndex(0);
        Assert.Equal("In knot.\n", story.Continue());
        Assert.False(story.canContinue);
        Assert.Empty(story.currentChoices);

        // Choices can be made before any Continue; B falls through to its own line, which carries
        // no tags.
        story = new Story("* [A] -> knot\n* [B]\nAfter B.\n-> END\n== knot ==\nIn knot.");
        story.ChooseChoiceIndex(1);
        Assert.Equal("After B.\n", story.Continue());
        Assert.Empty(story.currentTags);
        Assert.False(story.canContinue);
    }
}
