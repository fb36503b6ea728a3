// Stands in for the Unity engine: the player loop and the host API (scenes, prefabs, frames, input state) that example/ and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string PersistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static float FrameStep { get; set; } = 1f / 30f;
        public static List<string> Log { get; } = new List<string>();
        public static bool Echo { get; set; }
        public static List<Touch> Touches { get; } = new List<Touch>();
        public static Vector3 MousePosition { get; set; }
        public static bool[] MouseButtons { get; set; } = new bool[3];
        public static HashSet<KeyCode> Keys { get; } = new HashSet<KeyCode>();
        public static HashSet<KeyCode> KeysDown { get; } = new HashSet<KeyCode>();
        public static Dictionary<string, float> Axes { get; } = new Dictionary<string, float>();
        public static Vector3 Acceleration { get; set; }
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static string OperatingSystem { get; set; } = "Linux";
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static int ScreenWidth { get; set; } = 1280;
        public static int ScreenHeight { get; set; } = 720;
        public static bool QuitRequested { get; private set; }
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> heldObjects = new List<GameObject>();
        internal static int assetDepth, holdDepth, frameCount;
        internal static float time, realTime, deltaTime;
        internal static bool[] mouseBefore = new bool[3];
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        private static readonly List<KeyValuePair<AsyncOperation, string>> sceneOps = new List<KeyValuePair<AsyncOperation, string>>();
        internal static string activeScene = "";
        private static string pendingScene;
        private static bool inLogCallback;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
            public int frame = frameCount;
        }

        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.Concat(prefabCache.Values))
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            foreach (IList list in new IList[] { sceneObjects, heldObjects, invokes, coroutines, destroyQueue, nextFrame, sceneOps, Log, Touches, OpenedUrls })
                list.Clear();
            foreach (IDictionary map in new IDictionary[] { scenes, prefabs, prefabCache, placeholders, Axes })
                map.Clear();
            Keys.Clear();
            KeysDown.Clear();
            PlayerPrefs.folder = null;
            assetDepth = holdDepth = frameCount = 0;
            time = realTime = deltaTime = 0f;
            activeScene = "";
            pendingScene = null;
            MousePosition = Acceleration = Vector3.zero;
            MouseButtons = new bool[3];
            mouseBefore = new bool[3];
            Platform = RuntimePlatform.LinuxPlayer;
            SystemLanguage = SystemLanguage.English;
            OperatingSystem = "Linux";
            FrameStep = 1f / 30f;
            QuitRequested = false;
            Time.timeScale = 1f;
            Application.logCallback = null;
            Application.targetFrameRate = -1;
            SceneManager.ClearHandlers();
            Random.InitState(0);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
            prefabCache.Remove(path);
        }

        // Destroys every root object not kept across loads, runs the scene's builder, then wakes the new objects.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                    DestroyNow(go);
            }
            activeScene = name;
            Action build;
            if (scenes.TryGetValue(name, out build))
            {
                using (Hold())
                {
                    build();
                }
            }
            SceneManager.RaiseLoaded(new Scene(name));
        }

        public static void NextFrame(Action a) => nextFrame.Add(a);

        public static void SendMessageToAll(string method, params object[] args)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                        Send(mb, method, args);
                }
            }
        }

        public static void Quit()
        {
            SendMessageToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 60)
        {
            for (float t = 0; t < maxSeconds; t += FrameStep)
            {
                if (done())
                    return true;
                Step();
            }
            return done();
        }

        // One frame, in Unity's order: Start, FixedUpdate, Update, Invokes, coroutines, LateUpdate,
        // end-of-frame coroutines, then destroys and a requested scene load.
        public static void Step()
        {
            // FixedUpdate runs exactly once per Step, even when Time.timeScale is 0. Unity runs it
            // on its own fixed timestep, zero or several times a frame, and not at all while time
            // is stopped.
            frameCount++;
            realTime += FrameStep;
            deltaTime = FrameStep * Time.timeScale;
            time += deltaTime;
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in actions)
                Guard(a);
            MonoBehaviour[] all = sceneObjects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    if (Call(mb, "Start", null) is IEnumerator routine)
                        StartCoroutine(mb, routine, null);
                }
            }
            SendToLive(all, "FixedUpdate");
            SendToLive(all, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Animation a in sceneObjects.ToArray().SelectMany(g => g.components.OfType<Animation>()).ToArray())
            {
                if (a.enabled && a.gameObject.activeInHierarchy)
                    a.Tick(deltaTime);
            }
            AdvanceSceneOps();
            SendToLive(all, "LateUpdate");
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value <= time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                foreach (KeyValuePair<AsyncOperation, string> op in sceneOps.ToArray())
                {
                    if (op.Key.progressValue >= 0.9f && op.Value == name)
                    {
                        op.Key.progressValue = 1f;
                        op.Key.done = true;
                        sceneOps.Remove(op);
                    }
                }
            }
            KeysDown.Clear();
            mouseBefore = (bool[])MouseButtons.Clone();
        }

        // As in Unity, which behaviours get the message is fixed when the pass starts: one enabled
        // during the pass gets its first call in the next frame.
        private static void SendToLive(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all.Where(m => m.live && m.started).ToArray())
            {
                if (mb.live)
                    Send(mb, message, null);
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- scenes, prefabs and assets ----

        internal static void RequestScene(string name) => pendingScene = name;

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            sceneOps.Add(new KeyValuePair<AsyncOperation, string>(op, name));
            return op;
        }

        // Progress climbs to 0.9 over a few frames and waits there until activation is allowed.
        private static void AdvanceSceneOps()
        {
            foreach (KeyValuePair<AsyncOperation, string> op in sceneOps.ToArray())
            {
                if (op.Key.progressValue < 0.9f)
                    op.Key.progressValue = Math.Min(0.9f, op.Key.progressValue + 0.3f);
                else if (op.Key.allowSceneActivation)
                    pendingScene = op.Value;
            }
        }

        internal static GameObject LoadPrefab(string path)
        {
            GameObject go;
            if (prefabCache.TryGetValue(path, out go))
                return go;
            Func<GameObject> build;
            if (!prefabs.TryGetValue(path, out build))
                return null;
            assetDepth++;
            try
            {
                go = build();
            }
            finally
            {
                assetDepth--;
            }
            prefabCache[path] = go;
            return go;
        }

        internal static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (!placeholders.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path.Substring(path.LastIndexOf('/') + 1);
                placeholders[key] = o;
            }
            return o;
        }

        // ---- object lifecycle ----

        private sealed class HoldScope : IDisposable
        {
            public void Dispose()
            {
                if (--holdDepth == 0)
                {
                    GameObject[] list = heldObjects.ToArray();
                    heldObjects.Clear();
                    foreach (GameObject go in list)
                        go.held = false;
                    foreach (GameObject go in list)
                    {
                        if (!go.destroyed && go.activeInHierarchy)
                        {
                            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                                mb.Activate();
                        }
                    }
                }
            }
        }

        // While held, new objects get no Awake/OnEnable; they get them, in creation order, when the hold ends.
        internal static IDisposable Hold()
        {
            holdDepth++;
            return new HoldScope();
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                    mb.Activate();
                else
                    mb.Deactivate(true);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    ActiveChanged(child.gameObject, active);
            }
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + t));

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                Die(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Die(c);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            go.destroyed = true;
            sceneObjects.Remove(go);
        }

        private static void Die(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.Deactivate(true);
                if (mb.awoken)
                    Send(mb, "OnDestroy", null);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // ---- messages by name ----

        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // The most derived method of that name, private ones included, taking the arguments given
        // (a one-argument message also reaches a method without parameters).
        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                MethodInfo none = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.ContainsGenericParameters)
                        {
                            int p = m.GetParameters().Length;
                            if (p == argc)
                            {
                                found = m;
                                break;
                            }
                            if (p == 0 && none == null)
                                none = m;
                        }
                    }
                }
                found = found ?? none;
                methods[key] = found;
            }
            return found;
        }

        internal static bool Send(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null)
                return false;
            Invoke(m, target, args);
            return true;
        }

        internal static object Call(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            return m == null ? null : Invoke(m, target, args);
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Emit(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Log.Add(text);
            if (Echo)
                Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.LogCallback callback = Application.logCallback;
            if (callback != null && !inLogCallback)
            {
                inLogCallback = true;
                try
                {
                    callback(text, stackTrace, type);
                }
                catch (Exception e)
                {
                    Log.Add(e.GetType().Name + ": " + e.Message);
                }
                finally
                {
                    inLogCallback = false;
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (Coroutine waiting in coroutines.Where(w => w.waitFor == c && w.resumeFrame <= frameCount).ToArray())
                    Advance(waiting);
                return;
            }
            object y = c.routine.Current;
            c.waitFor = y;
            c.resumeFrame = frameCount + 1;
            if (y is WaitForSeconds w)
                c.resumeAt = time + w.seconds;
            else if (y is IEnumerator inner && !(y is CustomYieldInstruction))
                c.waitFor = StartCoroutine(c.owner, inner, null);
        }

        private static bool Ready(Coroutine c)
        {
            if (frameCount < c.resumeFrame)
                return false;
            switch (c.waitFor)
            {
                case WaitForSeconds _:
                    return time >= c.resumeAt - 1e-5f;
                case Coroutine inner:
                    return inner.done;
                case AsyncOperation op:
                    return op.done;
                case CustomYieldInstruction y:
                    return !y.keepWaiting;
                default:
                    return true;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.waitFor is WaitForEndOfFrame) == endOfFrame && (endOfFrame || Ready(c)))
                    Advance(c);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due <= time + 1e-5f && i.frame < frameCount && invokes.Contains(i))
                {
                    if (i.repeat > 0)
                        i.due += i.repeat;
                    else
                        invokes.Remove(i);
                    Send(i.owner, i.method, null);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene
    {
        private readonly string sceneName;
        internal Scene(string name) => sceneName = name;
        public string name => sceneName;
        public bool IsValid() => sceneName != null;
        /// <summary>
        /// Scenes compare by name here. Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene lhs, Scene rhs) => lhs.sceneName == rhs.sceneName;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.sceneName != rhs.sceneName;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => sceneName == null ? 0 : sceneName.GetHashCode();
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);
        public static Scene GetSceneByName(string name) => name == EngineHost.activeScene ? new Scene(name) : default(Scene);

        // Applied at the end of the current frame, as Unity does.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.LoadSceneAsync(sceneName);
        /// <summary>
        /// sceneLoaded always reports Single, because loads here always replace the scene. Unity
        /// can also load scenes additively.
        /// </summary>
        internal static void RaiseLoaded(Scene scene) => EngineHost.Guard(() => sceneLoaded?.Invoke(scene, LoadSceneMode.Single));
        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
