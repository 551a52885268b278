// Engine stand-in (UnityEngine): JsonUtility on Newtonsoft.Json with the engine serializer's rules — public and
// [SerializeField] fields of [Serializable] classes and structs, nested, arrays and List<T>; no properties or
// dictionaries; enums as numbers; UnityEngine.Object fields are written as instance ids and never read.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string || obj is IEnumerable) return "{}";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                WriteObject(obj, 0).WriteTo(w);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Abstract types are not rejected here. Unity throws this same ArgumentException for
            // abstract types as well as for engine object types.
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Cloner.Create(type);
            Read(Parse(json), target, 0);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            Read(Parse(json), objectToOverwrite, 0);
        }

        static JObject Parse(string json)
        {
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    return JToken.ReadFrom(r) as JObject ?? throw new ArgumentException("JSON must represent an object type.");
            }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static JObject WriteObject(object v, int depth)
        {
            var o = new JObject();
            foreach (FieldInfo f in Cloner.SerializedFields(v.GetType()))
                o[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
            return o;
        }

        static JToken Write(object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return new JObject { ["instanceID"] = v is Object uo && uo ? uo.GetInstanceID() : 0 };
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t.IsPrimitive) return t == typeof(char) ? new JValue((int)(char)v) : new JValue(v);
            Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
            if (elem != null && typeof(IList).IsAssignableFrom(t))
            {
                var a = new JArray();
                if (v != null) foreach (object e in (IList)v) a.Add(Write(e, elem, depth));
                return a;
            }
            if (depth > 10) return new JObject();
            return WriteObject(v ?? Cloner.Create(t), depth);
        }

        static void Read(JObject o, object target, int depth)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || !o.TryGetValue(f.Name, out JToken tok)) continue;
                f.SetValue(target, ReadValue(tok, f.FieldType, f.GetValue(target), depth));
            }
            Cloner.ApplySerializedDefaults(target);
        }

        static object ReadValue(JToken tok, Type t, object existing, int depth)
        {
            if (tok.Type == JTokenType.Null) return t.IsValueType ? existing : null;
            try
            {
                if (t == typeof(string))
                    return tok is JValue jv ? Convert.ToString(jv.Value, CultureInfo.InvariantCulture) : existing;
                if (t.IsEnum) return tok.Type == JTokenType.Integer ? Enum.ToObject(t, tok.Value<long>()) : existing;
                if (t.IsPrimitive) return tok is JValue ? tok.ToObject(t) : existing;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { return existing; }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
            {
                if (!(tok is JArray ja)) return existing;
                Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = t.IsArray ? Array.CreateInstance(elem, ja.Count) : (IList)Cloner.Create(t);
                for (int i = 0; i < ja.Count; i++)
                {
                    object e = ReadValue(ja[i], elem, elem.IsValueType ? Activator.CreateInstance(elem) : null, depth + 1);
                    if (t.IsArray) list[i] = e; else list.Add(e);
                }
                return list;
            }
            if (tok is JObject jo && depth < 10 && Cloner.IsSerializableType(t))
            {
                object target = existing ?? Cloner.Create(t);
                Read(jo, target, depth + 1);
                return target;
            }
            return existing;
        }
    }
}
