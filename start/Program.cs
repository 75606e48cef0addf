using System;
using System.Globalization;
using UnityEngine;

namespace MetalMindStart
{
    // The start of the game: Unity's player. It starts the game, then reads standard input as the keyboard and mouse,
    // a line at a time, playing 60 frames a second of game time, and prints the player log, a line per entry. The mouse
    // moves the cursor onto a UI button by its name (point), clicks it (click) or holds it clicked (hold NAME SECONDS);
    // its wheel turns for a frame (wheel AMOUNT).
    public static class Program
    {
        public const float FrameTime = 1f / 60f;

        public static void Main()
        {
            Application.logMessageReceived += PrintLog;
            Game.Start();
            UnityHost.Step(FrameTime);
            string line;
            while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null) Play(line.Trim());
        }

        static void PrintLog(string text, string stackTrace, LogType type)
        {
            string[] lines = text.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            string entry = lines.Length == 0 ? "" : lines[0] + (lines.Length > 1 ? " " + lines[1].Trim() : "");
            Console.Out.WriteLine(type == LogType.Log ? entry : type + ": " + entry);
        }

        // One line of input: a key pressed for a frame, a key held, a click on a button, the wheel, or frames with no input.
        static void Play(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && Seconds(words[1], out float wait)) Frames(wait);
            else if (words.Length == 2 && words[0] == "click") Cursor(words[1], Buttons.Click);
            else if (words.Length == 2 && words[0] == "point") Cursor(words[1], Buttons.Point);
            else if (words.Length == 3 && words[0] == "hold" && !Key(words[1], out _) && Seconds(words[2], out float pressed)) Cursor(words[1], b => Buttons.Hold(b, pressed));
            else if (words.Length == 3 && words[0] == "hold" && Key(words[1], out KeyCode held) && Seconds(words[2], out float time)) Keyboard.Hold(held, time);
            else if (words.Length == 2 && words[0] == "wheel" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float amount)) Keyboard.Wheel(amount);
            else if (words.Length == 1 && Key(words[0], out KeyCode key)) Keyboard.Press(key);
            else Console.Out.WriteLine("input: '" + line + "' is not a key, hold KEY SECONDS, point NAME, click NAME, hold NAME SECONDS, wheel AMOUNT or wait SECONDS: skipped");
        }

        static bool Key(string name, out KeyCode key) => Enum.TryParse(name, false, out key) && Enum.IsDefined(typeof(KeyCode), key);
        static bool Seconds(string text, out float seconds) =>
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;

        // Frames of game time for the seconds (till the game quits).
        internal static void Frames(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !UnityHost.QuitRequested; i++) UnityHost.Step(FrameTime);
        }

        // The cursor on the active button of that name: moved onto it, clicked or held.
        static void Cursor(string name, Action<GameObject> act)
        {
            GameObject button = Buttons.Find(name);
            if (!button) Console.Out.WriteLine("input: no active button '" + name + "': skipped");
            else
            {
                act(button);
                UnityHost.Step(FrameTime);
            }
        }
    }
}
