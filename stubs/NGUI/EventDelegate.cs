// Stand-in for NGUI's EventDelegate: a target and method name (private methods too, found by reflection), its parameters, Execute.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public Object obj;
        public System.Type expectedType = typeof(void);
    }

    internal MonoBehaviour target;
    internal string methodName;
    Callback mCallback;
    MethodInfo mMethod;
    Parameter[] mParameters;
    bool mCached;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        target = call != null ? call.Target as MonoBehaviour : null;
        methodName = call != null ? call.Method.Name : null;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mCallback = null;
        mMethod = null;
        mParameters = null;
        mCached = false;
        this.target = target;
        this.methodName = methodName;
    }

    public Parameter[] parameters
    {
        get
        {
            if (!mCached) Cache();
            return mParameters;
        }
    }

    void Cache()
    {
        mCached = true;
        mParameters = new Parameter[0];
        if (mCallback != null || target == null || string.IsNullOrEmpty(methodName)) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
                if (m.Name == methodName) { mMethod = m; break; }
        }
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
            return;
        }
        ParameterInfo[] info = mMethod.GetParameters();
        mParameters = new Parameter[info.Length];
        for (int i = 0; i < info.Length; ++i)
            mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
    }

    internal bool Execute()
    {
        if (!mCached) Cache();
        // Exceptions thrown by the game's method are reported by the engine, as Unity logs them.
        if (mCallback != null)
        {
            try { mCallback(); }
            catch (System.Exception e) { EngineHost.Report(e); }
            return true;
        }
        if (mMethod == null || target == null) return false;
        object[] args = new object[mParameters.Length];
        for (int i = 0; i < args.Length; ++i)
            args[i] = mParameters[i] != null ? mParameters[i].obj : null;
        try
        {
            EngineHost.Call(target, mMethod, args);
        }
        catch (System.ArgumentException e)
        {
            Debug.LogError("Failed to call " + target.GetType() + "." + methodName + ": " + e.Message);
            return false;
        }
        return true;
    }

    internal bool SameAs(EventDelegate other)
    {
        if (other == null) return false;
        if (mCallback != null || other.mCallback != null) return System.Object.Equals(mCallback, other.mCallback);
        return ReferenceEquals(target, other.target) && methodName == other.methodName;
    }

    // Runs every delegate of the list; the list may change while it runs (as in NGUI).
    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    /// <summary>
    /// Unlike NGUI, this stub has no one-shot flag, so every delegate added here stays in the list
    /// after Execute runs it; NGUI removes one-shot delegates once they have run.
    /// </summary>
    internal static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.SameAs(del)) return;
        list.Add(del);
    }
}
