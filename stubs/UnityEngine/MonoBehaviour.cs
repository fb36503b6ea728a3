// Stands in for the Unity engine: Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke) and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        public Transform transform => owner?.transform;
        public GameObject gameObject => owner;
        public string tag { get => owner.tag; set => owner.tag = value; }

        public Component GetComponent(string type)
        {
            foreach (Component c in owner.components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type || t.FullName == type)
                        return c;
                }
            }
            return null;
        }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    (this as MonoBehaviour)?.EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        private bool Live => owner != null && !owner.isAsset && !owner.held && !destroyed;

        // Awake the first time the object is active in the hierarchy, then OnEnable when enabled.
        internal void Activate()
        {
            if (!Live || !owner.activeInHierarchy)
                return;
            if (!awoken)
            {
                awoken = true;
                EngineHost.Send(this, "Awake", null);
            }
            if (enabledValue && !live && !destroyed && owner.activeInHierarchy)
            {
                live = true;
                EngineHost.Send(this, "OnEnable", null);
            }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (live)
            {
                live = false;
                EngineHost.Send(this, "OnDisable", null);
            }
            if (stopCoroutines)
                EngineHost.StopCoroutines(this, c => true);
        }

        internal void EnabledChanged()
        {
            if (enabledValue)
                Activate();
            else
                Deactivate(false);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => EngineHost.StartCoroutine(this, EngineHost.Call(this, methodName, new object[0]) as IEnumerator, methodName);
        public Coroutine StartCoroutine(string methodName, object value) => EngineHost.StartCoroutine(this, EngineHost.Call(this, methodName, new[] { value }) as IEnumerator, methodName);
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => i.owner == this && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < until - 0.0001f;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        internal Action complete;
        public float progress => progressValue;
        public bool isDone => done;
        public bool allowSceneActivation { get; set; } = true;
    }
}
