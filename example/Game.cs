// The build settings: GardenLevelManager's scene table, each scene made as the editor would, and
// the placeholder art, sound and fonts.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SceneName = GardenLevelManager.sceneName;

namespace Example
{
    public static partial class Game
    {
        // The order in which the scenes follow each other; each scene's SceneName is the next one.
        static readonly int[] chain = { 0, 14, 15, 1, 2, 16, 3, 4, 17, 5, 6, 13, 18, 7, 8, 19, 9, 10, 20, 11, 12, 21, 0 };
        /// <summary>
        /// Shared font objects: Label falls back to stylized when it gets no font, and the dialogue
        /// manager is handed altFont.
        /// </summary>
        public static readonly Font stylized = new Font("Stylized"), altFont = new Font("Alt");

        public static void Start(string folder)
        {
            // The layers are named before any scene is registered or loaded, because the labor
            // builder looks up "_labor_statueArt" by name and its weed and leaf prefabs use layers
            // 19, 20 and 30 set here.
            Host.Reset(folder);
            Host.SetLayerName(19, "_labor_weed");
            Host.SetLayerName(20, "_labor_leafpile");
            Host.SetLayerName(30, "_labor_moss_leaf");
            Host.SetLayerName(21, "_labor_moss_leaf_shard");
            Host.SetLayerName(22, "_labor_leafpile_shard");
            Host.SetLayerName(23, "_labor_statueArt");
            // Every SceneName value is registered under its own name, with the enum's integer as
            // the index its builder receives; the lambda runs only when that scene loads.
            foreach (SceneName scene in Enum.GetValues(typeof(SceneName)))
            {
                int index = (int)scene;
                Host.AddScene(scene.ToString(), () => BuildScene(index));
            }
            Host.LoadScene(0);
            Host.Frame();
        }

        static void BuildScene(int index)
        {
            // The next scene is the entry after this index in chain: index 5 sits at position 9,
            // so next is 6; 12 gives 21 and 21 gives 0. Array.IndexOf finds the first 0, so the
            // menu leads to 14, and an index absent from chain yields -1 + 1 = 0, giving scene 0.
            var next = (SceneName)chain[Array.IndexOf(chain, index) + 1];
            // The build index picks the scene kind: 0 the menu, 1 to 12 labors, 13 and 14 laments,
            // and every higher index a letter, with only 21 marked final.
            if (index == 0) Menu(next);
            else if (index <= 12) Labor(index, next);
            else if (index <= 14) Lament(next);
            else Letter(next, index == 21);
        }

        // ---- pieces ----

        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            var g = new GameObject(name);
            // Parenting keeps local values, and the position is then set in world space, so x and
            // y are world coordinates even under a parent.
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.transform.position = new Vector3(x, y, 0);
            return g;
        }

        public static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

        public static Text Label(string name, GameObject parent, string words, Font font = null)
        {
            Text t = Add<Text>(Obj(name, parent));
            t.text = words;
            t.font = font ?? stylized;
            return t;
        }

        public static Image Picture(string name, GameObject parent, Color color)
        {
            Image i = Add<Image>(Obj(name, parent));
            i.color = color;
            return i;
        }

        // A Button with its Image and a label whose font follows the menu.
        public static Button MakeButton(string name, GameObject parent, string words, UnityAction onClick, bool frontEnd = false)
        {
            Image image = Picture(name, parent, Color.white);
            Button b = Add<Button>(image.gameObject);
            // A null action adds no listener, leaving the caller to attach one once the button
            // exists.
            if (onClick != null) b.onClick.AddListener(onClick);
            // The label is the image's only child, which Options relies on when it reads the Text
            // through GetChild(0).
            Text label = Label(name + "Label", image.gameObject, words);
            if (frontEnd) Add<FrontEndTextFontBehavior>(label.gameObject);
            else Add<TextFontBehavior>(label.gameObject);
            return b;
        }

