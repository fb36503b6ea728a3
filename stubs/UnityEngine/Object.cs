// Stands in for the Unity engine: UnityEngine.Object (identity, destroyed-equals-null, Destroy, Find, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;
        private string objectName = "";
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get { return (this as Component)?.gameObject?.name ?? objectName; }
            set
            {
                GameObject go = (this as Component)?.gameObject;
                if (go != null)
                    go.name = value;
                else
                    objectName = value;
            }
        }

        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        private static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Two distinct destroyed objects compare equal with == in this stub but not with Equals,
        /// unlike Unity, whose Equals treats them as equal the way == does.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null)
                return IsNull(this);
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode() => id;
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub marks any GameObject, whether child or root, unlike Unity, which keeps
            // only root GameObjects and warns for others.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, null, null);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        // Copies a GameObject tree (or the tree of a Component's GameObject) and points references
        // inside the tree at the copies; Awake/OnEnable follow once the copy is in place.
        private static Object Clone(Object original, Transform parent, Action<Transform> place)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // In this stub, an object that is neither a GameObject nor a Component comes back
                // as a fresh instance with only its name copied and no (Clone) suffix, unlike
                // Unity, which copies its serialized fields and appends the suffix.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name;
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            using (EngineHost.Hold())
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
                if (parent != null)
                    root.transform.SetParent(parent, false);
                else
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                place?.Invoke(root.transform);
            }
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            Transform t = copy.transform;
            if (source.transform is RectTransform)
                t = copy.AddComponent<RectTransform>();
            map[source.transform] = t;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(cc);
                    map[c] = cc;
                    if (c is Behaviour b)
                        ((Behaviour)cc).enabledValue = b.enabledValue;
                }
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return copy;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (!fieldCache.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsBookkeeping(t); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        private static bool IsBookkeeping(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            // This stub copies every instance field, whether private or not, unlike Unity, which
            // copies only the fields its serializer handles and leaves the rest at their initial
            // values.
            foreach (FieldInfo f in FieldsOf(type))
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // References into the copied tree go to the copies; arrays, lists and the project's own
        // serializable classes are copied, as Unity's serializer would.
        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            object mapped;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            if (value is Object)
                return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // This stub copies dictionaries too, unlike Unity, whose serializer does not handle
            // them.
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dictionary)
                    copy[Remap(e.Key, map)] = Remap(e.Value, map);
                return copy;
            }
            // This stub copies nested classes only when they come from the assembly that defines
            // Object, unlike Unity, which copies serializable classes from any script assembly.
            if (type.IsClass && type.Assembly == typeof(Object).Assembly && type.IsSerializable)
            {
                object copy = memberwiseClone.Invoke(value, null);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
