// The start: does Unity's part for the game. It builds the scene, then reads commands, one a line,
// from standard input and runs a frame after each.
using System;
using System.Globalization;
using System.Linq;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;

namespace MagicCube.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, when given, becomes persistentDataPath, so every SaveFile reads
            // and writes its file in that directory.
            if (args.Length > 0)
            {
                Application.persistentDataPath = args[0];
            }
            // The objects are built and one frame is run before the first command is read.
            Scene.Build();
            EngineHost.Frame();
            string line;
            // The loop stops at end of input, on "quit", or once EngineHost.QuitRequested is set;
            // the flag is checked before each read, so a quit raised during a frame stops without
            // waiting for another line.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so "frames  3" with two spaces is still two words,
                // and a blank line gives no words and is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                try
                {
                    Run(words);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + line + " (" + e.Message + ")");
                }
            }
        }

        static float number(string word)
        {
            // The invariant culture makes "0.5" parse with a dot on any machine locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        static void Run(string[] words)
        {
            // Commands that only advance time or print return at once; input commands break out of
            // the switch and get exactly one frame at the end.
            switch (words[0])
            {
                case "frames":
                    // The count is truncated, so "frames 2.7" runs 2 frames.
                    EngineHost.Frames((int)number(words[1]));
                    return;
                case "wait":
                    EngineHost.Wait(number(words[1]));
                    return;
                case "show":
                    Show();
                    return;
                case "key":
                    EngineHost.HoldKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                    if (button && button.gameObject.activeInHierarchy) button.onClick.Invoke();
                    else Console.WriteLine("no active button at " + words[1]);
                    break;
                case "swipe":
                    LeanTouch.OnFingerSwipe?.Invoke(new LeanFinger { SwipeDelta = new Vector2(number(words[1]), number(words[2])) });
                    break;
                case "drag":
                    LeanTouch.OnFingerDrag?.Invoke(new LeanFinger { DeltaScreenPosition = new Vector2(number(words[1]), number(words[2])) });
                    break;
                case "up":
                    LeanTouch.OnFingerUp?.Invoke(new LeanFinger());
                    break;
                case "pause":
                    // Any word but "on", "off" included, sends false.
                    EngineHost.SendApplicationPause(words[1] == "on");
                    break;
                default:
                    Console.WriteLine("? " + string.Join(" ", words));
                    return;
            }
            EngineHost.Frame();
        }

        public static string Path(Transform t)
        {
            // A root object gives its own name; an object C under B under root A gives "A/B/C".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        /// <summary>Prints the screen: active buttons, badges, active texts and the cubes.</summary>
        public static void Show()
        {
            foreach (GameObject go in EngineHost.SceneObjects.Where(o => o.activeInHierarchy))
            {
                if (go.GetComponent<Button>()) Console.WriteLine("button " + Path(go.transform));
                if (Scene.Badges.Contains(go)) Console.WriteLine("badge " + Path(go.transform));
                Text text = go.GetComponent<Text>();
                if (text) Console.WriteLine("text   " + Path(go.transform) + ": " + text.text);
                Cube cube = go.GetComponent<Cube>();
                // cubeColor indexes ColorNames: 0 red, 1 yellow, 2 green, 3 blue.
                if (cube) Console.WriteLine("cube   " + cube.transform.position + " " + ColorNames[cube.cubeColor]);
            }
        }

        static readonly string[] ColorNames = { "red", "yellow", "green", "blue" };
    }
}