        // Blank art: a one-colour texture.
        public static Sprite Blank(int width, int height, Color color, float ppu = 100)
        {
            var tex = new Texture2D(width, height);
            // Every texel gets the colour; at the default 100 pixels per unit a 150 by 200 texture
            // becomes a 1.5 by 2 unit sprite pivoted at its centre.
            for (int x = 0; x < width; x++) for (int y = 0; y < height; y++) tex.SetPixel(x, y, color);
            return Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), ppu);
        }

        // A silent clip with a length.
        public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        public static AudioSource Sound(GameObject g, string clip, float seconds = 1)
        {
            AudioSource a = Add<AudioSource>(g);
            // A null clip name gives a source without a clip for a behaviour to fill; with
            // playOnAwake off nothing sounds until something plays it.
            a.clip = clip == null ? null : Clip(clip, seconds);
            a.playOnAwake = false;
            return a;
        }

        public static TextAsset Story(string name)
        {
            using Stream s = typeof(Game).Assembly.GetManifestResourceStream(name);
            // The text comes from an embedded resource of exactly that name; with no such resource
            // the stream is null and the StreamReader constructor throws ArgumentNullException.
            return new TextAsset(new StreamReader(s).ReadToEnd()) { name = name };
        }

        static GameObject Camera()
        {
            GameObject cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            // At z -10 the camera sits in front of the scene at z 0 and the backdrops at z 1 to 3.
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        // GameController's level manager, its ambience prefab and the black screen fade.
        static GardenLevelManager LevelManager(GameObject controller, GameObject canvas, SceneName next)
        {
            GameObject amb = Host.Prefab("AmbienceManager");
            amb.tag = "_amb";
            // The AudioSource is added before AmbienceManagerBehavior so that its Awake finds a
            // source to loop.
            Sound(amb, null);
            // Eight 60-second silent tracks, ambience1 to ambience8, which SetAmbience reaches as
            // tracks 1 to 8 through index track - 1.
            Add<AmbienceManagerBehavior>(amb)._ambiences = Enumerable.Range(1, 8).Select(i => Clip("ambience" + i, 60)).ToArray();
            GardenLevelManager level = Add<GardenLevelManager>(controller);
            level.SceneName = next;
            level.ambienceManager = amb;
            level.screenFade = Picture("ScreenFade", canvas, Color.black);
            return level;
        }

        // The options shared by the main menu and the pause menu.
        static void Options(PauseMenuBehavior menu, GameObject panel, bool frontEnd)
        {
            // Each option button's label Text goes to the menu, which can then rewrite the
            // captions; they start as written here.
            menu._volume = MakeButton("Volume", panel, "Volume: On", menu.ToggleSound, frontEnd).transform.GetChild(0).GetComponent<Text>();
            menu._fullscreen = MakeButton("Mode", panel, "Mode: Windowed", menu.ToggleFullscreen, frontEnd).transform.GetChild(0).GetComponent<Text>();
            menu._font = MakeButton("Font", panel, "Font: Stylized", menu.ToggleFontChoice, frontEnd).transform.GetChild(0).GetComponent<Text>();
        }

        // ---- scenes ----

        static void Menu(SceneName next)
        {
            Camera();
            GameObject canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            GameObject controller = Obj("GameController");
            controller.tag = "GameController";
            GardenLevelManager level = LevelManager(controller, canvas, next);

            GameObject root = Obj("MainMenu", canvas);
            root.tag = "_mainMenu";
            MainMenuBehavior menu = Add<MainMenuBehavior>(root);
            GameObject main = Obj("MenuPanel", root), warning = Obj("ContentWarningPanel", root), options = Obj("OptionsPanel", root);
            // Only MenuPanel starts visible; the warning and options panels wait for their
            // buttons.
            warning.SetActive(false);
            options.SetActive(false);
            menu._panel = options;
            menu._panel_menu = main;
            menu._panel_cw = warning;
            // MainMenuBehavior and OptionsButtonBehavior each hold their own references to the
            // same panels.
            OptionsButtonBehavior optionsSwitch = Add<OptionsButtonBehavior>(root);
            optionsSwitch._panel_menu = main;
            optionsSwitch._panel_options = options;

            Add<FrontEndTextFontBehavior>(Label("Title", main, "The Game").gameObject);
            MakeButton("Start", main, "New Game", level.StartLevelLoad, true);
            // Made without an action because its ContinueBehavior must sit on the button's own
            // object, which exists only after MakeButton returns.
            Button cont = MakeButton("Continue", main, "Continue", null, true);
            cont.onClick.AddListener(Add<ContinueBehavior>(cont.gameObject).LoadGame);
            MakeButton("ContentWarning", main, "Content Warning", menu.showPanel, true);
            MakeButton("Options", main, "Options", optionsSwitch.DisplayOptions, true);
            MakeButton("Credits", main, "Credits", Add<CreditsManager>(root).LoadSite, true);
            MakeButton("Quit", main, "Quit", Add<QuitBehavior>(root).QuitGame, true);

            Add<FrontEndTextFontBehavior>(Label("Warning", warning, "This game touches on grief and loss.").gameObject);
            MakeButton("Back", warning, "Back", menu.showMain, true);

            Options(menu, options, true);
            // Back on the options panel calls the same DisplayOptions as the Options button on the
            // main panel.
            MakeButton("Back", options, "Back", optionsSwitch.DisplayOptions, true);
        }

        // GameController with the dialogue, progression and level managers; the HUD they use.
        static SceneDialogueManager Controller(SceneName next, out GameObject canvas, out GameObject controller)
        {
            Camera();
            canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            controller = Obj("GameController");
            controller.tag = "GameController";
            LevelManager(controller, canvas, next);

            SceneDialogueManager dialogue = Add<SceneDialogueManager>(controller);
            // The event is created here, before Labor, Lament and Letter add their listeners to
            // it.
            dialogue.dialogueHasEnded = new UnityEvent();
            // Set finds the field by name with instance, public and non-public flags; a misspelt
            // name makes GetField return null, and the SetValue call then throws
            // NullReferenceException.
            Set(dialogue, "_canvas", canvas.GetComponent<Canvas>());
            Set(dialogue, "_dialoguePanel", Picture("DialoguePanel", canvas, new Color(0, 0, 0, 0.8f)).gameObject);
            Set(dialogue, "_choicePanel", Obj("ChoicePanel", canvas));
            Set(dialogue, "altFont", altFont);

            // The line prefab gets its Text before TypewriterTextBehavior, and that Text becomes
            // the dialogue's _text.
            GameObject linePrefab = Host.Prefab("StoryLine");
            Add<Text>(linePrefab).font = stylized;
            Add<TypewriterTextBehavior>(linePrefab);
            Set(dialogue, "_text", linePrefab.GetComponent<Text>());

            GameObject arrowPrefab = Host.Prefab("ChoiceArrow");
            Add<Image>(arrowPrefab);
            Add<HorizontalLayoutGroup>(arrowPrefab);
            Set(dialogue, "_arrow", arrowPrefab.GetComponent<Image>());
            // The choice button is a button on the canvas with an empty label that reports to
            // OnClickChoiceButton.
            Set(dialogue, "_button", MakeButton("Arrow", canvas, "", dialogue.OnClickChoiceButton));

            SceneProgressionManager progression = Add<SceneProgressionManager>(controller);
            progression.continuePanel = Picture("ContinuePanel", canvas, Color.black).gameObject;
            // LevelManager's result is dropped above, so the GardenLevelManager is fetched back
            // from the controller, and the continue button starts that same level load.
            progression.continueButton = MakeButton("Continue", canvas, "Continue", controller.GetComponent<GardenLevelManager>().StartLevelLoad).gameObject;
            progression._pauseMenu = PauseMenu();
            return dialogue;
        }

        static GameObject PauseMenu()
        {
            GameObject prefab = Host.Prefab("PauseMenu");
            prefab.tag = "_pause";
            PauseMenuBehavior menu = Add<PauseMenuBehavior>(prefab);
            GameObject panel = Obj("PausePanel", prefab);
            menu._panel = panel;
            MakeButton("Resume", panel, "Resume", menu.ResumeGame);
            Options(menu, panel, false);
            MakeButton("Quit", panel, "Quit", menu.QuitGame);
            // The panel is hidden only after its buttons are built, so the pause menu starts
            // closed.
            panel.SetActive(false);
            return prefab;
        }

        // Sets a script's [SerializeField] field, as the inspector does.
        public static void Set(object script, string field, object value)
            => script.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Public).SetValue(script, value);

        static void Lament(SceneName next)
        {
            SceneDialogueManager dialogue = Controller(next, out _, out _);
            // A lament discards the canvas and controller and plays the single "lament" story.
            dialogue.isLament = true;
            dialogue._dialogues = new[] { Story("lament") };
        }

        static void Letter(SceneName next, bool final)
        {
            SceneDialogueManager dialogue = Controller(next, out GameObject canvas, out GameObject controller);
            dialogue.IsTextMessage = true;
            // Only build index 21 passes final as true.
            dialogue.IsFinalText = final;
            dialogue._dialogues = new[] { Story("letter") };
            // The music source, holding a silent 120-second clip, is added before
            // MusicManagerBehavior so that its Awake finds it.
            Sound(controller, "music", 120);
            Add<MusicManagerBehavior>(controller);
            dialogue._phoneWallpaper = Picture("PhoneWallpaper", canvas, Color.white).gameObject;
            Button alert = MakeButton("PhoneAlert", canvas, "1 new message", dialogue.startPhoneMessage);
            dialogue._phoneAlert = alert.gameObject;
            // Each effect has its own child object and AudioSource; the new-line clip is 0.3
            // seconds long.
            dialogue._sfx_msgAlert = Sound(Obj("MessageAlert", controller), "message_alert");
            dialogue._sfx_newLine = Sound(Obj("NewLine", controller), "new_line", 0.3f);
            Set(dialogue, "_textParent", Obj("TextParent", canvas));
            Set(dialogue, "_scratchParent", Obj("ScratchParent", canvas));

            GameObject bubble = Host.Prefab("TextBubble");
            // The bubble's RectTransform is sized 400 by 120 before its Image and behaviour are
            // added.
            bubble.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 120);
            Add<Image>(bubble);
            Add<PhoneMessageBehavior>(bubble);
            GameObject bubbleText = Obj("BubbleText", bubble);
            // The tag marks the bubble's text child, which carries TextFontBehavior, a Text in the
            // stylized font and a typewriter.
            bubbleText.tag = "_textBubble";
            Add<TextFontBehavior>(bubbleText);
            Add<Text>(bubbleText).font = stylized;
            Add<TypewriterTextBehavior>(bubbleText);
            Set(dialogue, "_textBubble", bubble);

            GameObject buffer = Host.Prefab("TextBuffer");
            // The buffer starts with zero height; PhoneBufferBehavior.SetHeight changes only the
            // height and keeps the 400 width.
            buffer.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 0);
            Add<PhoneBufferBehavior>(buffer);
            Set(dialogue, "_textBuffer", buffer);
            dialogue.dialogueHasEnded.AddListener(dialogue.ClearText);
        }
    }
}
