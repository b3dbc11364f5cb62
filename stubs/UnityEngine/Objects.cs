// Stand-in for the Unity engine, written from its callers: scene objects, components and the
// frame loop. There is no rendering, layout or physics; the host (example/, tests/) drives frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object tests false, as Unity's objects do.
        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        /// <summary>Copies a prefab's whole tree into the scene; the copy's scripts wake.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            Engine.Awake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original, parent);
            Engine.Awake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.Attach(parent);
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                    copy.components.Add(component.CopyTo(copy));
            }
            for (int i = 0; i < from.childCount; i++)
                Copy(from.GetChild(i).gameObject, to);
            return copy;
        }

        /// <summary>Takes an object and its children out of the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                Engine.destroyQueue.Add(gameObject);
            else if (obj)
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The components of that type on the active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Components<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>A new object stands at the root of the scene, each with a RectTransform.</summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform, where a new Unity GameObject gets a plain
            // Transform, so casts to RectTransform succeed here.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                Transform root = transform;
                while (root.parent != null)
                    root = root.parent;
                return !destroyed && Engine.roots.Contains(root.gameObject);
            }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes: Awake waits for the next RunFrame and no OnEnable or
            // OnDisable is sent, where Unity runs them at once.
            active = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default;
        }

        /// <summary>Awake runs at once when the object is active in the scene.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && InScene)
                Engine.Awake(this);
            return component;
        }

        public static GameObject Find(string name)
        {
            // Names are compared whole, so a path with a slash finds nothing, unlike Unity's
            // GameObject.Find.
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.name == name)
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, where Unity throws.
            return Engine.ActiveObjects().FindAll(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            // A shallow clone copies every field, so a list or array is shared with the original
            // unless Copied replaces it. Unity instead copies serialized fields into new values.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.Copied();
            return copy;
        }

        // Lets a copy drop what is its own, such as runtime listeners.
        internal virtual void Copied()
        {
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        // Positions add up through the parents; rotation and scale are not applied to them.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            // This sets the local rotation and cannot be read, where Unity's eulerAngles reads and
            // sets the world rotation.
            set => localRotation = Quaternion.AngleAxis(value.y, Vector3.up) * Quaternion.AngleAxis(value.x, new Vector3(1, 0, 0)) * Quaternion.AngleAxis(value.z, new Vector3(0, 0, 1));
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>The child of that name, active or not.</summary>
        public Transform Find(string name)
        {
            // Only direct children match the whole name; Unity also follows a path with slashes.
            return children.Find(child => child.name == name);
        }

        public void SetParent(Transform newParent)
        {
            // Only the world position is kept; Unity's SetParent also keeps world rotation and
            // scale.
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
            else
                Engine.roots.Add(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object has no parent here and fails, where Unity reorders the scene's roots.
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Step(coroutine);
            return coroutine;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void Copied()
        {
            awoken = false;
            started = false;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeTime;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Stand-in only, not a Unity type: the host's handle on the scene and the frame loop that Unity
    /// itself would run.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>Set by SceneManager.LoadScene for the host to load; -1 when none.</summary>
        public static int sceneToLoad = -1;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static float time;
        private static int frame;

        /// <summary>Takes an object that the host built out of the scene, to serve as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        /// <summary>Input.GetKeyDown sees the key in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        /// <summary>Awake, Start before the first Update, Update, coroutines, OnGUI, then destruction.</summary>
        public static void RunFrame(float deltaTime)
        {
            // Only Awake, Start, Update and OnGUI are sent; FixedUpdate, LateUpdate, OnEnable and
            // OnDisable, which Unity sends, are not.
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            FlushDestroyed();
            List<MonoBehaviour> scripts = Components<MonoBehaviour>();
            Wake(scripts);
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.started && script.gameObject && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.gameObject && script.gameObject.activeInHierarchy)
                    Send(script, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject)
                    coroutines.Remove(coroutine);
                else if (coroutine.frame < frame && time >= coroutine.wakeTime)
                    Step(coroutine);
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.started && script.gameObject && script.gameObject.activeInHierarchy)
                    Send(script, "OnGUI");
            }
            FlushDestroyed();
            keysDown.Clear();
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            bool running = false;
            Guard(() => running = coroutine.routine.MoveNext());
            if (running)
            {
                WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.wakeTime = time + (wait != null ? wait.seconds : 0);
                coroutine.frame = frame;
                coroutines.Add(coroutine);
            }
        }

        internal static void Awake(GameObject go)
        {
            if (go.InScene && go.activeInHierarchy)
                Wake(Components<MonoBehaviour>(go));
        }

        static void Wake(List<MonoBehaviour> scripts)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.awoken)
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }
            }
        }

        /// <summary>Active objects of the scene, or below one object, in hierarchy order.</summary>
        internal static List<GameObject> ActiveObjects(GameObject from = null)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in from != null ? new List<GameObject> { from } : new List<GameObject>(roots))
                Collect(root, found);
            return found;
        }

        static void Collect(GameObject go, List<GameObject> found)
        {
            if (!go.activeSelf || go.destroyed)
                return;
            found.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
                Collect(go.transform.GetChild(i).gameObject, found);
        }

        /// <summary>The components of a type on the active objects of the scene, or below one object.</summary>
        internal static List<T> Components<T>(GameObject from = null)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in ActiveObjects(from))
            {
                foreach (Component component in go.components)
                {
                    if (component is T match)
                        found.Add(match);
                }
            }
            return found;
        }

        static void Send(MonoBehaviour script, string message)
        {
            (Type, string) key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method != null)
                Guard(() => method.Invoke(script, null));
        }

        /// <summary>A script's exception is logged and the rest goes on, as in Unity.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        static void FlushDestroyed()
        {
            foreach (GameObject go in destroyQueue.ToArray())
            {
                if (go.transform.parent != null)
                    go.transform.Attach(null);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            destroyQueue.Clear();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component component in go.components)
                component.destroyed = true;
            for (int i = 0; i < go.transform.childCount; i++)
                MarkDestroyed(go.transform.GetChild(i).gameObject);
        }
    }
}
