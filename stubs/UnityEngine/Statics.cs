// Stand-in for Unity's engine (UnityEngine): time, input, random, log, application, screen. Plain replacement; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Host.FrameTime;
            realtimeSinceStartup += Host.FrameTime;
            deltaTime = Host.FrameTime * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void HostReset()
        {
            deltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<Vector2> touches = new List<Vector2>();
        static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static bool touchBegan;

        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            // fingerId is simply the index in the current touch list, unlike Unity, where a finger
            // keeps its id for as long as it stays down.
            return new Touch { fingerId = index, position = touches[index] };
        }

        public static bool anyKey
        {
            get { return held.Count > 0 || touches.Count > 0 || mouse[0] || mouse[1] || mouse[2]; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0 || touchBegan || mouseDown[0] || mouseDown[1] || mouseDown[2]; }
        }

        // Host side.
        public static void SetAxis(string name, float v) { axes[name] = v; }

        public static void PressKey(KeyCode k)
        {
            held.Add(k);
            down.Add(k);
        }

        public static void ReleaseKey(KeyCode k)
        {
            if (held.Remove(k))
            {
                up.Add(k);
            }
        }

        public static void SetTouches(params Vector2[] positions)
        {
            if (positions.Length > touches.Count)
            {
                touchBegan = true;
            }
            touches.Clear();
            touches.AddRange(positions);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held != mouse[button])
            {
                if (held) mouseDown[button] = true; else mouseUp[button] = true;
            }
            mouse[button] = held;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touchBegan = false;
            Array.Clear(mouseDown, 0, 3);
            Array.Clear(mouseUp, 0, 3);
        }

        internal static void HostReset()
        {
            EndFrame();
            axes.Clear();
            held.Clear();
            touches.Clear();
            Array.Clear(mouse, 0, 3);
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so every run gives the same sequence, unlike Unity, which seeds its
        /// generator differently at each startup.
        /// </summary>
        static System.Random rng = new System.Random(0);
        static int lastSeed;

        public static int seed
        {
            get { return lastSeed; }
            set { lastSeed = value; rng = new System.Random(value); }
        }

        // Both ends can come out.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (rng.Next(0, (1 << 24) + 1) / (float)(1 << 24));
        }

        // max is excluded.
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        internal static void HostReset()
        {
            seed = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("error: " + Text(message)); }
        public static void LogException(Exception exception) { LogError(exception); }
        /// <summary>
        /// Does nothing here, while in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here, unlike Unity, which reports partial progress while an operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Fixed values, unlike Unity, which reports the actual device's platform and language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>
        /// Only prints the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
        public static void Quit() { Host.QuitRequested = true; }

        public static AsyncOperation LoadLevelAsync(string levelName) { return Host.LoadScene(levelName); }

        internal static void HostReset()
        {
            persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
            isEditor = false;
            targetFrameRate = -1;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1136;
        public static int height { get; set; } = 640;

        internal static void HostReset()
        {
            width = 1136;
            height = 640;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS 4.4.4 / API-19 (KTU84Q)"; } }
    }
}
