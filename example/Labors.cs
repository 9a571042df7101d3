// The labor scenes: the statue under moss, the weeds and the leaf pile, the yard's lights, gleams
// and examine objects, and the scenery.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SceneName = GardenLevelManager.sceneName;

namespace Example
{
    public static partial class Game
    {
        /// <summary>
        /// Builds labor scene index 1 to 12 on the shared controller and links the LaborBehavior to
        /// the HUD, the statue, the gleams, the lights, the examine objects and the three
        /// obstacles.
        /// </summary>
        static void Labor(int index, SceneName next)
        {
            SceneDialogueManager dialogue = Controller(next, out GameObject canvas, out GameObject controller);
            GameObject laborObj = Obj("Labor");
            Sound(laborObj, null);
            LaborBehavior labor = Add<LaborBehavior>(laborObj);
            labor._reveals = new[] { Clip("reveal", 2) };
            labor.laborNumber = index;
            // Index 1 maps to lion, and 12 maps to hound, the twelfth LaborName.
            labor._laborName = (LaborName)(index - 1);
            // Progression and dialogue both point to the controller object, which carries both
            // managers.
            labor._progression = controller;
            labor._dialogue = controller;
            // The labor starts at phase 3, the moss's _myPhase; the weeds carry 2 and the pile 1.
            labor._phase = 3;
            dialogue._labor = labor;
            dialogue._dialogues = new[] { Story("labor_intro"), Story("labor_after") };
            dialogue.dialogueHasEnded.AddListener(labor.PlayerStartLabor);

            Text hud = Label("HUD", canvas, "");
            Add<TextFontBehavior>(hud.gameObject);
            labor._hudWidget = hud.gameObject;
            Text title = Label("LaborName", canvas, "");
            // The title starts fully transparent, and FadeTextBehavior's fade-in raises its alpha
            // from 0.
            title.color = new Color(1, 1, 1, 0);
            Add<FadeTextBehavior>(title.gameObject);
            labor._nameText = title.gameObject;

            // The statue's art is dark until the labor is done; its base holds the lowest leaves.
            SpriteRenderer art = Art("StatueArt", 0, 1, Blank(150, 200, Color.white));
            art.color = new Color(0.3f, 0.3f, 0.3f, 1);
            labor._art = art.gameObject;
            // Obj sets the world position after parenting, so the base sits at y 0.125. Its 1.5 by
            // 0.25 box spans y 0 to 0.25, the bottom strip of the art, which is 1.5 by 2 units
            // centred at y 1.
            GameObject statueBase = Obj("StatueBase", art.gameObject, 0, 0.125f);
            // This lookup depends on the layer name set in Game.Start.
            statueBase.layer = LayerMask.NameToLayer("_labor_statueArt");
            Box(statueBase, 1.5f, 0.25f);
            labor._gleam = new[] { Gleam(-0.4f, 1.6f), Gleam(0.4f, 0.6f) };
            // The left light is plain; the right one is a brazier.
            labor._lights = new[] { YardLight(-3, 3, false), YardLight(3, 3, true) };
            labor._examines = new[] { Examine(-5, 0, labor, dialogue), Examine(5, 0, labor, dialogue), Examine(5, 3, labor, dialogue) };
            labor._obstacles = new[] { Moss(), Weeds(), Pile() };
            Scenery();
        }

        static SpriteRenderer Art(string name, float x, float y, Sprite sprite, GameObject parent = null)
        {
            SpriteRenderer r = Add<SpriteRenderer>(Obj(name, parent, x, y));
            r.sprite = sprite;
            return r;
        }

        // A rectangle centred on the object.
        static PolygonCollider2D Box(GameObject g, float w, float h)
        {
            PolygonCollider2D c = Add<PolygonCollider2D>(g);
            // Corners run counterclockwise from bottom-left; Box(g, 1.5, 0.25) gives (-0.75,
            // -0.125), (0.75, -0.125), (0.75, 0.125) and (-0.75, 0.125).
            c.points = new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
            return c;
        }

        static GameObject Gleam(float x, float y)
        {
            GameObject g = Art("Gleam", x, y, Blank(20, 20, Color.white)).gameObject;
            Add<Animator>(g);
            Add<LaborGleamBehavior>(g);
            return g;
        }

