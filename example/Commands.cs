// The typed commands, and `look`, which prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        // Runs one command; false when the run ends.
        public static bool Execute(string line)
        {
            // Empty entries are dropped, so "mouse  1   2" yields three words and a blank or
            // all-space line yields none.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            // F reads word i with the invariant culture, so "0.5" parses the same under any
            // locale; a missing word throws IndexOutOfRangeException and a non-number throws
            // FormatException, and the catch below handles both.
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            try
            {
                switch (w[0])
                {
                    case "wait": Host.Run(F(1)); break;
                    case "mouse": Host.SetPointerWorld(F(1), F(2)); break;
                    case "down": Host.SetButton(true); break;
                    case "up": Host.SetButton(false); break;
                    case "key":
                        // A key name that isn't a KeyCode member is logged instead of thrown.
                        if (Enum.TryParse(w[1], out KeyCode key)) Host.PressKey(key);
                        else Host.Log("unknown key: " + w[1]);
                        break;
                    // The remaining words are rejoined with single spaces, so names with spaces
                    // still match, though repeated spaces inside a name collapse to one.
                    case "click": Click(string.Join(" ", w.Skip(1))); break;
                    case "look": Host.Log(Look()); break;
                    case "quit": return false;
                    default: Host.Log("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Host.Log("bad arguments: " + line);
            }
            // A quit asked for while the command ran, such as by a Quit button's click, ends the
            // run here even though the command itself finished normally.
            return !Host.QuitRequested;
        }

        // As the event system: an active Button named so; nothing when it isn't interactable.
        static void Click(string name)
        {
            // Takes the first live object with that name that carries a Button; same-named objects
            // without one are passed over.
            Button button = Host.Live().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null) Host.Log("no button to click: " + name);
            else if (button.interactable && button.enabled) button.onClick.Invoke();
        }

        public static string Look()
        {
            var s = new StringBuilder();
            Scene scene = SceneManager.GetActiveScene();
            s.Append($"scene {scene.buildIndex} {scene.name}\n");
            s.Append($"volume {AudioListener.volume.ToString(CultureInfo.InvariantCulture)}, {(Screen.fullScreen ? "fullscreen" : "windowed")}\n");
            foreach (GameObject g in Host.Live())
            {
                Text text = g.GetComponent<Text>();
                // Texts that are disabled or only whitespace are left out of the report.
                if (text != null && text.enabled && text.text.Trim().Length > 0)
                    s.Append($"text {g.name}: \"{text.text}\" font {text.font?.name} alpha {A(text.color.a)}\n");
                Button button = g.GetComponent<Button>();
                if (button != null) s.Append($"button {g.name}{(button.interactable ? "" : " (disabled)")}\n");
                Image image = g.GetComponent<Image>();
                // Objects with a Button are skipped here because the button line already names
                // them; disabled or fully transparent images are also left out.
                if (button == null && image != null && image.enabled && image.color.a > 0) s.Append($"image {g.name} alpha {A(image.color.a)}\n");
            }
            // Enabled sprites are counted by name, so the three parallax layers named "Backdrop"
            // print as one line, "sprite Backdrop x3".
            foreach (var group in Host.Live().Where(g => g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled).GroupBy(g => g.name))
                s.Append($"sprite {group.Key} x{group.Count()}\n");
            return s.ToString().TrimEnd();
        }

        /// <summary>
        /// Alpha is rounded and fixed at two decimals: 0.8 gives "0.80" and 0.333 gives "0.33".
        /// </summary>
        static string A(float a) => Math.Round(a, 2).ToString("0.00", CultureInfo.InvariantCulture);
    }
}
