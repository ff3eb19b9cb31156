// Stand-in for UnityEngine.Object (Unity engine): Unity null semantics, Instantiate (deep clone with re-pointing), Destroy at end of frame, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    [Serializable]
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] int m_Id = System.Threading.Interlocked.Decrement(ref s_NextId);
        [NonSerialized] string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";
        internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;
        public static implicit operator bool(Object o) => IsAlive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) { if (IsAlive(obj)) Simulation.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy
        /// assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) Simulation.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Called on a child, this stub marks the child's root as kept, unlike Unity, which
            // only accepts root GameObjects and logs a warning otherwise.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var go in Simulation.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) r.Add(g);
                foreach (var c in go.m_Components) if (c is T t && IsAlive(c)) r.Add(t);
            }
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.m_Id = System.Threading.Interlocked.Decrement(ref s_NextId);
                Cloner.FixCopy(copy, original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = Cloner.CloneTree(srcGo, map);
            go.name = srcGo.name + "(Clone)";
            // Unity keeps the original's world pose unless a parent without worldPositionStays is given.
            var t = go.transform;
            if (pose != null) { t.SetParent(parent, false); t.position = pose.Value.p; t.rotation = pose.Value.r; }
            else if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldStays) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            else { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            Cloner.CopyFields(map);
            Simulation.Activate(go);
            return original is GameObject ? go : (Object)map[original];
        }

    }

    static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new();

        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            if (src.transform is RectTransform && !(go.transform is RectTransform)) go.ReplaceTransform(typeof(RectTransform));
            var t = go.transform; var st = src.transform;
            map[st] = t;
            t.CopyLocal(st);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n, false);
                map[c] = n;
            }
            foreach (Transform child in st) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        internal static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var kv in map.ToList())
                if (kv.Key is Component c && !(c is Transform))
                {
                    var n = (Component)kv.Value;
                    if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                    foreach (var f in Fields(c.GetType())) f.SetValue(n, CloneValue(f.GetValue(c), map));
                }
        }

        internal static void FixCopy(Object copy, Object src)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in Fields(src.GetType()))
                if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(copy, CloneValue(f.GetValue(src), map));
        }

        // Unity's serialization rule for game types (public or [SerializeField], serializable type); engine stand-ins copy all their state but delegates.
        static FieldInfo[] Fields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object) && x != typeof(ScriptableObject); x = x.BaseType)
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool engine = x.Assembly == Engine;
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engine || f.IsLiteral) continue;
                        var ft = f.FieldType;
                        if (engine ? typeof(Delegate).IsAssignableFrom(ft) || ft.Assembly == typeof(object).Assembly && !ft.IsValueType && ft != typeof(object) && ft != typeof(string) && !Serializable(ft) : !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)) continue;
                        l.Add(f);
                    }
                return s_Fields[t] = l.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // A List whose elements are themselves Lists or arrays counts as serializable here,
            // unlike Unity, which does not serialize nested container types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == Engine && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)) return true;
            return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.Namespace == "System.Collections.Generic");
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            // A null field of a serializable class stays null in the copy, unlike Unity, which
            // fills such a field with a new instance when it serializes it.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (t.IsArray)
            {
                var a = (Array)v; var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list) r.Add(CloneValue(e, map));
                return r;
            }
            // Objects already copied come back from the map, so two fields sharing one instance
            // still share it in the clone, unlike Unity, which gives each plain serialized field
            // its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (t.IsValueType ? !HasRefs(t) || t.Assembly != Engine && !t.IsDefined(typeof(SerializableAttribute), false) : !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
            // The copy takes the value's runtime type, unlike Unity, which serializes plain fields
            // by their declared type and drops derived-class data.
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
            if (!t.IsValueType) map[v] = n;
            foreach (var f in Fields(t)) f.SetValue(n, CloneValue(f.GetValue(v), map));
            return n;
        }

        static readonly Dictionary<Type, bool> s_Refs = new();
        static bool HasRefs(Type t)
        {
            lock (s_Refs)
                if (s_Refs.TryGetValue(t, out var r)) return r;
            var v = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && !(f.FieldType.IsValueType && HasRefs(f.FieldType)));
            lock (s_Refs) return s_Refs[t] = v;
        }
    }
}
