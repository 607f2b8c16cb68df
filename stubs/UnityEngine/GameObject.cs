// Stand-in for Unity: GameObject, components, the scene list and the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>Every live GameObject, in creation order.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            // Each object gets a RectTransform here, while Unity gives a plain GameObject a
            // Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent here, on activation; Unity also sends OnEnable and OnDisable.
            AwakeTree();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>For a host that builds a scene from types.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            AwakeTree();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T found) return found;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            // As in Unity, only objects active in the hierarchy are searched.
            if (!activeInHierarchy) return null;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public List<T> GetComponents<T>() where T : class
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found;
        }

        /// <summary>Calls Awake on every not yet awoken behaviour that is now active in the hierarchy.</summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    mb.Send("Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        internal void DestroyTree(bool detach)
        {
            if (detach && transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Transform child in transform.children) child.gameObject.DestroyTree(false);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field; in Unity, setting enabled also sends OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void ResetLifecycle()
        {
            awoken = false;
            started = false;
        }

        /// <summary>Calls a message method such as Start or Update, private ones too, when the class has it.</summary>
        internal void Send(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                // A Start that returns IEnumerator only builds its iterator here, so its body
                // never runs; Unity runs it as a coroutine.
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a message is logged and the frame goes on.
                Debug.LogError(GetType().Name + "." + message + ": " + e.InnerException);
            }
        }
    }

    /// <summary>
    /// The engine's frame loop, driven by the host: Start once before the first Update, then Update on
    /// every enabled behaviour whose object is active in the hierarchy.
    /// </summary>
    public static class PlayerLoop
    {
        public static void Frame()
        {
            // Behaviours made active by a Start also start before this frame's updates.
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in Running())
                {
                    if (!mb.started && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        startedAny = true;
                        mb.Send("Start");
                    }
                }
            }
            // Only Update is sent; Unity also sends LateUpdate each frame and FixedUpdate on its
            // own timestep.
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started && mb.isActiveAndEnabled) mb.Send("Update");
            }
        }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
            }
            return list;
        }

        /// <summary>Empties the scene and restores the engine's static state, for a new scene.</summary>
        public static void Reset()
        {
            GameObject.scene.Clear();
            Time.timeScale = 1f;
            Input.mousePosition = new Vector3();
            Input.mouseScrollDelta = new Vector2();
            Input.mouseButtons.Clear();
        }
    }

    public class Transform : Component, IEnumerable<Transform>
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }

        public Vector3 position
        {
            // World position is the parent's plus the local one, with none of the parent rotation
            // or scale that Unity applies.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.AwakeTree();
        }

        public IEnumerator<Transform> GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A fixed rect that nothing here updates; Unity derives it from anchors, size and pivot.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
    }
}