        // A yard light, unlit; a brazier also has a stopped animator and two lights that are off.
        static GameObject YardLight(float x, float y, bool brazier)
        {
            GameObject g = Art("YardLight", x, y, Blank(40, 40, Color.white)).gameObject;
            // The sprite's alpha is 0, so the light draws nothing until it is raised.
            g.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            Add<YardLightBehavior>(g);
            if (!brazier) return g;
            Add<Animator>(g).enabled = false;
            // These are world coordinates, so the two lights sit 0.2 either side of the yard light
            // and 0.3 above it.
            var lights = new[] { Obj("BrazierLight", g, x - 0.2f, y + 0.3f), Obj("BrazierLight", g, x + 0.2f, y + 0.3f) };
            foreach (GameObject l in lights) Add<Light>(l).enabled = false;
            Add<BrazierBehavior>(g)._lights = lights;
            return g;
        }

        static GameObject Examine(float x, float y, LaborBehavior labor, SceneDialogueManager dialogue)
        {
            SpriteRenderer r = Art("Examine", x, y, Blank(100, 100, Color.white));
            // A 1 by 1 box matches the 100-pixel sprite at 100 pixels per unit.
            Box(r.gameObject, 1, 1);
            Sound(r.gameObject, null);
            ExamineObjScript e = Add<ExamineObjScript>(r.gameObject);
            // The script gets the object's own white sprite as _blank and a yellow one as
            // _question.
            e._blank = r.sprite;
            e._question = Blank(100, 100, new Color(1, 1, 0, 1));
            e._clip = Clip("examine");
            e._myText = new[] { Story("examine1"), Story("examine2"), Story("examine3") };
            e._labor = labor;
            e._dialogue = dialogue;
            return r.gameObject;
        }

        // Leaf prefabs for the moss and the pile.
        static GameObject Leaf(string name, int layer)
        {
            GameObject leaf = Host.Prefab(name);
            // The layer is the one passed in: 30 for moss leaves and 20 for pile leaves, both
            // named in Game.Start.
            leaf.layer = layer;
            Add<SpriteRenderer>(leaf).sprite = Blank(12, 12, Color.white);
            // A 0.12 square polygon matches the 12-pixel sprite; a circle of radius 0.1 is added
            // beside it.
            Box(leaf, 0.12f, 0.12f);
            Add<CircleCollider2D>(leaf).radius = 0.1f;
            Add<MossLeafBehavior>(leaf)._anchors = new List<GameObject>();
            return leaf;
        }

        static MossLeafContainer Container(string name, GameObject leaf)
        {
            MossLeafContainer c = Add<MossLeafContainer>(Obj(name));
            c._leaves = new[] { leaf };
            return c;
        }

        // An inactive prefab whose sound plays each time a pool enables a copy of it.
        static GameObject PooledSound(string name, string clip)
        {
            GameObject g = Host.Prefab(name);
            // Because of playOnAwake, enabling a pooled copy plays its 0.3-second clip;
            // MossPoolBehavior's Update deactivates copies whose source has stopped, which frees
            // them for GetPooledObject.
            Sound(g, clip, 0.3f).playOnAwake = true;
            g.SetActive(false);
            return g;
        }

        static GameObject Trimmer(string name, float radius)
        {
            GameObject g = Host.Prefab(name);
            Add<CircleCollider2D>(g).radius = radius;
            return g;
        }

        // The statue's moss, tinted from a sprite whose texels vary.
        static GameObject Moss()
        {
            GameObject parent = Obj("MossParent");
            GameObject leaf = Leaf("MossLeaf", 30);
            leaf.tag = "_labor_moss_leaf";
            MossLeafContainer leaves = Container("MossLeaves", leaf);
            Add<MossPoolBehavior>(Obj("SnipPool")).objectToPool = PooledSound("Snip", "snip");
            GameObject trimmer = Trimmer("MossTrimmer", 0.3f);
            // The trim sound loops.
            Sound(trimmer, "trim").loop = true;
            Add<MossLeafTrimmerBehavior>(trimmer);

            var tex = new Texture2D(150, 200);
            // Red follows x and green follows y, so texel (75, 100) is (0.5, 0.5, 0.5), and the
            // far corner is about (0.99, 0.995, 0.5).
            for (int x = 0; x < 150; x++) for (int y = 0; y < 200; y++) tex.SetPixel(x, y, new Color(x / 150f, y / 200f, 0.5f, 1));
            GameObject statue = Art("Statue", 0, 1, Sprite.Create(tex, new Rect(0, 0, 150, 200), new Vector2(0.5f, 0.5f), 100)).gameObject;
            // A six-sided outline in local units, matching the 1.5 by 2 sprite: straight sides
            // from y -1 to 0.6, then narrowing to a 0.8-wide top at y 1.
            Add<PolygonCollider2D>(statue).points = new[] { new Vector2(-0.75f, -1), new Vector2(0.75f, -1), new Vector2(0.75f, 0.6f),
                new Vector2(0.4f, 1), new Vector2(-0.4f, 1), new Vector2(-0.75f, 0.6f) };
            Add<Rigidbody2D>(statue);
            MossBehavior moss = Add<MossBehavior>(statue);
            moss._myPhase = 3;
            // One container serves as leaves, tops and flowers, and both point arrays are empty.
            moss.mossLeaf = moss.mossTops = moss.mossFlowers = leaves;
            moss._mossTopPoints = moss._mossFlowerPoints = new GameObject[0];
            moss.mossParent = parent;
            moss.mossTrimmer = trimmer;
            return statue;
        }

