// Stands in for the Unity engine: UnityEngine.GameObject (components, activation, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal readonly bool isAsset;
        internal bool held;
        private Transform transformValue;
        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineHost.assetDepth > 0;
            held = EngineHost.holdDepth > 0;
            Attach(new Transform());
            if (!isAsset)
            {
                EngineHost.sceneObjects.Add(this);
                if (held)
                    EngineHost.heldObjects.Add(this);
            }
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform t)
            {
                if (transformValue != null)
                {
                    t.TakeOver(transformValue);
                    components[components.IndexOf(transformValue)] = t;
                }
                else
                    components.Add(t);
                transformValue = t;
                return;
            }
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
                EngineHost.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            (c as MonoBehaviour)?.Activate();
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                    return c;
            }
            return default(T);
        }

        public bool CompareTag(string tag) => this.tag == tag;
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
            {
                object[] args = value == null ? new object[0] : new[] { value };
                foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                    found |= EngineHost.Send(mb, methodName, args);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            if (!activeInHierarchy)
                return;
            // This stub never requires a receiver anywhere in a broadcast, unlike Unity, whose
            // default options for BroadcastMessage require one.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter);
        }

        /// <summary>
        /// This stub matches only a plain name, unlike Unity, which also accepts a slash-separated
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.sceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
}
