// Part of the stand-in for the Unity engine: MonoBehaviour, coroutines and the messages sent to scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal override void Activate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Messages.Call(this, "Awake", null);
                if (m_destroyed || !m_gameObject.activeInHierarchy) return;
            }
            if (m_enabled && !m_enableSent)
            {
                m_enableSent = true;
                Messages.Call(this, "OnEnable", null);
            }
        }

        internal override void Deactivate()
        {
            if (m_enableSent)
            {
                m_enableSent = false;
                Messages.Call(this, "OnDisable", null);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal Wait m_wait;
        internal int m_resumeFrame;
        internal double m_resumeTime;

        internal Coroutine() { }
    }

    // Finds script methods by name, any visibility, and calls them the way Unity sends messages.
    static class Messages
    {
        static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            MethodInfo found;
            lock (s_cache)
            {
                if (s_cache.TryGetValue(key, out found)) return found;
            }
            // The most derived declaration wins: one taking the given arguments, else one taking none.
            MethodInfo exact = null, none = null, other = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { if (exact == null) exact = m; }
                    else if (n == 0) { if (none == null) none = m; }
                    else if (other == null) other = m;
                }
            }
            MethodInfo best = exact ?? none ?? other;
            lock (s_cache)
            {
                s_cache[key] = best;
            }
            return best;
        }

        // Calls the named method if the script has it; returns whether it did. Exceptions thrown by
        // the script are logged, as Unity does, and do not reach the caller.
        internal static bool Call(MonoBehaviour b, string name, object[] args)
        {
            int argCount = args == null ? 0 : args.Length;
            MethodInfo m = Find(b.GetType(), name, argCount);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] callArgs = null;
            if (ps.Length > 1)
            {
                Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": it takes " + ps.Length + " parameters.");
                return true;
            }
            if (ps.Length == 1)
            {
                object value = argCount > 0 ? args[0] : null;
                Type pt = ps[0].ParameterType;
                if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
                callArgs = new object[] { value };
            }
            try
            {
                object result = m.Invoke(b, callArgs);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) EngineHost.StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": " + e.Message);
            }
            return true;
        }
    }
}
