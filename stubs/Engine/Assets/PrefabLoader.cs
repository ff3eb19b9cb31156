// Stand-in for Unity's prefab assets (Unity engine): builds an inactive template GameObject tree, outside every scene, from a JSON prefab description.
// PREFAB JSON FORMAT (Resources/<path>.json, or <name>.prefab.json inside an asset bundle). // and /* */ comments and trailing commas are allowed.
//   Node:  { "name": "X" (default: file name; children: "GameObject"), "active": true, "tag": "Untagged", "layer": 5 (number or layer name),
//            "rect": true (make the Transform a RectTransform; also when "components" lists RectTransform or the parent has one),
//            "components": [ { "type": "TypeName", "<member>": value, ... } ], "children": [ Node, ... ] }
//   "type": simple class name, or full name (Namespace.Type, nested as Outer+Inner) when the simple name is ambiguous; a component
//     already added through [RequireComponent] is reused instead of doubled. "Transform"/"RectTransform" entries set the transform.
//   "<member>": a field (game classes: public or [SerializeField]; engine classes: any) or, on engine classes, a settable property;
//     "foo" also finds Unity's serialized name "m_Foo". Values by the member's type:
//     GameObject: path from the prefab root ("" = root, "A/B" = child B of child A); Component: that object's component of the type;
//     "res:<path>": Resources.Load(path) (a prefab, text, clip...; for a Component member the loaded prefab's component);
//     Sprite/Texture/AudioClip/Material/Font/other assets: a name -> same bundle's asset, else Resources.Load(name), else a blank
//     placeholder with that name; a JSON object -> a new asset of that type with those members (e.g. AnimationClip);
//     UnityEvent: [ { "target": path (default ""), "component": type name (optional: first component having the method), "method": "M", "arg": value or null } ];
//     arrays and List<T>: JSON arrays; Vector2/3/4, Vector2Int, Quaternion, Rect, Color, Color32: number arrays (or objects {x,y});
//     enums: name (flags "A, B") or number; [Serializable] classes/structs: JSON objects; numbers, strings, booleans as is; null -> null/default.
//   Animator: "clips": [ { "name": "Show", "length": 0.5, "loop": false, "events": [ { "time": 0.5, "function": "OnShown",
//     "stringParameter": "", "intParameter": 0, "floatParameter": 0 } ] } ], "parameters": [ "tap" ] (if given, other names warn and are ignored),
//     "transitions": [ { "from": "Idle" (omit = any state), "trigger": "tap" (omit = when "from" ends), "atEnd": false, "to": "Show" } ],
//     "default": "Idle" (omit = first clip). State name = clip name. Animation (legacy): "clips" the same; Play(name) plays a clip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> s_Types = new();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        sealed class Ctx
        {
            public GameObject Root;
            public Func<string, Type, Object> Resolve;
            public readonly List<(object Target, JsonElement Desc)> Pending = new();
        }

        // A prefab description is a JSON object with "components" or "children".
        internal static bool IsPrefab(byte[] data, string source)
        {
            try
            {
                using var doc = JsonDocument.Parse(Assets.Text(data), JsonUtility.Options);
                return doc.RootElement.ValueKind == JsonValueKind.Object && (doc.RootElement.TryGetProperty("components", out _) || doc.RootElement.TryGetProperty("children", out _));
            }
            catch (JsonException e) { Debug.LogError($"{source}: not valid JSON: {e.Message}"); return false; }
        }

        internal static GameObject Build(string json, string name, Func<string, Type, Object> resolve)
        {
            using var doc = JsonDocument.Parse(json, JsonUtility.Options);
            var ctx = new Ctx { Resolve = resolve };
            using (Simulation.AssetScope())
            {
                ctx.Root = Node(doc.RootElement, name, null, ctx);
                foreach (var (target, desc) in ctx.Pending) Apply(target, desc, ctx); // after the whole tree exists, for paths
            }
            return ctx.Root;
        }

        static GameObject Node(JsonElement e, string name, GameObject parent, Ctx ctx)
        {
            var go = new GameObject(Str(e, "name") ?? name);
            var comps = e.TryGetProperty("components", out var c) ? c.EnumerateArray().ToList() : new List<JsonElement>();
            if (e.TryGetProperty("rect", out var r) && r.ValueKind == JsonValueKind.True || comps.Any(x => Str(x, "type") == "RectTransform") || parent?.transform is RectTransform)
                go.AddComponent(typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (Str(e, "tag") is string tag) go.tag = tag;
            if (e.TryGetProperty("layer", out var l)) go.layer = l.ValueKind == JsonValueKind.Number ? l.GetInt32() : LayerMask.NameToLayer(l.GetString());
            if (e.TryGetProperty("active", out var a)) go.SetActive(a.ValueKind != JsonValueKind.False);
            var listed = new HashSet<Component>();
            foreach (var d in comps)
            {
                var type = FindType(Str(d, "type"));
                if (type == null) continue;
                var comp = typeof(Transform).IsAssignableFrom(type) ? go.transform
                    : go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
                listed.Add(comp);
                ctx.Pending.Add((comp, d));
            }
            if (e.TryGetProperty("children", out var ch))
                foreach (var k in ch.EnumerateArray()) Node(k, "GameObject", go, ctx);
            return go;
        }

        static string Str(JsonElement e, string key) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        // Component type by simple or full name across the loaded assemblies.
        static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) { Debug.LogError("Prefab: component without \"type\""); return null; }
            lock (s_Types) if (s_Types.TryGetValue(name, out var hit)) return hit;
            var found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(t => t != null); } })
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && (t.FullName == name || t.Name == name)).ToList();
            var exact = found.Where(t => t.FullName == name).ToList();
            if (exact.Count == 1) found = exact;
            if (found.Count != 1)
            {
                Debug.LogError(found.Count == 0 ? $"Prefab: no component type '{name}'" : $"Prefab: component type '{name}' is ambiguous: {string.Join(", ", found.Select(t => t.FullName))}");
                return null;
            }
            lock (s_Types) return s_Types[name] = found[0];
        }

        sealed class Member
        {
            public Type Type; public Func<object> Get; public Action<object> Set;
        }

        // Fields: those of engine classes, or public/[SerializeField] ones; properties: settable ones declared by engine classes.
        static Member Find(object target, string key)
        {
            var engine = typeof(Object).Assembly;
            string mName = "m_" + char.ToUpperInvariant(key[0]) + key.Substring(1);
            foreach (var n in new[] { key, mName })
                for (var x = target.GetType(); x != null && x != typeof(object); x = x.BaseType)
                {
                    var f = x.GetField(n, All | BindingFlags.DeclaredOnly);
                    if (f != null && (x.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        return new Member { Type = f.FieldType, Get = () => f.GetValue(target), Set = v => f.SetValue(target, v) };
                    var p = n == key && x.Assembly == engine ? x.GetProperty(n, All | BindingFlags.DeclaredOnly) : null;
                    if (p != null && p.GetIndexParameters().Length == 0 && (p.CanWrite || typeof(UnityEventBase).IsAssignableFrom(p.PropertyType)))
                        return new Member { Type = p.PropertyType, Get = () => p.CanRead ? p.GetValue(target) : null, Set = v => { if (p.CanWrite) p.SetValue(target, v); } };
                }
            return null;
        }

        static void Apply(object target, JsonElement desc, Ctx ctx)
        {
            foreach (var prop in desc.EnumerateObject())
            {
                if (prop.Name == "type" && target is Component) continue;
                var m = Find(target, prop.Name);
                if (m == null) { Debug.LogWarning($"Prefab {ctx.Root?.name}: {target.GetType().Name} has no settable member '{prop.Name}'"); continue; }
                try
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(m.Type)) Listeners(m, prop.Value, ctx);
                    else m.Set(Convert(prop.Value, m.Type, ctx, m.Get()));
                }
                catch (Exception ex) when (ex is not OutOfMemoryException)
                {
                    Debug.LogError($"Prefab {ctx.Root?.name}: cannot set {target.GetType().Name}.{prop.Name} from {prop.Value.GetRawText()}: {ex.GetBaseException().Message}");
                }
            }
        }

        static void Listeners(Member m, JsonElement list, Ctx ctx)
        {
            var ev = (UnityEventBase)m.Get();
            if (ev == null) { ev = (UnityEventBase)Activator.CreateInstance(m.Type, true); m.Set(ev); }
            foreach (var l in list.EnumerateArray())
            {
                var go = Path(ctx, Str(l, "target") ?? "");
                if (go == null) continue;
                Object target = go;
                if (Str(l, "component") is string cn)
                {
                    var ct = FindType(cn);
                    target = ct == null ? null : go.GetComponent(ct);
                    if (target == null) { Debug.LogError($"Prefab {ctx.Root.name}: no {cn} on '{Str(l, "target")}' for a listener"); continue; }
                }
                object arg = null;
                if (l.TryGetProperty("arg", out var a))
                    arg = a.ValueKind switch
                    {
                        JsonValueKind.String => a.GetString(),
                        JsonValueKind.Number => a.TryGetInt32(out var i) ? i : (object)a.GetSingle(),
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        _ => null,
                    };
                ev.AddPersistentListener(target, Str(l, "method"), arg);
            }
        }

        static GameObject Path(Ctx ctx, string path)
        {
            if (path == "" || path == ".") return ctx.Root;
            var t = ctx.Root.transform.Find(path);
            if (t == null) Debug.LogError($"Prefab {ctx.Root.name}: no object at path '{path}'");
            return t?.gameObject;
        }


        static object Convert(JsonElement v, Type t, Ctx ctx, object existing)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(object)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            bool isComp = typeof(Component).IsAssignableFrom(t) || t.IsInterface;
            if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("res:"))
            {
                var o = Resources.Load(v.GetString().Substring(4), isComp ? typeof(GameObject) : t);
                if (o == null) Debug.LogError($"Prefab {ctx.Root.name}: no resource '{v.GetString()}'");
                return isComp ? (o as GameObject)?.GetComponent(t) : o;
            }
            if (t == typeof(GameObject)) return Path(ctx, v.GetString());
            if (isComp)
            {
                var go = Path(ctx, v.GetString());
                var c = go == null ? null : go.GetComponent(t);
                if (go != null && c == null) Debug.LogError($"Prefab {ctx.Root.name}: no {t.Name} on '{v.GetString()}'");
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.ValueKind == JsonValueKind.Object) { var o = (Object)Activator.CreateInstance(t, true); Apply(o, v, ctx); return o; }
                var n = v.GetString();
                return ctx.Resolve(n, t) ?? Assets.NamedPlaceholder(System.IO.Path.GetFileName(n), t);
            }
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(char)) return v.GetString()[0];
            if (t.IsPrimitive || t == typeof(decimal))
                return v.ValueKind == JsonValueKind.String ? System.Convert.ChangeType(v.GetString(), t, System.Globalization.CultureInfo.InvariantCulture)
                    : v.TryGetInt64(out var i) ? System.Convert.ChangeType(i, t) : System.Convert.ChangeType(v.GetDouble(), t);
            var el = JsonUtility.Element(t);
            if (el != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, el, ctx, null));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(el, list.Count); list.CopyTo(arr, 0); return arr;
            }
            if (v.ValueKind == JsonValueKind.Array && t.IsValueType)
            {
                var nums = v.EnumerateArray().ToList();
                var ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == nums.Count && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
                if (ctor == null) throw new ArgumentException($"{t.Name} has no constructor of {nums.Count} numbers");
                return ctor.Invoke(ctor.GetParameters().Select((p, k) => System.Convert.ChangeType(nums[k].GetDouble(), p.ParameterType)).ToArray());
            }
            var obj = existing ?? (t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true));
            Apply(obj, v, ctx);
            return obj;
        }
    }
}
