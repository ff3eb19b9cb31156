// Stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController, AnimationClip, AnimationEvent, Animation, AnimationState, StateMachineBehaviour (Unity engine): clip states on simulated time, triggers/transitions, animation events sent to the object's scripts; nothing is posed.
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable CS0649 // fields set from prefab descriptions by reflection

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        [SerializeField] float m_Time;
        [SerializeField] string m_Function, m_StringParameter = "";
        [SerializeField] float m_FloatParameter;
        [SerializeField] int m_IntParameter;
        [SerializeField] Object m_ObjectReferenceParameter;
        public float time { get => m_Time; set => m_Time = value; }
        public string functionName { get => m_Function; set => m_Function = value; }
        public string stringParameter { get => m_StringParameter; set => m_StringParameter = value; }
        public float floatParameter { get => m_FloatParameter; set => m_FloatParameter = value; }
        public int intParameter { get => m_IntParameter; set => m_IntParameter = value; }
        public Object objectReferenceParameter { get => m_ObjectReferenceParameter; set => m_ObjectReferenceParameter = value; }
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] bool m_Loop;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        public float length => m_Length;
        public bool isLooping => m_Loop;
        public AnimationEvent[] events { get => (AnimationEvent[])m_Events.Clone(); set => m_Events = value ?? new AnimationEvent[0]; }

        // Sends the events whose time lies in (from, to] of clip time (from inclusive on a fresh start), repeating per loop.
        internal void Fire(GameObject go, double from, double to, bool inclusive)
        {
            if (m_Events.Length == 0 || to < from || go == null) return;
            double len = m_Length;
            foreach (var e in m_Events.OrderBy(e => e.time))
                for (int k = 0; ; k++)
                {
                    double at = e.time + k * len;
                    if (at > to || k > 0 && (!m_Loop || len <= 0)) break;
                    if (at > from || inclusive && at == from) Send(go, e);
                }
        }

        static void Send(GameObject go, AnimationEvent e)
        {
            if (!go.Deliver(e.functionName, t => t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter : t == typeof(string) ? e.stringParameter
                    : t == typeof(AnimationEvent) ? e : t.IsEnum ? Enum.ToObject(t, e.intParameter) : typeof(Object).IsAssignableFrom(t) ? e.objectReferenceParameter : null))
                Debug.LogError($"'{go.name}' AnimationEvent '{e.functionName}' has no receiver! Are you missing a component?");
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips => (AnimationClip[])m_Clips.Clone();
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name; internal float m_Length, m_Normalized;
        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        public float normalizedTime => m_Normalized;
        public float length => m_Length;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Ticks animators and legacy animations once a frame after Update (Simulation.Updated).
    internal static class AnimationClock
    {
        static readonly List<Behaviour> s_All = new();
        static AnimationClock()
        {
            Simulation.Updated += () =>
            {
                s_All.RemoveAll(b => b.m_Destroyed);
                foreach (var b in s_All.ToArray())
                    if (b.isActiveAndEnabled && !b.gameObject.m_IsAsset)
                        if (b is Animator a) a.Tick(Time.deltaTime); else ((Animation)b).Tick(Time.deltaTime);
            };
            Simulation.Resetting += () => s_All.Clear();
        }
        internal static void Add(Behaviour b) => s_All.Add(b);
    }

    public class Animator : Behaviour
    {
        // A transition to "to": from "from" (empty = any state) when "trigger" is set;
        // without a trigger, or with "atEnd", only once the current clip has played to its end.
        internal sealed class Transition { public string from, to, trigger; public bool atEnd; }

        [SerializeField] List<AnimationClip> m_Clips = new();
        [SerializeField] List<string> m_Parameters = new();
        [SerializeField] List<Transition> m_Transitions = new();
        [SerializeField] string m_Default;
        [NonSerialized] AnimationClip m_State;
        [NonSerialized] double m_T;
        [NonSerialized] bool m_Fresh;
        [NonSerialized] readonly Dictionary<string, object> m_Values = new();
        [NonSerialized] readonly HashSet<string> m_Triggers = new();
        [NonSerialized] RuntimeAnimatorController m_Controller;

        public Animator() { AnimationClock.Add(this); }

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (m_Clips.Count == 0) return null;
                if (m_Controller == null || !m_Controller.m_Clips.SequenceEqual(m_Clips)) m_Controller = new RuntimeAnimatorController { name = name, m_Clips = m_Clips.ToArray() };
                return m_Controller;
            }
            set { m_Clips = value == null ? new() : value.m_Clips.ToList(); m_State = null; }
        }

        AnimationClip Find(string state)
        {
            if (state != null && state.StartsWith("Base Layer.")) state = state.Substring(11);
            return m_Clips.FirstOrDefault(c => c != null && c.name == state);
        }

        AnimationClip Current
        {
            get { if (m_State == null) Enter(Find(m_Default) ?? m_Clips.FirstOrDefault(), 0); return m_State; }
        }

        void Enter(AnimationClip clip, float normalized)
        {
            m_State = clip; m_T = clip == null ? 0 : normalized * clip.length; m_Fresh = true;
        }

        void OnDisable() { m_State = null; }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// The layer argument is ignored because every clip sits on one layer, whereas Unity looks
        /// the state up on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var clip = Find(stateName);
            if (clip == null) { Debug.LogWarning($"Animator.GotoState: State could not be found: {stateName}"); return; }
            if (float.IsNegativeInfinity(normalizedTime)) { if (clip == m_State) return; normalizedTime = 0; }
            Enter(clip, normalizedTime);
        }

        bool Known(string name)
        {
            // With no parameters listed, any name is accepted silently; Unity warns about a
            // parameter its controller lacks even when the controller has none.
            if (m_Parameters.Count == 0 || m_Parameters.Contains(name)) return true;
            Debug.LogWarning($"Parameter '{name}' does not exist.");
            return false;
        }
        public void SetTrigger(string name) { if (Known(name)) m_Triggers.Add(name); }
        public void ResetTrigger(string name) { if (Known(name)) m_Triggers.Remove(name); }
        public void SetInteger(string name, int value) { if (Known(name)) m_Values[name] = value; }
        public void SetFloat(string name, float value) { if (Known(name)) m_Values[name] = value; }
        /// <summary>
        /// An unknown name gives 0 here without the warning Unity logs for a parameter that does
        /// not exist.
        /// </summary>
        public int GetInteger(string name) => m_Values.TryGetValue(name, out var v) && v is int i ? i : 0;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        /// <summary>
        /// Unity returns true while a transition blends two states, but here the result is always
        /// false.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false; // states switch at once: there is no blending

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var c = isActiveAndEnabled ? Current : m_State;
            if (c == null) return default;
            return new AnimatorStateInfo { m_Name = c.name, m_Length = c.length, m_Normalized = c.length > 0 ? (float)(m_T / c.length) : 1f };
        }

        internal void Tick(float dt)
        {
            var clip = Current;
            if (clip == null) return;
            double prev = m_T; bool fresh = m_Fresh;
            m_T += dt * speed; m_Fresh = false;
            clip.Fire(gameObject, prev, m_T, fresh);
            if (m_State != clip) return; // an event changed the state
            foreach (var t in m_Transitions)
            {
                if (!string.IsNullOrEmpty(t.from) && t.from != clip.name) continue;
                bool trig = !string.IsNullOrEmpty(t.trigger);
                if (trig && !m_Triggers.Contains(t.trigger)) continue;
                if ((!trig || t.atEnd) && m_T < clip.length) continue;
                var to = Find(t.to);
                if (to == null) continue;
                if (trig) m_Triggers.Remove(t.trigger);
                Enter(to, 0);
                break;
            }
        }
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip; internal double m_Time; internal bool m_Playing, m_Fresh;
        public float length => m_Clip.length;
        public float speed { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] List<AnimationClip> m_Clips = new();
        [NonSerialized] readonly Dictionary<string, AnimationState> m_States = new();

        public Animation() { AnimationClock.Add(this); }

        public AnimationState this[string name]
        {
            get
            {
                if (m_States.TryGetValue(name, out var s)) return s;
                var c = m_Clips.FirstOrDefault(x => x != null && x.name == name);
                return c == null ? null : m_States[name] = new AnimationState { m_Clip = c };
            }
        }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.m_Playing; }

        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) { Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!"); return false; }
            foreach (var o in m_States.Values) o.m_Playing = false;
            s.m_Playing = true; s.m_Time = 0; s.m_Fresh = true;
            return true;
        }
        void OnDisable() { foreach (var s in m_States.Values) s.m_Playing = false; }

        internal void Tick(float dt)
        {
            foreach (var s in m_States.Values.ToArray())
            {
                if (!s.m_Playing) continue;
                double prev = s.m_Time; bool fresh = s.m_Fresh;
                s.m_Time += dt * s.speed; s.m_Fresh = false;
                s.m_Clip.Fire(gameObject, prev, s.m_Time, fresh);
                if (!s.m_Clip.isLooping && s.m_Time >= s.length) s.m_Playing = false;
            }
        }
    }
}
