// Stand-in for the Unity engine (skeleton; behaviour comes next).
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Events {
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
}
namespace UnityEngine {
    public class Object {
        public string name { get; set; }
        public override string ToString() => null;
        public static implicit operator bool(Object o) => true;
        public static bool operator ==(Object a, Object b) => true;
        public static bool operator !=(Object a, Object b) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public static void Destroy(Object obj) {}
        public static void Destroy(Object obj, float t) {}
        public static void DontDestroyOnLoad(Object target) {}
        public static Object Instantiate(Object original) => null;
        public static T Instantiate<T>(T original) where T : Object => null;
        public static T Instantiate<T>(T original, Transform parent) where T : Object => null;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => null;
        public static Object FindObjectOfType(Type type) => null;
        public static T FindObjectOfType<T>() where T : Object => null;
        public static Object[] FindObjectsOfType(Type type) => null;
        public static T[] FindObjectsOfType<T>() where T : Object => null;
    }
    public enum SendMessageOptions { DontRequireReceiver = 1 }
    public enum Space { World = 0}
    public class Component : Object {
        public Transform transform => null;
        public GameObject gameObject => null;
        public string tag { get; set; }
        public Component GetComponent(string type) => null;
        public T GetComponent<T>() => default(T);
        public T GetComponentInChildren<T>() => default(T);
        public T GetComponentInParent<T>() => default(T);
        public T[] GetComponentsInChildren<T>() => null;
        public T[] GetComponentsInChildren<T>(bool includeInactive) => null;
        public void BroadcastMessage(string methodName, object parameter) {}
    }
    public class Behaviour : Component {
        public bool enabled { get; set; }
    }
    public class Coroutine : YieldInstruction { }
    public class YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => false;
        public void Reset() {}
    }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) {} }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSecondsRealtime : CustomYieldInstruction { public WaitForSecondsRealtime(float time) {} public override bool keepWaiting => false; }
    public class AsyncOperation : YieldInstruction {
        public float progress => 0;
        public bool allowSceneActivation { get; set; }
    }
    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => null;
        public Coroutine StartCoroutine(string methodName) => null;
        public void StopCoroutine(IEnumerator routine) {}
        public void StopCoroutine(string methodName) {}
        public void Invoke(string methodName, float time) {}
        public void CancelInvoke(string methodName) {}
        public static void print(object message) {}
    }
    public sealed class GameObject : Object {
        public GameObject() {}
        public Transform transform => null;
        public GameObject gameObject => null;
        public bool activeSelf => false;
        public bool activeInHierarchy => false;
        public void SetActive(bool value) {}
        public T AddComponent<T>() where T : Component => null;
        public T GetComponent<T>() => default(T);
        public T GetComponentInChildren<T>() => default(T);
        public T[] GetComponents<T>() => null;
        public T[] GetComponentsInChildren<T>() => null;
        public bool CompareTag(string tag) => false;
        public void SendMessage(string methodName) {}
        public void SendMessage(string methodName, object value, SendMessageOptions options) {}
        public static GameObject Find(string name) => null;
    }
    public class Transform : Component, IEnumerable {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Quaternion rotation { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; }
        public Transform parent { get; set; }
        public int childCount => 0;
        public void SetParent(Transform p) {}
        public void Translate(float x, float y, float z, Space relativeTo) {}
        public void Rotate(Vector3 eulers) {}
        public void LookAt(Vector3 worldPosition) {}
        public void SetAsFirstSibling() {}
        public int GetSiblingIndex() => 0;
        public Transform GetChild(int index) => null;
        public IEnumerator GetEnumerator() => null;
    }
    public sealed class RectTransform : Transform {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; }
    }
    public sealed class RectTransformUtility {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) { localPoint = default(Vector2); return false; }
    }
    public struct Vector2 {
        public float x; public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default(Vector2);
        public static Vector2 operator -(Vector2 a, Vector2 b) => default(Vector2);
        public static bool operator ==(Vector2 lhs, Vector2 rhs) => false;
        public static bool operator !=(Vector2 lhs, Vector2 rhs) => false;
        public static implicit operator Vector2(Vector3 v) => default(Vector2);
        public static implicit operator Vector3(Vector2 v) => default(Vector3);
        public override bool Equals(object other) => false;
        public override int GetHashCode() => 0;
        public override string ToString() => null;
    }
    public struct Vector3 {
        public float x; public float y; public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0; }
        public static Vector3 zero => default(Vector3);
        public static Vector3 one => default(Vector3);
        public static Vector3 down => default(Vector3);
        public Vector3 normalized => default(Vector3);
        public float magnitude => 0;
        public static float Distance(Vector3 a, Vector3 b) => 0;
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) => default(Vector3);
        public static Vector3 operator +(Vector3 a, Vector3 b) => default(Vector3);
        public static Vector3 operator -(Vector3 a, Vector3 b) => default(Vector3);
        public static Vector3 operator *(Vector3 a, float d) => default(Vector3);
        public static bool operator ==(Vector3 lhs, Vector3 rhs) => false;
        public static bool operator !=(Vector3 lhs, Vector3 rhs) => false;
        public override bool Equals(object other) => false;
        public override int GetHashCode() => 0;
        public override string ToString() => null;
    }
    public struct Quaternion {
        public static Quaternion identity => default(Quaternion);
        public static Quaternion Euler(float x, float y, float z) => default(Quaternion);
        public static Quaternion Euler(Vector3 euler) => default(Quaternion);
        public static Quaternion LookRotation(Vector3 forward) => default(Quaternion);
        public override bool Equals(object other) => false;
        public override int GetHashCode() => 0;
    }
    public struct Matrix4x4 {
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => default(Matrix4x4);
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) {}
        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) => default(Matrix4x4);
    }
    public struct Color {
        public float r; public float g; public float b; public float a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => default(Color);
        public static Color blue => default(Color);
        public static Color white => default(Color);
        public static Color black => default(Color);
        public static Color yellow => default(Color);
        public static Color gray => default(Color);
        public static Color grey => default(Color);
        public override bool Equals(object other) => false;
        public override int GetHashCode() => 0;
    }
    public struct Rect {
        public Rect(float x, float y, float width, float height) : this() {}
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }
    public struct Bounds {
        public Vector3 center { get; set; }
        public Vector3 min { get; set; }
        public Vector3 max { get; set; }
    }
    public struct Ray {
    }
    public struct RaycastHit {
        public Vector3 point { get; set; }
        public Collider collider => null;
        public Transform transform => null;
    }
    public struct LayerMask {
        public static int NameToLayer(string layerName) => 0;
    }
    public class Physics {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
    }
    public class Collider : Component {
        public bool enabled { get; set; }
        public Bounds bounds => default(Bounds);
    }
    public class BoxCollider : Collider { }
    public class CharacterController : Collider {
        public CollisionFlags Move(Vector3 motion) => default(CollisionFlags);
    }
    [Flags] public enum CollisionFlags { None = 0 }
    public static class Mathf {
        public static int Abs(int value) => 0;
        public static float Max(float a, float b) => 0;
        public static float Floor(float f) => 0;
        public static int CeilToInt(float f) => 0;
        public static int FloorToInt(float f) => 0;
        public static int RoundToInt(float f) => 0;
    }
    public static class Random {
        public static float Range(float min, float max) => 0;
        public static int Range(int min, int max) => 0;
    }
    public enum LogType { Error = 0, Exception = 4 }
    public static class Debug {
        public static void Log(object message) {}
        public static void LogWarning(object message) {}
        public static void LogError(object message) {}
        public static void LogErrorFormat(string format, params object[] args) {}
    }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WP8Player = 21, BB10Player = 22}
    public enum SystemLanguage { Portuguese = 28, Spanish = 34}
    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static void RegisterLogCallback(LogCallback handler) {}
        public static RuntimePlatform platform => default(RuntimePlatform);
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath => null;
        public static SystemLanguage systemLanguage => default(SystemLanguage);
        public static void Quit() {}
        public static void OpenURL(string url) {}
    }
    public static class Time {
        public static float deltaTime => 0;
        public static float timeScale { get; set; }
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
    public class Input {
        public static Vector3 mousePosition => default(Vector3);
        public static Vector3 acceleration => default(Vector3);
        public static int touchCount => 0;
        public static bool multiTouchEnabled { get; set; }
        public static Touch GetTouch(int index) => default(Touch);
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static float GetAxis(string axisName) => 0;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }
    public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119, LeftControl = 306 }
    public static class PlayerPrefs {
        public static void SetInt(string key, int value) {}
        public static int GetInt(string key) => 0;
        public static void SetFloat(string key, float value) {}
        public static float GetFloat(string key, float defaultValue) => 0;
        public static void DeleteAll() {}
    }
    public static class SystemInfo {
        public static string operatingSystem => null;
    }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4}
    public sealed class Screen {
        public static int width => 0;
        public static int height => 0;
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }
    }
    public sealed class SleepTimeout { public const int NeverSleep = -1; }
    public class Camera : Behaviour {
        public static Camera main => null;
        public Vector3 WorldToScreenPoint(Vector3 position) => default(Vector3);
        public Vector3 ScreenToWorldPoint(Vector3 position) => default(Vector3);
        public Ray ScreenPointToRay(Vector3 position) => default(Ray);
    }
    public class Texture : Object {
        public int width { get; set; }
        public int height { get; set; }
    }
    public sealed class Texture2D : Texture {
    }
    public sealed class Sprite : Object {
    }
    public class Renderer : Component {
        public Bounds bounds => default(Bounds);
    }
    public sealed class AudioClip : Object {
    }
    public class AudioBehaviour : Behaviour { }
    public sealed class AudioSource : AudioBehaviour {
        public float volume { get; set; }
        public AudioClip clip { get; set; }
        public bool isPlaying => false;
        public bool loop { get; set; }
        public void Play() {}
        public void PlayOneShot(AudioClip clip, float volumeScale) {}
    }
    public sealed class AnimationClip : Motion {
        public void AddEvent(AnimationEvent evt) {}
    }
    public class Motion : Object { }
    public sealed class AnimationEvent {
        public AnimationEvent() {}
        public string functionName { get; set; }
        public float time { get; set; }
    }
    public sealed class AnimationState : TrackedReference {
        public float speed { get; set; }
        public float length => 0;
        public AnimationClip clip => null;
    }
    public class TrackedReference { }
    public sealed class Animation : Behaviour, IEnumerable {
        public AnimationState this[string name] => null;
        public void Stop() {}
        public bool Play() => false;
        public void CrossFade(string animation) {}
        public IEnumerator GetEnumerator() => null;
    }
    public class Animator : Behaviour {
        public void SetBool(string name, bool value) {}
        public void Play(string stateName) {}
    }
    public sealed class CanvasRenderer : Component { public void SetAlpha(float alpha) {} }
    public static class Resources {
        public static Object Load(string path) => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static T Load<T>(string path) where T : Object => null;
        public static AsyncOperation UnloadUnusedAssets() => null;
    }
    public class WWW : CustomYieldInstruction, IDisposable {
        public WWW(string url) {}
        public override bool keepWaiting => false;
        public string error => null;
        public void Dispose() {}
    }
    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) {}
    }
    public class GUI {
        public static Matrix4x4 matrix { get; set; }
        public static void DrawTexture(Rect position, Texture image) {}
    }
    // attributes
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public sealed class RangeAttribute : Attribute { public readonly float min; public readonly float max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) {} }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) {} }
    public sealed class ExecuteInEditMode : Attribute { }
}
namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name => null;
        public static bool operator ==(Scene lhs, Scene rhs) => false;
        public static bool operator !=(Scene lhs, Scene rhs) => false;
        public override bool Equals(object other) => false;
        public override int GetHashCode() => 0;
    }
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public class SceneManager {
        public static Scene GetActiveScene() => default(Scene);
        public static Scene GetSceneByName(string name) => default(Scene);
        public static void LoadScene(string sceneName) {}
        public static AsyncOperation LoadSceneAsync(string sceneName) => null;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
    }
}
namespace UnityEngine.EventSystems {
    public class AbstractEventData { }
    public class BaseEventData : AbstractEventData {
    }
    public class PointerEventData : BaseEventData {
        public Vector2 position { get; set; }
        public Camera pressEventCamera => null;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public class UIBehaviour : MonoBehaviour {
    }
}
namespace UnityEngine.UI {
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; }
        public RectTransform rectTransform => null;
        public CanvasRenderer canvasRenderer => null;
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {}
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get; set; }
    }
    public class Text : MaskableGraphic {
        public virtual string text { get; set; }
    }
}
namespace UnityEngine.SocialPlatforms.Impl {
    // Only the namespace is needed (HeroModel.cs imports it and uses nothing); a namespace
    // exists in a referenced assembly only if it holds a type, so keep one real Unity name here.
    public class LocalUser { }
}
