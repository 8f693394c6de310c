// Stand-in for the Unity engine (not Unity's code): frame time, the back key, the log and the
// player's facts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> setPressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> setDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return setDown.Contains(key);
        }

        internal static void NextFrame()
        {
            setDown = setPressed;
            setPressed = new HashSet<KeyCode>();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is a player, not the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }
    }
}
