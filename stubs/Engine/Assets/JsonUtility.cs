// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serializer rules over System.Text.Json's reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized is how [NonSerialized] shows

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder(); WriteObject(sb, obj); return sb.ToString();
        }

        // Runs the type's parameterless constructor, then fills the fields present in the JSON.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // Unity's FromJson refuses types derived from UnityEngine.Object, such as
            // MonoBehaviour or ScriptableObject, and throws an ArgumentException. This stub
            // instead builds any type that has a parameterless constructor, including a non-public
            // one.
            object o = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, o);
            return (T)o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using var doc = JsonDocument.Parse(json, Options);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            Fill(doc.RootElement, objectToOverwrite);
        }

        // Serialized fields by Unity's rules: public or [SerializeField], not static/const/readonly/[NonSerialized], of a serializable type.
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var b = t; b != null && b != typeof(object) && b != typeof(Object); b = b.BaseType) chain.Insert(0, b);
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (Serializable(f.FieldType)) yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var el = Element(t);
            if (el != null) return Element(el) == null && Serializable(el);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        internal static Type Element(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static void Fill(JsonElement e, object target)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out var v)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue; // object references need instance ids; Unity leaves them
                f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonElement v, Type t, object existing)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? existing : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsPrimitive || t.IsEnum)
            {
                if (v.ValueKind != JsonValueKind.Number && v.ValueKind != JsonValueKind.String) return existing;
                string s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return existing;
                if (t.IsEnum) return Enum.ToObject(t, (long)d);
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(d, t);
                try { return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture); } catch (OverflowException) { return existing; }
            }
            var el = Element(t);
            if (el != null)
            {
                if (v.ValueKind != JsonValueKind.Array && v.ValueKind != JsonValueKind.Null) return existing;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                if (v.ValueKind == JsonValueKind.Array) foreach (var item in v.EnumerateArray()) list.Add(Read(item, el, null));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(el, list.Count); list.CopyTo(arr, 0); return arr;
            }
            if (v.ValueKind != JsonValueKind.Object && v.ValueKind != JsonValueKind.Null) return existing;
            var o = existing ?? Activator.CreateInstance(t, true); // Unity never leaves a serialized class null
            if (v.ValueKind == JsonValueKind.Object) Fill(v, o);
            return o;
        }

        static void WriteObject(StringBuilder sb, object o)
        {
            sb.Append('{'); bool first = true;
            foreach (var f in Fields(o.GetType()))
            {
                // Unity writes a UnityEngine.Object field as its instance ID. This stub leaves
                // such fields out of the output entirely.
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (!first) sb.Append(','); first = false;
                WriteString(sb, f.Name); sb.Append(':');
                WriteValue(sb, f.GetValue(o), f.FieldType);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            var el = Element(t);
            if (el != null)
            {
                sb.Append('['); int i = 0;
                if (v != null) foreach (var item in (IEnumerable)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, item, el); }
                sb.Append(']'); return;
            }
            WriteObject(sb, v ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)); // null writes defaults, no constructor
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            sb.Append('"');
        }
    }
}
