// Stand-in for Unity's serializer and JsonUtility, which cannot be had here: which fields count as
// serialized, the rule that no serialized List, array or [Serializable] class field is left null, the
// field copy that Instantiate does, and JSON through System.Text.Json (a null string written as "", a null List as []).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Recursion stops once depth passes 7 here, while Unity's serializer allows 10 levels of
        /// nesting.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized], not delegates; in declaration order, a base class's first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object Create(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Gives every null serialized List, array or [Serializable] class field an empty value.</summary>
        internal static void FillNulls(object target, int depth = 0)
        {
            if (target == null || depth > MaxDepth) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var ft = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft) || IsSerializableClass(ft)) value = Create(ft);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(ft) && !IsList(ft)) FillNulls(value, depth + 1);
            }
        }

        /// <summary>Copies the serialized fields of a component, pointing references inside the copied tree at the copies.</summary>
        internal static void CopySerialized(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(source.GetType()))
                if (Clone(f.GetValue(source), f.FieldType, map, depth, out var value)) f.SetValue(target, value);
        }

        static bool Clone(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object o) { result = map.TryGetValue(o, out var mapped) ? mapped : o; return true; }
            var t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return true;
            if (depth > MaxDepth) return false;
            if (value is UnityEventBase) { result = Activator.CreateInstance(t); return true; }
            if (t.IsArray)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (Clone(src.GetValue(i), t.GetElementType(), map, depth + 1, out var e)) arr.SetValue(e, i);
                result = arr;
                return true;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                    list.Add(Clone(item, t.GetGenericArguments()[0], map, depth + 1, out var e) ? e : null);
                result = list;
                return true;
            }
            if (!IsSerializableClass(t)) return false;
            var copy = Create(t);
            CopySerialized(value, copy, map, depth + 1);
            result = copy;
            return true;
        }

        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } },
        };

        static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in SerializedFields(info.Type))
            {
                // Fields holding UnityEngine.Object references are left out of the JSON, unlike
                // Unity's JsonUtility, which writes them as instance IDs.
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var field = f;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => field.GetValue(o) ?? (field.FieldType == typeof(string) ? "" : IsList(field.FieldType) ? Create(field.FieldType) : null);
                p.Set = (o, v) => field.SetValue(o, v);
                info.Properties.Add(p);
            }
            if (!info.Type.IsAbstract && !info.Type.IsValueType) info.CreateObject = () => Create(info.Type);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Serialization.JsonOptions);

        public static T FromJson<T>(string json)
        {
            var result = JsonSerializer.Deserialize<T>(json, Serialization.JsonOptions);
            Serialization.FillNulls(result);
            return result;
        }
    }
}
