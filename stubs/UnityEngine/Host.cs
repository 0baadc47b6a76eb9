// A stand-in for the Unity engine: the host's side. It builds scenes by registered name, runs
// frames of 0.02 s scaled by Time.timeScale (Start, Update, due Invokes, then coroutines), and sends
// mouse messages to a named object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeatRate;
        }

        const float FrameSeconds = 0.02f;
        const double Tolerance = 1e-4;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        static int frame;
        static double clock;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>
        /// Drops every object of the current scene with its timers and coroutines, then builds the
        /// named one.
        /// </summary>
        public static void Load(string sceneName)
        {
            objects.Clear();
            behaviours.Clear();
            timers.Clear();
            coroutines.Clear();
            pendingScene = null;
            SceneName = sceneName;
            // Every load resets ambient light to a fixed grey, while in Unity it comes from the
            // loaded scene's lighting settings.
            RenderSettings.ambientLight = new Color { r = 0.2f, g = 0.2f, b = 0.2f, a = 1f };
            builders[sceneName]();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0; i--) Frame();
        }

        /// <summary>
        /// Any object of the current scene by name, active or not.
        /// </summary>
        public static GameObject Find(string name) => objects.Find(o => o.name == name);

        public static bool MouseDown(string name) => Send(name, "OnMouseDown");
        public static bool MouseUp(string name) => Send(name, "OnMouseUp");

        static bool Send(string name, string message)
        {
            // Here any active object with that name gets the message and needs no Collider, while
            // Unity sends OnMouseDown only to an object with a Collider under the pointer.
            GameObject target = objects.Find(o => o.name == name && o.activeSelf);
            if (target == null) return false;
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, message);
            return true;
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            clock += Time.deltaTime;
            foreach (var b in behaviours.ToList())
            {
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            }
            foreach (var b in behaviours.ToList())
            {
                if (b.started && Runs(b)) Call(b, "Update");
            }
            foreach (var timer in timers.ToList())
            {
                if (clock + Tolerance < timer.due) continue;
                if (timer.repeatRate > 0f) timer.due += timer.repeatRate;
                else timers.Remove(timer);
                Call(timer.owner, timer.method);
            }
            foreach (var c in coroutines.ToList())
            {
                // Here coroutines keep stepping whatever their owner's state, while Unity stops a
                // behaviour's coroutines when its GameObject is deactivated.
                if (frame > c.frame && Ready(c)) Step(c);
            }
            if (pendingScene != null) Load(pendingScene);
        }

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeSelf;

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds) return clock + Tolerance >= c.until;
            return !(c.wait is Coroutine inner) || inner.done;
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo found = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            found?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            timers.Add(new Timer { owner = owner, method = method, due = clock + time, repeatRate = repeatRate });
        }

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = clock + w.seconds;
        }
    }
}
