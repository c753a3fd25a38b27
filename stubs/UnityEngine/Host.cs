// Stand-in for the Unity player that hosts the game (host side, not Unity API): reset, scenes, frames. Plain replacement; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        static List<Action> nextFrame = new List<Action>();
        internal static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> Doomed = new List<Object>();

        public static bool QuitRequested { get; internal set; }

        static Host()
        {
            // Unity's runtime knows gb2312, which the game saves text in.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.Live.ToArray()) go.DestroyNow();
            GameObject.Live.Clear();
            scenes.Clear();
            loads.Clear();
            nextFrame.Clear();
            Kept.Clear();
            Coroutines.Clear();
            Doomed.Clear();
            QuitRequested = false;
            foreach (Type t in typeof(Host).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                MethodInfo m = t.GetMethod("HostReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) m.Invoke(null, null);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static void NextFrame(Action a)
        {
            nextFrame.Add(a);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            List<Action> acts = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in acts)
            {
                try { a(); } catch (Exception e) { Report(e); }
            }
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.Live)
            {
                foreach (Component c in go.Components)
                {
                    if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            // Unlike Unity, which calls FixedUpdate on its own fixed time step (zero, one or
            // several times in a frame), this stub runs FixedUpdate and one physics step exactly
            // once per frame, using that frame's Time.deltaTime.
            if (Time.timeScale > 0f)
            {
                Send(all, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Send(all, "Update");
            RunCoroutines(false);
            Send(all, "LateUpdate");
            while (loads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = loads[0];
                loads.RemoveAt(0);
                foreach (GameObject go in GameObject.Live.ToArray())
                {
                    if (go.transform.parent == null && !Kept.Contains(go)) go.DestroyNow();
                }
                Time.timeSinceLevelLoad = 0f;
                try { scenes[load.Key](); } catch (Exception e) { Report(e); }
                load.Value.isDone = true;
            }
            RunCoroutines(true);
            Object[] doomed = Doomed.ToArray();
            Doomed.Clear();
            foreach (Object o in doomed) o.DestroyNow();
            Input.EndFrame();
        }

        static void Send(List<MonoBehaviour> all, string message)
        {
            foreach (MonoBehaviour b in all)
            {
                MethodInfo m = MonoBehaviour.Find(b.GetType(), message, 0);
                if (m != null && b.started && b.isActiveAndEnabled) b.CallMethod(m, null);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy) c.Done = true;
                else if (c.Ready(endOfFrame)) c.Step();
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        // Unknown scene: an error line and nothing loaded.
        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (scenes.ContainsKey(name))
            {
                loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            }
            else
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.isDone = true;
            }
            return op;
        }

        internal static void Report(Exception e)
        {
            Debug.LogError(e);
        }
    }
}
