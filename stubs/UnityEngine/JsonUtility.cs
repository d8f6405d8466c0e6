// Stand-in for Unity's JsonUtility, on System.Text.Json by reflection, with Unity's serializer rules: public and
// [SerializeField] fields (not static, readonly or [NonSerialized]) of primitive, string, enum, UnityEngine.Object,
// [Serializable] class/struct types and one-level List<T>/T[]; no dictionaries, no properties, no polymorphism.
// Enums are written as numbers and read by name or number; missing fields keep their defaults. An Object reference is
// written and read as its Resources path. The same reader, in Odin mode, loads SerializedScriptableObject assets:
// any field type, Dictionary<K,V> as a JSON object keyed by the key's string, and "$type": "ClassName" naming the
// concrete class of an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are read as Unity reads them

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new System.IO.MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Serial.WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object obj = Serial.New(type);
            Serial.Populate(Serial.Parse(json), obj, false);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Serial.Populate(Serial.Parse(json), objectToOverwrite, false);
    }

    internal static class Serial
    {
        static readonly object Skip = new object();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static JsonObject Parse(string json) =>
            JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }) as JsonObject
            ?? throw new ArgumentException("JSON must represent an object type.");

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static bool IsUnityType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsElement(Type t) => IsUnityType(t) && !t.IsArray && !IsList(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static IEnumerable<FieldInfo> Fields(Type type, bool odin)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && (odin || IsUnityType(f.FieldType))) yield return f;
        }

        internal static object New(Type t)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        #region reading
        internal static void Populate(JsonObject json, object target, bool odin)
        {
            foreach (FieldInfo f in Fields(target.GetType(), odin))
            {
                if (!json.TryGetPropertyValue(f.Name, out JsonNode node)) continue;
                object v;
                try { v = Read(node, f.FieldType, odin); }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException) { v = Skip; }
                if (v != Skip) f.SetValue(target, v);
                else if (node != null) Debug.LogWarning($"JSON: cannot read {target.GetType().Name}.{f.Name} from {node.ToJsonString()}");
            }
        }

        static object Read(JsonNode n, Type t, bool odin)
        {
            if (n == null) return t.IsValueType ? Skip : null;
            JsonValue v = n as JsonValue;
            if (t == typeof(string)) return v != null && v.TryGetValue(out string s) ? s : Skip;
            if (t.IsEnum)
            {
                if (v != null && v.TryGetValue(out string name)) return Enum.TryParse(t, name, out object e) ? e : Skip;
                return v != null && v.TryGetValue(out long l) ? Enum.ToObject(t, l) : Skip;
            }
            if (t == typeof(bool)) return v != null && v.TryGetValue(out bool b) ? b : Skip;
            if (t.IsPrimitive) return v != null && v.TryGetValue(out double d) ? Convert.ChangeType(d, t, CultureInfo.InvariantCulture) : Skip;
            if (typeof(Object).IsAssignableFrom(t)) return v != null && v.TryGetValue(out string path) ? Resources.LoadAsset(path, t) : Skip;
            if (t.IsArray || IsList(t))
            {
                if (!(n is JsonArray a)) return Skip;
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = t.IsArray ? Array.CreateInstance(e, a.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < a.Count; i++)
                {
                    object item = Read(a[i], e, odin);
                    if (item == Skip) item = e.IsValueType ? Activator.CreateInstance(e) : null;
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                return list;
            }
            if (!(n is JsonObject o)) return Skip;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] kv = t.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (var pair in o)
                {
                    object value = Read(pair.Value, kv[1], odin);
                    if (value != Skip) dict[Key(pair.Key, kv[0])] = value;
                }
                return dict;
            }
            Type actual = t;
            if (odin && o.TryGetPropertyValue("$type", out JsonNode tn) && tn is JsonValue tv && tv.TryGetValue(out string typeName))
                actual = FindType(typeName, t);
            if (actual == null || !t.IsAssignableFrom(actual) || actual.IsAbstract || actual.IsInterface) return Skip;
            object obj = New(actual);
            Populate(o, obj, odin);
            return obj;
        }

        static object Key(string s, Type t) =>
            t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

        static Type FindType(string name, Type declared)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            found = declared.Assembly.GetType(name);
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                found ??= asm.GetType(name);
            return types[name] = found;
        }
        #endregion

        #region writing
        internal static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
                foreach (FieldInfo f in Fields(obj.GetType(), false))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                string path = v is Object o && o ? Resources.PathOf(o) : null;
                if (path == null) w.WriteNullValue(); else w.WriteStringValue(path);
            }
            else if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IEnumerable)v) Write(w, item, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), depth);
        }
        #endregion
    }
}
