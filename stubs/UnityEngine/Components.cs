// Stands in for the Unity engine: built-in components (camera, colliders, audio, animation, renderers, uGUI) that keep the state they are given.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The main camera: the first active one tagged MainCamera, else the first active one.
        public static Camera main
        {
            get
            {
                Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // This fallback differs from Unity, whose Camera.main is null when no enabled
                // camera has the MainCamera tag.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // Screen and world coincide: a screen point is a world point, and rays run along +z.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        /// <summary>
        /// Unity projects through the camera's position, rotation and projection instead, so its
        /// screen points differ from world points.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -100000f), Vector3.forward);
    }

    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }

    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public sealed class AudioClip : Object { }
    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that isn't looping. In Unity it turns
        /// false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// This plays nothing. Unity plays the clip once, alongside the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent() { }
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class TrackedReference { }

    public sealed class AnimationState : TrackedReference
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public float length => clip == null ? 0f : clip.length;
        public AnimationClip clip { get; internal set; }
    }

    // Legacy animation: clips added by name play on the engine clock and fire their events by SendMessage.
    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool isPlaying => states.Any(s => s.enabled);
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
            if (this.clip == null)
                this.clip = clip;
        }

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public void Stop()
        {
            states.ForEach(s =>
            {
                s.enabled = false;
                s.time = 0;
            });
        }

        public bool Play()
        {
            AnimationState state = states.FirstOrDefault(s => s.clip == clip);
            return state != null && Play(state.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            Stop();
            state.enabled = true;
            return true;
        }

        /// <summary>
        /// This switches at once. Unity fades between the clips, over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        internal void Tick(float dt)
        {
            foreach (AnimationState s in states.Where(s => s.enabled).ToArray())
            {
                float before = s.time;
                s.time += dt * s.speed;
                foreach (AnimationEvent e in s.clip.events)
                {
                    if (e.time > before && e.time <= s.time || before == 0 && e.time == 0)
                        gameObject.SendMessage(e.functionName);
                }
                if (s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = "";
        /// <summary>
        /// This only stores the value. No state machine runs, so parameters never change the state
        /// IsName reports, unlike Unity's transitions.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;
        internal AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => state == name;
    }

    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;
        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale));
    }

    public class CharacterController : Collider
    {
        // Moving into an enabled trigger's bounds sends OnTriggerEnter to both objects.
        public CollisionFlags Move(Vector3 motion)
        {
            // The object jumps by the full motion, with nothing blocking it, and None is always
            // returned. Unity's CharacterController slides along colliders and returns the sides
            // it touched.
            Bounds before = bounds;
            transform.position += motion;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.isTrigger && c.bounds.Intersects(bounds) && !c.bounds.Intersects(before))
                {
                    c.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
                    gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
                }
            }
            return CollisionFlags.None;
        }
    }

    [System.Flags]
    public enum CollisionFlags { None = 0 }
}

namespace UnityEngine.EventSystems
{
    public class AbstractEventData { }
    public class BaseEventData : AbstractEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get
            {
                if (!(transform is RectTransform))
                    gameObject.AddComponent<RectTransform>();
                return (RectTransform)transform;
            }
        }

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// The alpha is set at once and the duration is ignored. Unity fades the alpha over that
        /// time.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    // Only the namespace is needed (HeroModel.cs imports it and uses nothing).
    public class LocalUser { }
}
