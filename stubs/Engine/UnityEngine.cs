// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components and
// transforms with Unity's meaning, as far as this project, its framework and the host call them.
// Transforms carry no rotation or scale into world positions. The lifecycle lives in EngineLoop.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Deep-copies the hierarchy and its components; the copy is named "(Clone)" as in Unity.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = EngineLoop.Copy(source, parent);
            copy.name = source.name + "(Clone)";
            EngineLoop.Activate(copy);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);

        public static void DontDestroyOnLoad(Object target) => EngineLoop.KeepOnLoad(target as GameObject ?? ((Component)target).gameObject);

        /// <summary>
        /// Gives the bare name, where Unity's Object.ToString adds the type in parentheses after
        /// it.
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneManagement.Scene scene;
        /// <summary>Made by Transform.Find for a node the view layout would have held: it gives any component asked of it.</summary>
        internal bool placeholder;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.AddRoot(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            // Only a change to active reaches EngineLoop; turning an object off just clears
            // activeSelf, whereas Unity's SetActive(false) calls OnDisable on its enabled
            // behaviours at once.
            if (!wasActive && activeInHierarchy)
            {
                EngineLoop.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) is null)
                {
                    AddComponent(require.m_Type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            EngineLoop.Added(component);
            return component;
        }

        private Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            bool canAdd = typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract;
            return placeholder && canAdd ? (T)(object)AddComponent(typeof(T)) : default;
        }

        /// <summary>The T components on this object itself; unlike GetComponent, never adds one.</summary>
        public T[] GetComponents<T>() => components.FindAll(component => component is T).ConvertAll(component => (T)(object)component).ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent => _parent;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position, as Unity's SetParent(parent) does.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            EngineLoop.Detach(gameObject);
            _parent = parent;
            if (parent is null)
            {
                EngineLoop.AddRoot(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
            position = world;
        }

        internal void Unparent()
        {
            _parent?.children.Remove(this);
            _parent = null;
        }

        /// <summary>
        /// Finds the node at a '/' separated path; the view layouts are not written, so a node that is
        /// missing is made here, as a placeholder for what the prefab held.
        /// </summary>
        public Transform Find(string path)
        {
            // Unity's Find gives null for a path with no match; this one never does, and every
            // missing segment becomes a new child.
            Transform node = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = node.children.Find(child => child.name == part);
                if (next is null)
                {
                    var made = new GameObject(part) { placeholder = true };
                    made.transform.SetParent(node);
                    next = made.transform;
                }
                node = next;
            }
            return node;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public class Camera : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy,
        Local,
        Shape
    }

    public class ParticleSystem : Component
    {
        public ParticleSystemScalingMode scalingMode { get; set; } = ParticleSystemScalingMode.Local;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing: it says through Debug.Log what it plays and stops, so a run shows the voice prompts.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, even with no clip; Unity's turns false when the
            // clip ends, and Unity's Play without a clip plays nothing.
            isPlaying = true;
            Debug.Log($"[audio] play {clip?.name}");
        }

        public void Stop()
        {
            if (isPlaying)
            {
                isPlaying = false;
                Debug.Log($"[audio] stop {clip?.name}");
            }
        }
    }

    public static class Resources
    {
        /// <summary>The art and sound are not here: gives a blank placeholder asset of that name.</summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Log(message?.ToString());
        /// <summary>
        /// Only the type and message are written, without the stack trace that Unity's LogException
        /// prints.
        /// </summary>
        public static void LogException(Exception exception) => EngineLoop.Log($"exception: {exception.GetType().Name}: {exception.Message}");
    }

    public static class Time
    {
        public static double timeAsDouble => EngineLoop.Milliseconds / 1000.0;
    }

    public static class Application
    {
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            // This sets the flag and logs only, and nothing here stops the loop, whereas Unity's
            // Quit ends the player outside the editor.
            isQuitting = true;
            Debug.Log("Application.Quit");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped; Unity's RangeAttribute keeps them as public fields for the
        /// inspector.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
