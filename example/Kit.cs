// Host-side helpers that lay out scene and prefab objects as the Unity editor would have saved them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Kit
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// A new object under the parent (a root object when the parent is null).
    /// </summary>
    public static GameObject Go(string name, Component parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// A new object holding T, its serialized fields filled as a saved scene holds them.
    /// </summary>
    public static T Add<T>(string name, Component parent = null) where T : Component
    {
        T c = Go(name, parent).AddComponent<T>();
        Wire(c);
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        FieldInfo f = Field(target.GetType(), field);
        f.SetValue(target, value);
    }

    public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

    static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Fields);
            if (f != null)
                return f;
        }
        throw new MissingFieldException(name);
    }

    /// <summary>
    /// Unity's serializer never leaves a saved field null: strings are empty, arrays and lists empty,
    /// serializable classes new. Scene references the game's scripts read are laid out as child
    /// objects named after the field. Fields already set are kept.
    /// </summary>
    public static void Wire(Component c, int depth = 2)
    {
        for (Type t = c.GetType(); t != null && !IsLibrary(t); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                bool saved = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                if (!saved || f.IsInitOnly || f.GetValue(c) != null || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    continue;
                Type ft = f.FieldType;
                if (ft == typeof(string))
                    f.SetValue(c, "");
                else if (ft.IsArray)
                    f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft == typeof(GameObject))
                    f.SetValue(c, Go(f.Name, c));
                else if (ft == typeof(Transform))
                    f.SetValue(c, Go(f.Name, c).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && depth > 0)
                {
                    Component child = Go(f.Name, c).AddComponent(ft);
                    f.SetValue(c, child);
                    Wire(child, depth - 1);
                }
                else if (!typeof(UnityEngine.Object).IsAssignableFrom(ft) && (ft.IsSerializable || IsList(ft))
                    && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
        }
    }

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    static bool IsLibrary(Type t)
    {
        string ns = t.Namespace ?? "";
        return t == typeof(MonoBehaviour) || ns.StartsWith("UnityEngine") || ns.StartsWith("Photon") || ns.StartsWith("SA.")
            || ((t.Name.StartsWith("UI") || t.Name.StartsWith("Tween")) && !t.Name.StartsWith("UI_") && t.Name != "UISelectedButton")
            || t.Name == "PhotonView" || t.Name.StartsWith("Singleton");
    }

    public static UILabel Label(string name, Component parent, string text = "")
    {
        UILabel label = Go(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Presses an NGUI button (or anything that listens to OnClick) as a tap does.
    /// </summary>
    public static void Click(Component c) => c.gameObject.SendMessage("OnClick");

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Text of every active label under the object, in hierarchy order.
    /// </summary>
    public static IEnumerable<string> Texts(Component root) =>
        root.GetComponentsInChildren<UILabel>().Select(l => l.name + ": " + l.text);
}
