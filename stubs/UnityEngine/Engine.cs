// Stand-in for Unity's player loop and for what Unity reads from the device (Screen, Application,
// Input, Time), with Debug writing to the console. Unity itself is not on these machines: the host
// (the example, the tests) sets the device's values and calls Engine.Frame a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Not a Unity class: the host's side of the player loop. Each frame the behaviours on active
    /// objects get Awake, then Start before their first Update, then Update; coroutines go on after
    /// the Updates. Objects built before a frame are awoken on it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        /// <summary>True while a coroutine is running, such as a download.</summary>
        public static bool Busy => coroutines.Count > 0;

        /// <summary>Empties the scene.</summary>
        public static void Clear()
        {
            roots.Clear();
            coroutines.Clear();
        }

        public static void Frame()
        {
            List<MonoBehaviour> behaviours = Active<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && Live(b)))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Live(b)))
            {
                Call(b, "Update");
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToArray())
            {
                if (!Live(c.Key) || !Step(c.Value))
                {
                    coroutines.Remove(c);
                }
            }
            Input.touches = new Touch[0];
            Input.mouseButtonDown = Input.mouseButtonUp = false;
        }

        /// <summary>The components of that type on the active objects of the scene.</summary>
        public static IEnumerable<T> Active<T>() { return Walk(null, false).SelectMany(g => g.components.OfType<T>()); }

        /// <summary>The object and its children, depth first; from null, the whole scene.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject from, bool withInactive)
        {
            foreach (Transform t in from == null ? roots.ToArray() : new[] { from.transform })
            {
                if (withInactive || t.gameObject.activeSelf)
                {
                    yield return t.gameObject;
                    for (int i = 0; i < t.childCount; i++)
                    {
                        foreach (GameObject g in Walk(t.GetChild(i).gameObject, withInactive))
                        {
                            yield return g;
                        }
                    }
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(routine))
            {
                coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
            }
        }

        private static bool Live(MonoBehaviour b) { return b.gameObject.activeInHierarchy && b.gameObject.components.Contains(b); }

        private static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        /// <summary>Calls a lifecycle method by name, whatever its access, in base classes too.</summary>
        private static void Call(MonoBehaviour b, string method)
        {
            for (Type t = b.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(b, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60;
    }

    /// <summary>The host sets the screen's size and dpi.</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 96;
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets the touches and the left mouse button's press or release for one frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool mouseButtonDown, mouseButtonUp;

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
    }
}