        // A weed under each child of two roots.
        static GameObject Weeds()
        {
            var roots = new[] { Obj("WeedRoot", null, -3.5f, -1.5f), Obj("WeedRoot", null, 3.5f, -1.5f) };
            foreach (GameObject root in roots)
                for (int i = 0; i < 3; i++) Obj("WeedSpot", root, root.transform.position.x + (i - 1) * 0.8f, -1.5f);
            GameObject weed = Host.Prefab("Weed");
            // Layer 19 is "_labor_weed" from Game.Start.
            weed.layer = 19;
            Add<SpriteRenderer>(weed).sprite = Blank(30, 60, Color.white);
            // A tapering quad, 0.3 wide at y 0 and 0.1 wide at y 0.6.
            Add<PolygonCollider2D>(weed).points = new[] { new Vector2(-0.15f, 0), new Vector2(0.15f, 0), new Vector2(0.05f, 0.6f), new Vector2(-0.05f, 0.6f) };
            Add<WeedBehavior>(weed);
            Add<WeedPoolBehavior>(Obj("WeedPool")).objectToPool = PooledSound("WeedCut", "weed_cut");
            GameObject trimmer = Trimmer("WeedTrimmer", 0.3f);
            Add<WeedTrimmerBehavior>(trimmer);

            WeedManagerBehavior weeds = Add<WeedManagerBehavior>(Obj("WeedManager"));
            weeds._myPhase = 2;
            weeds._weedRoots = roots;
            weeds._weedTypes = new[] { weed };
            // The weed trimmer is stored in the manager's field named mossTrimmer.
            weeds.mossTrimmer = trimmer;
            return weeds.gameObject;
        }

        static GameObject Pile()
        {
            GameObject parent = Obj("PileParent");
            GameObject leaf = Leaf("PileLeaf", 20);
            // Pile leaves get a kinematic body; moss leaves get none.
            Add<Rigidbody2D>(leaf).bodyType = RigidbodyType2D.Kinematic;
            GameObject trimmer = Trimmer("PileLeafTrimmer", 0.4f);
            // Both brush sources sit on the trimmer object itself, each with its own silent
            // one-second clip.
            Add<PileTrimmer>(trimmer)._brushes = new[] { Sound(trimmer, "brush1"), Sound(trimmer, "brush2") };

            GameObject pile = Obj("Pile", null, 0, -3.5f);
            Box(pile, 1.2f, 0.5f);
            Add<Rigidbody2D>(pile);
            PileManagerBehavior manager = Add<PileManagerBehavior>(pile);
            manager._myPhase = 1;
            manager.pileLeaf = Container("PileLeaves", leaf);
            manager.pileParent = parent;
            manager.leafTrimmer = trimmer;
            return pile;
        }

        // A polygon made a mesh, a repeated column and a background of three layers.
        static void Scenery()
        {
            // The polygon tester sits at (20, 20), away from the yard around the origin.
            Add<PolygonTester>(Obj("PolygonTester", null, 20, 20));
            SpriteRenderer column = Art("Column", -6, 4, Blank(50, 100, Color.white));
            // Scaling y by 3 stretches the 1-unit-tall column sprite to 3 units.
            column.transform.localScale = new Vector3(1, 3, 1);
            Add<SpriteRepeater>(column.gameObject);
            GameObject parallax = Obj("Parallax");
            var layers = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Depths 1, 2 and 3: a layer's target moves with the camera by its depth.
                layers[i] = Art("Backdrop", 0, -4.5f, Blank(100, 20, Color.white), parallax).transform;
                // Art places each layer at z 0, so its position is set again to add z while
                // keeping (0, -4.5).
                layers[i].position = new Vector3(0, -4.5f, i + 1);
            }
            Add<ParallaxBehavior>(parallax)._bg = layers;
        }
    }
}
