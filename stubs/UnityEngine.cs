// Stand-in for the Unity engine: only the members that the game's scripts and its start call,
// doing the engine's part that they rely on. StandIn holds the calls that only it has.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only the first component of type T on each object is returned, in the order the objects
        /// were made; Unity returns every matching component, in no promised order.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            GameObject.all.Where(go => includeInactive || go.activeInHierarchy)
                .Select(go => go.GetComponent<T>()).Where(found => found != null).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        /// <summary>
        /// The object, its children and its OnDestroy calls go at once, and a component passed here
        /// is ignored; Unity destroys either one at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Remove();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public int layer { get; set; }
        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
            {
                (component as MonoBehaviour)?.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Where(child => child.gameObject.activeSelf)
                .Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

        /// <summary>Wakes the scripts that this shows for the first time.</summary>
        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
            {
                Wake();
            }
        }

        /// <summary>
        /// A method that no script has is silently skipped; Unity's SendMessage by default logs an
        /// error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Call(methodName, value);
            }
        }

        private void Wake()
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Wake();
            }
            foreach (Transform child in transform.children.Where(child => child.gameObject.activeSelf).ToList())
            {
                child.gameObject.Wake();
            }
        }

        internal void Remove()
        {
            if (!all.Remove(this))
            {
                return;
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(script => script.awake))
            {
                script.Call("OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent;

        public Vector3 position { get; set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void StartCoroutine(IEnumerator routine) => StandIn.Resume(this, routine);

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
        }

        /// <summary>Calls the script's message method, if it has one.</summary>
        internal void Call(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Collider2D : Behaviour { }

    public struct Vector3
    {
        public float x, y, z;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => StandIn.heldKeys.Contains(key);
    }

    public struct LayerMask
    {
        /// <summary>The layer's index in ProjectSettings/TagManager.asset, or -1.</summary>
        public static int NameToLayer(string layerName) =>
            File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(line => line.Trim() != "layers:").Skip(1)
                .TakeWhile(line => line.TrimStart().StartsWith("-"))
                .Select(line => line.Trim().Substring(1).Trim()).ToList().IndexOf(layerName);
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and returns, and the program runs on until its loop checks the
        /// flag; a built Unity player shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message) { }
    }

    /// <summary>Calls that only this stand-in has.</summary>
    public static class StandIn
    {
        internal static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> coroutines =
            new List<(MonoBehaviour, IEnumerator, double)>();
        private static double scaledTime;

        /// <summary>The key is down during the next frame.</summary>
        public static void HoldKeyForNextFrame(KeyCode key) => heldKeys.Add(key);

        /// <summary>Drops every object, coroutine and key; time scale 1.</summary>
        public static void UnloadScene()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            heldKeys.Clear();
            Time.timeScale = 1;
        }

        /// <summary>One frame: Start where due, Update, then scaled time moves on and coroutines resume.</summary>
        public static void RunFrame(float deltaTime)
        {
            foreach (MonoBehaviour script in Running().Where(script => !script.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Running())
            {
                script.Call("Update");
            }
            heldKeys.Clear();
            scaledTime += deltaTime * Time.timeScale;
            foreach (var coroutine in coroutines.Where(waiting => waiting.resumeAt <= scaledTime).ToList())
            {
                coroutines.Remove(coroutine);
                Resume(coroutine.owner, coroutine.routine);
            }
        }

        /// <summary>Runs the routine to its next yield while its object lives.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // A routine stops here only once its object is removed; Unity also stops a coroutine
            // when its object is deactivated.
            if (GameObject.all.Contains(owner.gameObject) && routine.MoveNext())
            {
                coroutines.Add((owner, routine, scaledTime + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        // Checked as each script comes up: one hidden this frame is passed over.
        private static IEnumerable<MonoBehaviour> Running() =>
            GameObject.all.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList())
                .Where(script => script.enabled && script.gameObject.activeInHierarchy);
    }
}
