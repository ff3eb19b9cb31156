// Stand-in for UnityEngine.MonoBehaviour, ScriptableObject, coroutines and yield instructions (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Simulation.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Simulation.FindMethod(GetType(), methodName, true);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var r = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null });
            return Simulation.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Simulation.StopCoroutines(c => c.m_Owner == this && c.m_Root == routine);
        public void StopCoroutine(Coroutine routine) => Simulation.StopCoroutines(c => c == routine && c.m_Owner == this);
        public void StopCoroutine(string methodName) => Simulation.StopCoroutines(c => c.m_Owner == this && c.m_Method == methodName);
        public void StopAllCoroutines() => Simulation.StopCoroutines(c => c.m_Owner == this);

        public void Invoke(string methodName, float time) => Simulation.AddInvoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Simulation.Call(o, Simulation.FindMethod(type, "Awake", false), null);
            Simulation.Call(o, Simulation.FindMethod(type, "OnEnable", false), null);
            return o;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_Frame;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone => m_Done;
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports fractional
        /// progress while the operation runs.
        /// </summary>
        public virtual float progress => m_Done ? 1f : 0f;
        // Marks the operation finished; call on the main thread (e.g. through Simulation.Post).
        internal void Complete() { m_Done = true; }
    }
}
