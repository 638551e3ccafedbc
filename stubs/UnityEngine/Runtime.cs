// Stand-in for the Unity engine's runtime services: time, input, screen, log, cursor, application, prefs,
// scene loading and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A frame is 0.02 s; deltaTime is that times timeScale.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;
        internal static double now;

        public static float deltaTime => 0.02f * timeScale;
    }

    /// <summary>
    /// Set by the host for each frame; a press lasts one frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseDelta;
        /// <summary>
        /// This frame's presses: mouse button numbers and KeyCodes.
        /// </summary>
        public static readonly HashSet<object> down = new HashSet<object>();

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public enum KeyCode
    {
        Escape,
        R
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }

        /// <summary>
        /// Ends the loop after this frame.
        /// </summary>
        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    /// <summary>
    /// Saved ints, kept in a small file of key=value lines so that they outlast a run.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Path.GetTempPath(), "arena-playerprefs.txt");

        private static Dictionary<string, int> Read()
        {
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, drops the scene and builds scene 0 again; it is the only scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.loadRequested = true;
        }
    }
}
