// Stand-in for NGUI's EventDelegate: a callback, or a target and a method bound by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public object value;

        public Parameter(object value)
        {
            this.value = value;
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    [NonSerialized] Callback mCallback;

    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        MethodInfo method = FindMethod();
        ParameterInfo[] infos = method != null ? method.GetParameters() : new ParameterInfo[0];
        mParameters = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            mParameters[i] = new Parameter(null);
        }
    }

    internal EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public Parameter[] parameters
    {
        get { return mParameters; }
    }

    public bool isValid
    {
        get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    MethodInfo FindMethod()
    {
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return null;
        }
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(mMethodName, Flags | BindingFlags.DeclaredOnly);
            if (m != null)
            {
                return m;
            }
        }
        return null;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        MethodInfo method = FindMethod();
        if (method == null)
        {
            return false;
        }
        ParameterInfo[] infos = method.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i].value : null;
            Type pt = infos[i].ParameterType;
            if (v != null && pt.IsEnum && !pt.IsInstanceOfType(v))
            {
                v = Enum.ToObject(pt, v);
            }
            else if (v == null && pt.IsValueType)
            {
                v = Activator.CreateInstance(pt);
            }
            args[i] = v;
        }
        method.Invoke(mTarget, args);
        return true;
    }

    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        Set(list, new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        list.Add(del);
    }
}
