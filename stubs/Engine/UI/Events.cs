// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates, UnityEvent with runtime and persistent (prefab-wired) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // One listener wired in a prefab: method name on target, with an optional fixed argument.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;
        [NonSerialized] object m_Owner;

        // Runtime listeners are not copied by Instantiate: a cloned event (shared list from the original) starts empty.
        protected List<Delegate> Calls
        {
            get { if (m_Calls == null || !ReferenceEquals(m_Owner, this)) { m_Calls = new List<Delegate>(); m_Owner = this; } return m_Calls; }
        }

        public void AddPersistentListener(Object target, string methodName, object arg = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = arg as Object, argument = arg is Object ? null : arg });
        }

        public void RemoveAllListeners() { Calls.Clear(); }
        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }

        protected void InvokeAll(object[] args)
        {
            foreach (var pc in m_PersistentCalls.ToArray()) InvokePersistent(pc, args);
            foreach (var d in Calls.ToArray()) Call(d, args);
        }

        static void Call(Delegate d, object[] args)
        {
            try { d.DynamicInvoke(args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static void InvokePersistent(PersistentCall pc, object[] args)
        {
            Object target = pc.target;
            if (target == null || string.IsNullOrEmpty(pc.methodName)) return;
            object fixedArg = pc.objectArgument != null ? pc.objectArgument : pc.argument;
            object recv = target; MethodInfo m = Find(target.GetType(), pc.methodName, fixedArg, args.Length);
            // When a GameObject target lacks the method, this stub uses the first of its
            // components that has it. Unity binds a persistent call to the target object itself
            // and searches no components.
            if (m == null && target is GameObject go)
                foreach (var c in go.GetComponents<Component>())
                    if (c != null && (m = Find(c.GetType(), pc.methodName, fixedArg, args.Length)) != null) { recv = c; break; }
            if (m == null) { Debug.LogWarning("UnityEvent: method " + pc.methodName + " not found on " + target.name); return; }
            var ps = m.GetParameters();
            object[] callArgs;
            if (ps.Length == 0) callArgs = new object[0];
            else if (fixedArg != null && ps.Length == 1) callArgs = new[] { Convert(fixedArg, ps[0].ParameterType) };
            else if (ps.Length == args.Length) callArgs = args;
            else { var t = ps[0].ParameterType; callArgs = new[] { t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : null }; }
            try { m.Invoke(recv, callArgs); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static MethodInfo Find(Type t, string name, object fixedArg, int argCount)
        {
            MethodInfo zero = null, one = null, dyn = null;
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero ??= m;
                    if (n == 1) one ??= m;
                    if (n == argCount) dyn ??= m;
                }
            return fixedArg != null ? (one ?? zero) : (argCount > 0 ? (dyn ?? zero ?? one) : (zero ?? one));
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
