// Stand-in for the Unity engine, which can't be had here: not Unity, but a plain replacement with
// only the members that the game's scripts, example/ and tests/ call, written from those callers.
// This file holds the objects and components and runs their life cycle: Awake when a component
// becomes live, Start before its first active frame, coroutines, Invoke and OnDestroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        /// <summary>
        /// The clone joins the scene and is live at once, even when the original is a prefab.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, Quaternion.identity);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone();
            clone.transform.position = position;
            Host.Wake(clone);
            return clone;
        }

        public static void Destroy(GameObject obj)
        {
            obj.Destroy();
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        // Only scene objects and clones run their scripts; objects made outside a scene load are
        // assets, such as prefabs.
        internal bool scene;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();

            if (Host.loading)
            {
                Host.Enter(this);
            }
        }

        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;

            if (value)
            {
                Host.Wake(this);
            }
        }

        /// <summary>
        /// A base type finds a derived component.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }

            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();

            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)component);
                }
            }

            foreach (Transform child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }

            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the method of that name on each component; an inactive object gets no message.
        /// </summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy)
            {
                return;
            }

            foreach (Component component in components.ToArray())
            {
                Host.Call(component, methodName);
            }
        }

        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name);
            Host.Enter(clone);
            clone.active = active;
            clone.transform.position = transform.position;

            foreach (Component component in components)
            {
                if (component is Transform)
                {
                    continue;
                }

                Component copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;

                // Copies the fields of the component's own types, not the engine's bookkeeping.
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, field.GetValue(component));
                    }
                }

                clone.components.Add(copy);
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone().transform.SetParent(clone.transform);
            }

            return clone;
        }

        // OnDestroy runs once; destroying an object again does nothing.
        internal void Destroy()
        {
            if (destroyed)
            {
                return;
            }

            destroyed = true;

            foreach (Component component in components)
            {
                component.destroyed = true;
            }

            foreach (Component component in components)
            {
                if (component.awoken)
                {
                    Host.Call(component, "OnDestroy");
                }
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.Destroy();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform parent)
        {
            this.parent = parent;
            parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine() { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Step(coroutine);
            return coroutine;
        }

        // Finds the method by name, private ones too.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)Host.Call(this, methodName, value));
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Invocation() { owner = this, methodName = methodName, time = Host.time + time });
        }
    }

    /// <summary>
    /// A running coroutine; yielding one waits until it ends.
    /// </summary>
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float resume;
        internal Coroutine waitFor;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    internal class Invocation
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal float time;
    }
}
