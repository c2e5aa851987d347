// Stand-in for Unity's Time, Input, Debug, Cursor, PlayerPrefs, RenderSettings, Application and
// the attributes: a plain replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Press, SetAxis and a settable mousePosition are the host's, not Unity's.</summary>
    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>That key or button is down for the next frame.</summary>
        public static void Press(string name) => pressed.Add(name);

        /// <summary>Held until set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKeyDown(string name) => pressed.Contains(name);

        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in its input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        public static bool anyKeyDown => pressed.Count > 0;

        internal static void EndFrame() => pressed.Clear();

        internal static void Reset()
        {
            pressed.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Kept in memory for the whole run, as on disk.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public static class RenderSettings
    {
        internal static readonly Color defaultSky = new Color(0.212f, 0.227f, 0.259f);

        public static Color ambientSkyColor { get; set; } = defaultSky;
    }

    public static class Application
    {
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        /// <summary>Sends OnApplicationQuit to every behaviour.</summary>
        public static void Quit()
        {
            // Only the message is sent, and the loop and objects carry on afterwards, whereas a
            // built Unity player closes.
            foreach (GameObject o in PlayerLoop.objects.ToArray())
                foreach (Component c in o.components.ToArray())
                    (c as MonoBehaviour)?.Send("OnApplicationQuit");
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}
