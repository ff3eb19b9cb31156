// Stand-in for UnityEngine.GameObject, Component and Behaviour (Unity engine): hierarchy, components, activation, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy, m_IsAsset, m_Building;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { AddTransform(typeof(Transform)); }
        internal GameObject(string name, bool clone)
        {
            this.name = name;
            if (clone) { m_Building = true; AddTransform(typeof(Transform)); }
            else m_IsAsset = Simulation.s_AssetMode > 0;
            if (!m_IsAsset) Simulation.s_All.Add(this);
        }
        void AddTransform(Type t) { if (m_Components.Count == 0) { var tr = (Transform)Activator.CreateInstance(t, true); tr.m_GameObject = this; m_Components.Add(tr); } }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored in this stub; Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy { get { for (var t = transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false; return !m_Destroyed; } }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Simulation.Refresh(this);
        }

        internal void ReplaceTransform(Type t)
        {
            var old = transform; var n = (Transform)Activator.CreateInstance(t, true);
            n.m_GameObject = this; n.CopyLocal(old); n.m_Parent = old.m_Parent; n.m_Children.AddRange(old.m_Children);
            foreach (var c in n.m_Children) c.m_Parent = n;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = n;
            m_Components[0] = n; old.m_Destroyed = true;
        }

        internal void Attach(Component c, bool live)
        {
            c.m_GameObject = this; m_Components.Add(c);
            if (live) Simulation.Refresh(this, c);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(componentType);
                return transform;
            }
            // Each RequireComponent here names one type (m_Type0), so only that one is added; in
            // Unity the attribute can name up to three.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c, !m_Building);
            return c;
        }

        internal IEnumerable<Component> Live(Type type) { foreach (var c in m_Components.ToArray()) if (IsAlive(c) && type.IsInstanceOfType(c)) yield return c; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Live(type).FirstOrDefault();
        public T[] GetComponents<T>() => Live(typeof(T)).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => (T)(object)InParent(typeof(T)).FirstOrDefault();
        IEnumerable<Component> InChildren(Type type, bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in Live(type)) yield return c;
            foreach (var ch in transform.m_Children.ToArray())
                foreach (var c in ch.gameObject.InChildren(type, inactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type)
        {
            for (var t = transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy) foreach (var c in t.gameObject.Live(type)) yield return c;
        }

        // Calls the named method on every live MonoBehaviour here (SendMessage's way); arg gives the argument for a one-parameter method by its type.
        internal bool Deliver(string method, Func<Type, object> arg)
        {
            bool any = false;
            foreach (var c in Live(typeof(MonoBehaviour)).ToArray())
            {
                var m = Simulation.FindMethod(c.GetType(), method, true);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                Simulation.Call(c, m, ps.Length == 0 ? null : new[] { arg?.Invoke(ps[0].ParameterType) });
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            if (rooted) parts = parts.Skip(1).ToArray();
            foreach (var go in Simulation.AllObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws. Any
        /// string matches as long as some active object carries it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Simulation.AllObjects().FirstOrDefault(g => g.m_Tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null && !m_GameObject.m_Building) Simulation.Refresh(m_GameObject, this); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken;
    }
}
