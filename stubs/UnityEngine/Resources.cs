// Stand-in for the Unity engine: Resources.Load from JSON assets, images and prefabs the start registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && o != null) return o;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            // A JSON file is read into an object, while an image file gives an empty Texture that
            // carries only its name, where Unity would decode the pixels into a Texture2D.
            if (File.Exists(file + ".json"))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
                o = (Object)Read(doc.RootElement, typeof(Object));
                if (o != null) o.name = name;
            }
            else if (File.Exists(file + ".png") || File.Exists(file + ".jpg")) o = new Texture { name = name };
            else if (prefabs.TryGetValue(path, out var p)) return p;
            else return null;
            cache[path] = o;
            return o;
        }

        static Type FindType(string fullName)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(fullName);
                if (t != null) return t;
            }
            throw new InvalidOperationException("Resources.Load: unknown $type " + fullName);
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String) { var o = Load(e.GetString()); return t.IsInstanceOfType(o) ? o : null; }
                var type = FindType(e.GetProperty("$type").GetString());
                var obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
                Fill(e, obj);
                return obj;
            }
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray)
            {
                var el = t.GetElementType();
                var a = Array.CreateInstance(el, e.GetArrayLength());
                int i = 0;
                foreach (var x in e.EnumerateArray()) a.SetValue(Read(x, el), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
                return l;
            }
            // a [Serializable] class or struct (boxed); a class with no parameterless constructor is made uninitialized, as Unity does
            var n = t.IsValueType || t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Fill(e, n);
            return n;
        }

        // Fills the serialized fields: public or [SerializeField], not [NonSerialized].
        static void Fill(JsonElement e, object obj)
        {
            for (var t = obj.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    // Readonly fields pass this test and get filled here, while Unity's serializer
                    // skips readonly fields; static fields are skipped by both, since the flags
                    // ask only for instance fields.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    string key = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                    if (e.TryGetProperty(f.Name, out var v) || e.TryGetProperty(key, out v)) f.SetValue(obj, Read(v, f.FieldType));
                }
        }
    }
}
