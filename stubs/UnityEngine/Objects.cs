// A stand-in for the Unity engine: objects, components and behaviours, with the messages the host
// sends them found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only null reads as false here, while Unity also reads a destroyed object as false.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// With no parents this is just activeSelf, while in Unity an inactive parent also makes it
        /// false.
        /// </summary>
        public bool activeInHierarchy => activeSelf;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        /// <summary>
        /// Awake runs on the first activation, before SetActive returns.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activation runs Awake only here, while Unity also calls OnEnable on each enabled
            // behaviour.
            if (value) foreach (var b in components.OfType<MonoBehaviour>().ToList()) Host.Awake(b);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (!components.Exists(c => required.type.IsInstanceOfType(c))) AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour b)
            {
                Host.behaviours.Add(b);
                if (activeSelf) Host.Awake(b);
            }
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.activeSelf && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(routine);

        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.Invoke(this, methodName, time, repeatRate);
    }

    /// <summary>
    /// No parenting: the local position and rotation are the world ones.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);

        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);

        public void Translate(Vector3 translation, Space relativeTo) => position += rotation * translation;
    }

    public enum Space { Self }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RequireComponentAttribute : Attribute
    {
        internal readonly Type type;

        public RequireComponentAttribute(Type type) { this.type = type; }
    }
}
