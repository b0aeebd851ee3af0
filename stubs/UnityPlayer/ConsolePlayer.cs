// Stand-in for the Unity player: creates the first scene's object with the game's start class, runs the
// frame loop of the engine stand-in and takes typed commands (click, input, key, stick, wait, screen, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BlackHole;
using HedgehogTeam.EasyTouch;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    public class ConsolePlayer
    {
        /// <summary>
        /// Starts the game as the player does: save folder, system language, the placeholder scenes, the first
        /// scene's object with the start class, then one frame.
        /// </summary>
        public static ConsolePlayer Start(string dataDir, string lang)
        {
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Application.systemLanguage = lang == "zh" ? SystemLanguage.Chinese : lang == "tw" ? SystemLanguage.ChineseTraditional : SystemLanguage.English;
            SceneManager.BuildScene = PlaceholderMap.Build;
            new GameObject("Main").AddComponent<GameLauncher>();
            EngineLoop.Step();
            return new ConsolePlayer();
        }

        /// <summary>Runs one command line and returns what it prints; null for quit.</summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string output = "";
            switch (words[0])
            {
                case "click":
                    Button button = words.Length > 2 ? Listed<Button>().Where(b => b.name == words[1]).ElementAtOrDefault(int.Parse(words[2]) - 1) : FindActive<Button>(words[1]);
                    if (button == null)
                    {
                        return "no active button " + words[1] + "\n";
                    }
                    button.SimulateClick();
                    break;
                case "input":
                    InputField field = FindActive<InputField>(words[1]);
                    if (field == null)
                    {
                        return "no active input " + words[1] + "\n";
                    }
                    field.text = words.Length > 2 ? words[2] : "";
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "stick":
                    Joystick.Axis = new Vector2(Number(words[1]), words.Length > 2 ? Number(words[2]) : 0f);
                    break;
                case "wait":
                    EngineLoop.Run(Number(words[1]));
                    break;
                case "screen":
                    output = Screen();
                    break;
                case "quit":
                    return null;
                default:
                    return "unknown command " + words[0] + "\n";
            }
            EngineLoop.Step();
            return output;
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The active panels that screen lists: the game's own panel classes.</summary>
        static IEnumerable<UiPanel> Panels()
        {
            return UnityEngine.Object.FindObjectsOfType<UiPanel>().Where(p => p.GetType() != typeof(UiPanel));
        }

        /// <summary>The active components of that type in the order screen lists them.</summary>
        static IEnumerable<T> Listed<T>() where T : Component
        {
            return Panels().SelectMany(Own<T>);
        }

        /// <summary>Each active panel with its active texts and buttons.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (UiPanel panel in Panels())
            {
                sb.Append('[').Append(panel.GetType().Name).Append("]\n");
                foreach (Text text in Own<Text>(panel))
                {
                    sb.Append("  ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
                }
                foreach (InputField field in Own<InputField>(panel))
                {
                    sb.Append("  ").Append(field.name).Append(": ").Append(field.text).Append('\n');
                }
                var buttons = Own<Button>(panel).Select(b => b.name).ToList();
                if (buttons.Count > 0)
                {
                    sb.Append("  buttons: ").Append(string.Join(" ", buttons)).Append('\n');
                }
            }
            return sb.ToString();
        }

        /// <summary>The active components of this type whose nearest panel is this panel.</summary>
        static IEnumerable<T> Own<T>(UiPanel panel) where T : Component
        {
            return panel.GetComponentsInChildren<T>().Where(c => c.GetComponentInParent<UiPanel>() == panel);
        }

        /// <summary>The topmost active component of that type with that name: the last one drawn.</summary>
        public static T FindActive<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(c => c.name == name);
        }

        public static void Main(string[] args)
        {
            string dataDir = "save", lang = "zh";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") dataDir = args[i + 1];
                if (args[i] == "--lang") lang = args[i + 1];
            }
            ConsolePlayer player = Start(dataDir, lang);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = player.Do(line);
                if (output == null)
                {
                    break;
                }
                Console.Out.Write(output);
                Console.Out.Flush();
            }
        }
    }
}
