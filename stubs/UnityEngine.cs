// Stand-in for the Unity engine: objects, components, the hierarchy and the frame loop. It is not
// Unity; it does only what the game's scripts and the start call, the way Unity does it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<(Object obj, float due)> Doomed = new List<(Object, float)>();

        private string _name;

        internal bool Destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Carried out at the end of the frame in which t seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Doomed.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone();
        }

        internal virtual void Kill()
        {
            Destroyed = true;
        }

        internal static void DestroyDue()
        {
            foreach (var doomed in Doomed.Where(d => d.due <= Time.time).ToList())
            {
                Doomed.Remove(doomed);
                if (doomed.obj) doomed.obj.Kill();
            }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object) a == null || a.Destroyed;
            var bNull = (object) b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        internal bool Awoken, Live, Started;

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

        /// <summary>
        /// Calls the message method of that name, public or not, if the component has one.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal Component CloneFor(GameObject owner)
        {
            var copy = (Component) MemberwiseClone();
            copy.gameObject = owner;
            copy.Awoken = copy.Live = copy.Started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform {gameObject = this};
            Components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!Components.Any(required.m_Type0.IsInstanceOfType))
                    AddComponent(required.m_Type0);
            var component = (Component) Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Sends Awake (the first time) and OnEnable, or OnDisable, wherever being active in the
        /// hierarchy has changed, down through the children.
        /// </summary>
        internal void Refresh()
        {
            var live = activeInHierarchy;
            foreach (var component in Components.ToList())
            {
                if (component.Live == live) continue;
                component.Live = live;
                if (live && !component.Awoken)
                {
                    component.Awoken = true;
                    component.Send("Awake");
                }

                component.Send(live ? "OnEnable" : "OnDisable");
            }

            foreach (var child in transform.Children.ToList())
                child.gameObject.Refresh();
        }

        /// <summary>
        /// Copies the object with its children and components; fields that point into the original's
        /// hierarchy point at the copy's counterparts. The copy keeps activeSelf and has no parent.
        /// </summary>
        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(this, map);
            foreach (var component in map.Values.OfType<MonoBehaviour>())
                for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                         BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var counterpart))
                            field.SetValue(component, counterpart);
            copy.Refresh();
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) {activeSelf = original.activeSelf};
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.Components.Skip(1))
            {
                var counterpart = component.CloneFor(copy);
                copy.Components.Add(counterpart);
                map[component] = counterpart;
            }

            foreach (var child in original.transform.Children)
                Copy(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        internal override void Kill()
        {
            Destroyed = true;
            Refresh();
            transform.parent?.Children.Remove(transform);
            Forget(this);
        }

        private static void Forget(GameObject gameObject)
        {
            gameObject.Destroyed = true;
            All.Remove(gameObject);
            foreach (var component in gameObject.Components)
                component.Destroyed = true;
            foreach (var child in gameObject.transform.Children)
                Forget(child.gameObject);
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public int childCount => Children.Count;

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }

        public int GetSiblingIndex()
        {
            return parent == null ? 0 : parent.Children.IndexOf(this);
        }

        public Transform Find(string name)
        {
            return Children.FirstOrDefault(child => child.name == name);
        }

        /// <summary>
        /// Keeps the world position and rotation, as Unity does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            parent?.Children.Remove(this);
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
            gameObject.Refresh();
        }

        internal void Attach(Transform newParent)
        {
            parent = newParent;
            newParent?.Children.Add(this);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.magnitude > 0) rotation = Quaternion.LookRotation(direction);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
    }

    /// <summary>
    /// The frame loop that Unity runs, called by the start and the tests.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Each frame advances Time by one step, sends FixedUpdate, OnTriggerEnter, Update and OnGUI to
        /// every active behaviour (Start first, once) and carries out the Destroy calls that are due.
        /// </summary>
        public static void Frame(int count = 1)
        {
            for (var i = 0; i < count; i++)
            {
                Time.time += Time.deltaTime;
                Send("FixedUpdate");
                Physics.Triggers();
                Send("Update");
                Send("OnGUI");
                Object.DestroyDue();
            }
        }

        private static void Send(string message)
        {
            foreach (var component in GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).ToList())
            {
                if (component.Live && !component.Started)
                {
                    component.Started = true;
                    component.Send("Start");
                }

                if (component.Live) component.Send(message);
            }
        }

        /// <summary>
        /// Unloads the scene for the next test: every object goes at once.
        /// </summary>
        public static void Clear()
        {
            foreach (var gameObject in GameObject.All.Where(g => g.transform.parent == null).ToList())
                gameObject.Kill();
            Object.Doomed.Clear();
        }
    }
}
