// Stand-in for the Unity engine: the scene and the frame loop, which the host (example/) drives,
// and SceneManager, which loads a scene that the host has registered by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host side of the stand-in: the host registers scenes, loads one and runs frames. Each frame:
    /// Start where due, FixedUpdate, Update, one step of every coroutine, then the frame's end
    /// (objects destroyed, a requested scene loaded). An exception in a script is logged and the
    /// frame goes on, as in the engine.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static readonly List<(IEnumerator routine, int frame)> routines = new List<(IEnumerator, int)>();
        static bool loading;
        static int frame;
        internal static string sceneToLoad;

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>Replaces the whole scene with the one registered under that name, then wakes it.</summary>
        public static void Load(string name)
        {
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene of that name");
                return;
            }
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            awoken.Clear();
            started.Clear();
            Input.touches = new Touch[0];
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject o in objects.ToList())
                Awaken(o);
        }

        public static void RunFrame()
        {
            frame++;
            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live.Where(b => b.enabled && started.Add(b)))
                Send(b, "Start");
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour b in live.Where(b => b.enabled && b.gameObject.activeInHierarchy))
                    Send(b, message);
            foreach (var r in routines.ToList().Where(r => r.frame < frame))
            {
                routines.Remove(r);
                Step(r.routine);
            }
            foreach (GameObject o in doomed.ToList())
                Remove(o);
            doomed.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
        }

        static void Remove(GameObject o)
        {
            foreach (Transform child in o.transform)
                Remove(child.gameObject);
            o.transform.parent = null;
            objects.Remove(o);
        }

        internal static void Step(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((routine, frame));
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls Awake once on each component of the object and its children that is now active.</summary>
        internal static void Awaken(GameObject o)
        {
            if (loading || !o.activeInHierarchy)
                return;
            foreach (Component c in o.components.ToList().Where(awoken.Add))
                Send(c, "Awake");
            foreach (Transform child in o.transform)
                Awaken(child.gameObject);
        }

        static void Send(Component c, string message)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { m?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}
