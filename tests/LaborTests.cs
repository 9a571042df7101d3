/*
 * Plays the first labor scene, build index 1, through Play's typed commands and checks its phases,
 * which count down: 3 while the moss is trimmed, 2 for the weeds, 1 for the leaf pile and 0 once
 * the labor ends. Begin loads the scene from a save, takes the intro's choice and waits for the
 * moss trimmer. It then hands off to Advance, which does the work of each phase down to the one
 * asked for. Every test relaunches through Play, so the sound log starts empty, and private fields
 * are read by reflection through Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The first labor scene: moss, weeds, the leaf pile, the labor's end, the examine objects and scenery.
public class LaborTests
{
    /// <summary>
    /// The x of each of the six weeds, all at y -1.2 where TrimWeeds points; kept as strings
    /// because they are spliced into mouse commands.
    /// </summary>
    static readonly string[] weedX = { "-4.3", "-3.5", "-2.7", "2.7", "3.5", "4.3" };
    const int shard = 21; // the layer _labor_moss_leaf_shard

    /// <summary>
    /// GetField gives null for a name with no such non-public instance field, so a wrong name ends
    /// in a NullReferenceException, and a wrong T in an InvalidCastException.
    /// </summary>
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Matches the whole name, so instantiated copies must be asked for with their "(Clone)"
    /// suffix.
    /// </summary>
    static List<GameObject> All(string name) => Host.Live().Where(g => g.name == name).ToList();
    /// <summary>
    /// Counts exact log lines only, so "brush1" does not also count a "brush10".
    /// </summary>
    static int Sounds(string clip) => Play.Log.Count(l => l == "sound: " + clip);
    static string Hud => Play.Find("HUD").GetComponent<Text>().text;
    /// <summary>
    /// The Arrow is not clickable until the choice is offered, so clicking at once would be logged
    /// as a miss.
    /// </summary>
    static void TakeChoice() { Play.Until(() => Play.Find("Arrow").GetComponent<Button>().interactable); Play.Do("click Arrow"); }
    /// <summary>
    /// One cut per weed: point at it, press, hold 0.3 s, release.
    /// </summary>
    static void TrimWeeds(IEnumerable<string> xs) => xs.ToList().ForEach(x => Play.Do($"mouse {x} -1.2", "down", "wait 0.3", "up"));

    // Scene 1 through the menu's Continue and the intro's choice: the labor begun.
    static LaborBehavior Begin(int phase = 3)
    {
        Play.Continue(1);
        TakeChoice();
        Play.Until(() => Play.Find("MossTrimmer(Clone)") != null);
        // Begin's default of 3 stops here with the moss still to trim.
        return Advance(Play.Script<LaborBehavior>(), phase);
    }

    // On to the phase given: the moss cleared with the widened trimmer, the weeds one at a time, the pile swept.
    static LaborBehavior Advance(LaborBehavior labor, int phase)
    {
        if (phase < 3)
        {
            // Holding K widens the trimmer (radius 5, 65 leaves at a time), so one press at the
            // statue's middle clears the moss within the 5 s allowed.
            Play.Do("mouse 0 1", "key K", "down");
            Play.Until(() => labor._phase == 2, 5);
            Play.Do("up", "wait 1.1");
        }
        if (phase < 2) TrimWeeds(weedX);
        // Floored at 1 because the phase must reach the pile before ClearPile can sweep it; asking
        // for 3 passes at once.
        Play.Until(() => labor._phase <= Math.Max(phase, 1), 2);
        if (phase < 1) ClearPile(labor);
        return labor;
    }

    // Sweeps the pile with the button held until the phase moves on; returns the seconds taken.
    static float ClearPile(LaborBehavior labor)
    {
        float start = Time.time;
        Play.Do("down");
        // Steps through x = -0.5, -0.25, 0, 0.25, 0.5 at y -3.5, 0.2 s a step, for at most 60
        // steps (12 s); if the phase never leaves 1, the loop stops there and the caller's checks
        // fail.
        for (int i = 0; labor._phase == 1 && i < 60; i++) Play.Do($"mouse {new[] { "-0.5", "-0.25", "0", "0.25", "0.5" }[i % 5]} -3.5", "wait 0.2");
        Play.Do("up");
        return Time.time - start;
    }

    [Fact]
    public void IntroEndStartsLaborTwoSecondsLaterWithHintFadeAndTrimmer()
    {
        Play.Continue(1);
        // Before the intro ends, every moss leaf is dimmed to red 0.65; the same materials are
        // checked again once the hint shows.
        List<Material> leaves = All("MossLeaf(Clone)").Select(l => l.GetComponent<SpriteRenderer>().material).ToList();
        Assert.All(leaves, m => Assert.Equal(0.65f, m.color.r));
        TakeChoice();
        SceneDialogueManager dialogue = Play.Script<SceneDialogueManager>();
        Play.Until(() => !dialogue.DialogueIsActive);
        // 1.9 s after the dialogue closes is just short of the two seconds, so no trimmer and no
        // hint yet; the next 0.2 s crosses it.
        Play.Do("wait 1.9");
        Assert.Equal((null, ""), (Play.Find("MossTrimmer(Clone)"), Hud));
        Play.Do("wait 0.2", "mouse 0.5 -0.5", "wait 0.1");
        // Once made, the trimmer follows the pointer, in front at z -5.
        Assert.Equal(new Vector3(0.5f, -0.5f, -5), Play.Find("MossTrimmer(Clone)").transform.position);
        Play.Do("wait 2");
        Assert.Equal("Clear the moss from the statue.", Hud);
        Assert.All(leaves, m => Assert.InRange(m.color.r, 0.85f, 1f));
    }

    [Fact]
    public void MossCoversStatueTintedByTexelAndTrimsUnderPointerUntilComplete()
    {
        LaborBehavior labor = Begin();
        MossBehavior moss = Play.Script<MossBehavior>();
        Assert.False(moss._art.enabled);
        List<GameObject> leaves = All("MossLeaf(Clone)");
        int total = leaves.Count;
        // The count comes from the moss layout, so only a range is fixed.
        Assert.InRange(total, 200, 500);
        foreach (GameObject leaf in leaves)
        {
            Vector3 p = leaf.transform.position, o = moss.transform.position;
            Color c = leaf.GetComponent<SpriteRenderer>().color;
            // With the formula below, a leaf 0.25 right of and 0.5 below the moss centre sits on
            // texel (75 + 25, 100 - 50) = (100, 50), so its red must be 100/150 and its green
            // 50/200 = 0.25.
            Assert.True(moss._col.OverlapPoint(p));
            // The sprite: 150 x 200 texels at 100 a unit, pivot in the middle; red and green count the texel.
            Assert.Equal(((int)((p.x - o.x) * 100 + 75), (int)((p.y - o.y) * 100 + 100)), ((int)Math.Round(c.r * 150), (int)Math.Round(c.g * 200)));
        }
        // More than 100 distinct tints show that the leaves sample different texels, not one
        // shared colour.
        Assert.True(leaves.Select(l => l.GetComponent<SpriteRenderer>().color).Distinct().Count() > 100);
        // A press at (3, 3) lies off the statue, so no leaf goes and no snip sounds.
        Play.Do("mouse 3 3", "down", "wait 0.5", "up", "wait 0.3");
        Assert.Equal((total, 0), (All("MossLeaf(Clone)").Count, Sounds("snip")));
        // A press of one or two frames at the statue's top trims only a few leaves, each with its
        // own snip.
        Play.Do("mouse 0 1.8", "down", "wait 0.02", "up", "wait 0.3");
        Assert.InRange(Sounds("snip"), 1, 7);
        List<GameObject> shards = All("MossLeaf(Clone) piece");
        Assert.True(shards.Count > 0 && shards.All(s => s.layer == shard));
        // K is held while the button goes down; the widened trimmer is checked a tenth of a second
        // later.
        Play.Do("mouse 0 1", "key K", "down", "wait 0.1");
        MossLeafTrimmerBehavior trimmer = Play.Script<MossLeafTrimmerBehavior>();
        Assert.Equal((65, 5f), (trimmer.leavesToTrim, trimmer.GetComponent<CircleCollider2D>().radius));
        Play.Until(() => labor._phase == 2, 3);
        Play.Do("up", "wait 0.3");
        Assert.Empty(All("MossLeaf(Clone)"));
        Assert.Contains("sound: trim", Play.Log);
        // The trim sound must have stopped once the button is up.
        Assert.False(trimmer.GetComponent<AudioSource>().isPlaying);
        Play.Do("wait 1");
        Assert.Null(Play.Find("MossTrimmer(Clone)"));
    }

    [Fact]
    public void MossCompletesOnlyPastItsShareOfLeaves()
    {
        LaborBehavior labor = Begin();
        MossBehavior moss = Play.Script<MossBehavior>();
        // Removes exactly the completion share, rounded down: were totalLeaves 300 and the share
        // 0.9, that is 270 leaves, and the phase must stay at 3.
        for (int i = 0; i < (int)(Get<int>(moss, "totalLeaves") * moss.completionPerecent); i++) moss.RemoveLeaf();
        Play.Do("wait 1.1");
        Assert.Equal(3, labor._phase);
        // One more leaf, 271 in that example, passes the share and the moss phase ends.
        moss.RemoveLeaf();
        Play.Do("wait 0.9");
        Assert.Equal(2, labor._phase);
        Assert.Empty(All("MossLeaf(Clone)"));
    }

    [Fact]
    public void LeafDropsOnceHalfOfItsNeighboursAboveAreTrimmed()
    {
        Begin();
        List<MossLeafBehavior> leaves = All("MossLeaf(Clone)").Select(l => l.GetComponent<MossLeafBehavior>()).ToList();
        Assert.Contains(leaves, l => l.IsAnchor);
        // A leaf marked as anchor holds nothing above it, so only the other leaves can fall.
        Assert.All(leaves.Where(l => l.IsAnchor), l => Assert.Empty(l._anchors));
        // Counts heard, lowest neighbour first; an odd count whose half is met exactly tests the rounding down.
        int[] Heard(MossLeafBehavior l) { int n = 0; return l._anchors.GroupBy(a => a).OrderBy(g => g.Key.transform.position.y).Select(g => n += g.Count()).ToArray(); }
        // Chooses a leaf whose neighbour count n is odd, whose lowest neighbour alone is below n /
        // 2, and whose running totals hit n / 2 exactly. With n = 5 the fall must come at 2 heard,
        // not 3, which only holds if half of 5 is rounded down.
        MossLeafBehavior leaf = leaves.First(l => !l.IsAnchor && l.myNeighbors % 2 == 1 && Heard(l)[0] < l.myNeighbors / 2 && Heard(l).Contains(l.myNeighbors / 2));
        // With n = 5, (int)(5 * 0.5f) gives 2.
        int needed = (int)(leaf.myNeighbors * 0.5f), heard = 0;
        // From the lowest up: a leaf's fall reaches only the leaves below it, so the count is exact.
        foreach (GameObject above in leaf._anchors.Distinct().OrderBy(a => a.transform.position.y).ToList())
        {
            heard += leaf._anchors.Count(a => a == above);
            // After each trim the leaf must have heard the running total, and it must be gone
            // exactly when that total reaches the half; the test takes leaf == null as the sign
            // that the leaf has dropped.
            above.GetComponent<MossLeafBehavior>().Trim();
            Play.Do("wait 0.3");
            Assert.Equal((heard, heard >= needed), (leaf.trimmedNeighbors, leaf == null));
            if (leaf == null) break;
        }
        // Running out of neighbours without the leaf dropping fails here.
        Assert.True(leaf == null);
    }

    [Fact]
    public void WeedsGrowFadeAndEachTrimsOnceUntilExactlyAllAreCut()
    {
        LaborBehavior labor = Begin();
        WeedManagerBehavior manager = Play.Script<WeedManagerBehavior>();
        // Each weed spot holds one weed as its only child.
        Assert.All(All("WeedSpot"), s => Assert.Equal("Weed(Clone)", Assert.Single(s.transform.Cast<Transform>()).name));
        List<Material> greys = All("Weed(Clone)").Select(w => w.GetComponent<SpriteRenderer>().material).ToList();
        // Greys have equal red and blue; the red lies between 0.65 and 0.85.
        Assert.All(greys, m => Assert.True(m.color.r == m.color.b && m.color.r >= 0.65f && m.color.r <= 0.85f));
        float[] before = greys.Select(m => m.color.r).ToArray();
        Advance(labor, 2);
        Play.Until(() => Hud == "Trim the weeds by placing a start point...", 3);
        // Every weed brightens by more than 0.05 once the weed phase begins.
        Assert.All(greys.Select((m, i) => m.color.r - before[i]), d => Assert.True(d > 0.05f));
        // x = 0 lies between the two groups of weeds, so the press cuts nothing and all six stay.
        Play.Do("mouse 0 -1.2", "down", "wait 0.5", "up", "wait 0.6");
        Assert.Equal((0, 6), (Get<int>(manager, "trimmedWeeds"), All("Weed(Clone)").Count));
        TrimWeeds(weedX.Take(5));
        Play.Do("wait 1");
        // Five weeds cut once each give five cuts and five sounds, and the phase stays at 2 until
        // the last.
        Assert.Equal((5, 5, 2), (Get<int>(manager, "trimmedWeeds"), Sounds("weed_cut"), labor._phase));
        Assert.All(All("Weed(Clone) piece"), s => Assert.Equal(shard, s.layer));
        TrimWeeds(weedX.Skip(5));
        Play.Do("wait 0.6");
        // The sixth weed ends the phase and removes the weed trimmer.
        Assert.Equal((1, null), (labor._phase, Play.Find("WeedTrimmer(Clone)")));
    }

    [Fact]
    public void PileTrimsWithBrushSoundsAndClearsAtNinetyPercent()
    {
        LaborBehavior labor = Begin(1);
        PileManagerBehavior pile = Play.Script<PileManagerBehavior>();
        Assert.Equal("pile", pile.thisObstacle);
        Assert.All(All("PileLeaf(Clone)"), l => Assert.True(pile._col.OverlapPoint(l.transform.position)));
        float seconds = ClearPile(labor);
        // ClearPile stops as soon as the phase moves on, so the trimmed count sits exactly at the
        // threshold: with 45 leaves, Math.Ceiling(40.5) = 41.
        Assert.Equal((0, (int)Math.Ceiling(Get<int>(pile, "totalLeaves") * 0.9f)), (labor._phase, Get<int>(pile, "trimmedLeaves")));
        // Brush sounds may come at most about one a second of sweeping.
        Assert.InRange(Sounds("brush1") + Sounds("brush2"), 1, seconds + 1);
        Play.Do("wait 0.5");
        Assert.Empty(All("PileLeaf(Clone)"));
        // The statue is part way through brightening, neither at its dimmed start nor at full.
        Assert.InRange(labor._art.GetComponent<SpriteRenderer>().color.r, 0.4f, 0.99f);
        Assert.NotNull(Play.Find("PileLeafTrimmer(Clone)"));
        Play.Do("wait 1.6");
        // The pile trimmer stays a while after the clear, then goes within 2.1 s.
        Assert.Null(Play.Find("PileLeafTrimmer(Clone)"));
    }

    [Fact]
    public void LaborEndBrightensLightsRevealsNameGleamsThenAfterStoryExaminesAndContinue()
    {
        LaborBehavior labor = Begin(0);
        SpriteRenderer art = labor._art.GetComponent<SpriteRenderer>();
        // Each wait below starts only after the one before it has passed, so the steps must come
        // in this order, each within its own limit.
        Play.Until(() => art.color.r >= 1, 3);
        Play.Do("wait 1.1");
        Assert.All(labor._lights, l => Assert.Equal(1, l.GetComponent<SpriteRenderer>().color.a));
        Animator brazier = labor._lights[1].GetComponent<Animator>();
        // The brazier, the second of the lights, must have its animator and all its own lights
        // switched on.
        Assert.True(brazier.enabled && labor._lights[1].GetComponent<BrazierBehavior>()._lights.All(l => l.GetComponent<Light>().enabled));
        Play.Until(() => brazier.state.StartsWith("loop"), 2);
        Play.Until(() => Play.Log.Contains("sound: reveal"), 2);
        Text title = Play.Find("LaborName").GetComponent<Text>();
        Play.Until(() => title.color.a == 1 && title.text == "The Lion", 2);
        Play.Until(() => labor._gleam.All(g => g.GetComponent<Animator>().GetBool("gleam")), 3);
        Play.Until(() => title.color.a == 0, 4);
        Play.Until(() => All("Gleam").Count == 0, 3);
        // The story line appears only after the title has faded and the gleams are gone.
        Play.Until(() => Play.Look().Contains("\"The statue looks out over the yard again.\""), 5);
        Play.Until(() => labor._examines.All(e => e.GetComponent<SpriteRenderer>().color.a >= 1), 3);
        Play.Until(() => Play.Find("Continue")?.GetComponent<Button>().interactable == true, 1);
        // Nothing in the whole ending may have logged an error.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExamineShowsQuestionOnHoverAndPlaysItsTextsInTurn()
    {
        LaborBehavior labor = Begin(0);
        SceneDialogueManager dialogue = Play.Script<SceneDialogueManager>();
        ExamineObjScript examine = labor._examines[0].GetComponent<ExamineObjScript>();
        SpriteRenderer art = examine.GetComponent<SpriteRenderer>();
        // The last text is listed twice: after its three texts the object goes on repeating the
        // final one.
        string[] texts = { "A stone bench, worn smooth by years of sitting.", "Someone carved two names into the bench.",
            "The names are almost gone now.", "The names are almost gone now." };
        for (int i = 0; i < 4; i++)
        {
            // Up to 20 s, as each round waits for the previous text's dialogue to close and the
            // object to fade back in.
            Play.Until(() => examine.ExamineActive && art.color.a >= 1 && !dialogue.DialogueIsActive, 20);
            // Off the object the blank sprite shows; over it at (-5, 0), the question.
            Play.Do("mouse 0 -2", "wait 0.1");
            Assert.Same(examine._blank, art.sprite);
            Play.Do("mouse -5 0", "wait 0.1");
            Assert.Same(examine._question, art.sprite);
            // A click, then one on another examine object while the story runs.
            Play.Do("down", "wait 0.1", "up", "mouse 5 0", "wait 0.1", "down", "wait 0.1", "up");
            // The second click, on the object at (5, 0) while the story runs, must add no sound,
            // so the count rises by exactly one a round.
            Assert.Equal(i + 1, Sounds("examine"));
            Play.Until(() => Play.Look().Contains("\"" + texts[i] + "\""), 5);
        }
    }

    [Fact]
    public void PolygonTesterMakesTwelveVertexTenTriangleMesh()
    {
        Play.Continue(1);
        Mesh mesh = Play.Find("PolygonTester").GetComponent<MeshFilter>().mesh;
        // Twelve vertices and 30 indices, that is 10 triangles of 3.
        Assert.Equal((12, 30), (mesh.vertices.Length, mesh.triangles.Length));
        Vector3 V(int i) => mesh.vertices[mesh.triangles[i]];
        // Sums each triangle's area as half the absolute cross product of two of its edges,
        // stepping t over 0, 3, ... 27; the total must match 17500 to one decimal place.
        float area = Enumerable.Range(0, 10).Select(t => 3 * t).Sum(t => Math.Abs((V(t + 1).x - V(t).x) * (V(t + 2).y - V(t).y)
            - (V(t + 1).y - V(t).y) * (V(t + 2).x - V(t).x)) / 2);
        Assert.Equal(17500, area, 1);
    }

    [Fact]
    public void SpriteRepeaterHidesItselfAndStacksRoundedHeightCopiesDownward()
    {
        Play.Continue(1);
        SpriteRenderer own = Play.Find("Column").GetComponent<SpriteRenderer>();
        Assert.False(own.enabled);
        // Ordered from the top, so the first copy is expected at the column's own place.
        List<Transform> copies = own.transform.Cast<Transform>().OrderByDescending(t => t.position.y).ToList();
        Assert.All(copies, c => Assert.Same(own.sprite, c.GetComponent<SpriteRenderer>().sprite));
        // The column at (-6, 4) is half a unit wide and 3 units tall: three copies a unit apart from its place down.
        Assert.Equal(new[] { 4f, 3f, 2f }, copies.Select(c => (float)Math.Round(c.position.y, 4)));
        Assert.All(copies, c => Assert.Equal(-6, c.position.x, 4));
    }

    [Fact]
    public void ParallaxLayersEaseTowardCameraMoveTimesDepth()
    {
        Play.Continue(1);
        List<Transform> layers = All("Backdrop").Select(g => g.transform).ToList();
        float[] x0 = layers.Select(l => l.position.x).ToArray();
        // The main camera moves one unit right, and exactly one frame runs.
        Camera.main.transform.position += new Vector3(1, 0, 0);
        Host.Frame();
        // Depths 1, 2, 3: the targets are x0 + 1, x0 + 2, x0 + 3, eased by deltaTime a frame.
        for (int i = 0; i < 3; i++) Assert.Equal(x0[i] + (i + 1) * Time.deltaTime, layers[i].position.x, 5);
    }
}
