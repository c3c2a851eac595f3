// A plain stand-in for the Unity engine: input, time, the application, logging and resources.
// Input answers what the player has set for the current frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        D,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static bool mousePressed;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static bool GetKey(KeyCode key) { return pressed.Contains(key) || held.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mousePressed; }

        // For the player: a key pressed in the next frame, a key held until released, a left click.
        public static void Press(KeyCode key) { pressed.Add(key); }

        public static void Hold(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        public static void Click() { mousePressed = true; }

        internal static void EndFrame()
        {
            pressed.Clear();
            mousePressed = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }

        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
    }

    public static class Resources
    {
        // The text of Resources/path.* beside the program, or null.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, path + ".*"))
                return new TextAsset { name = path, text = File.ReadAllText(file) };
            return null;
        }
    }
}
