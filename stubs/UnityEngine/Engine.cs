// Stand-in for the Unity engine, which cannot be had here: the frame loop, time, input, the text
// field, scene loading and random numbers, with only the members that the game scripts and the start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// What a script or the engine reported, in order.
        /// </summary>
        public static readonly List<string> reports = new List<string>();

        internal static double time;
        internal static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();

        /// <summary>
        /// Runs one frame of the given length: Start once for each behaviour new to the scene, then
        /// Update, then OnGUI, then the due Invoke calls and destroys; the frame's input is cleared.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            time += seconds;
            List<Behaviour> starting;
            while ((starting = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (Behaviour behaviour in starting)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (string method in new[] { "Update", "OnGUI" })
            {
                foreach (Behaviour behaviour in Live())
                {
                    if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        Call(behaviour, method);
                    }
                }
            }
            foreach (var invoke in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.target.destroyed)
                {
                    Call(invoke.target, invoke.method);
                }
            }
            foreach (var destroy in destroys.Where(d => d.due <= time).ToList())
            {
                destroys.Remove(destroy);
                destroy.target.DestroyNow();
            }
            Input.Clear();
            GUI.typed = null;
        }

        static List<Behaviour> Live()
        {
            return GameObject.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Behaviour>()).ToList();
        }

        // The most derived method of that name; an exception is reported and the frame goes on.
        static void Call(Behaviour behaviour, string name)
        {
            for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        reports.Add($"{e.InnerException.GetType().Name} in {type.Name}.{name}: {e.InnerException.Message}");
                    }
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode
    {
        Return,
        Space,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3];
        static readonly bool[] released = new bool[3];

        public static Vector3 mousePosition;

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            released[button] = held[button] && !down;
            held[button] = down;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return released[button];
        }

        internal static void Clear()
        {
            keysDown.Clear();
            Array.Clear(released, 0, released.Length);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public static class GUI
    {
        /// <summary>
        /// What the player typed into the text field this frame, if anything.
        /// </summary>
        public static string typed;

        public static string TextField(Rect position, string text)
        {
            return typed ?? text;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The scenes by name, as the build settings list them, each with what builds it.
        /// </summary>
        public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();

        public static void LoadLevel(string name)
        {
            if (!levels.TryGetValue(name, out Action build))
            {
                Engine.reports.Add($"Scene '{name}' couldn't be loaded: it is not in the build settings");
                return;
            }
            foreach (GameObject go in GameObject.scene.ToList())
            {
                go.DestroyNow();
            }
            Engine.destroys.Clear();
            Engine.invokes.Clear();
            build();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}
