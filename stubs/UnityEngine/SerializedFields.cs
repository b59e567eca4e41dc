// Stand-in for Unity's serialization rules: which fields and types are saved with an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Assembly corelib = typeof(object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) => t.Assembly == engine || t.Assembly == corelib;

        // Serialized instance fields of the game-defined part of a type (stops at engine and BCL classes).
        internal static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                    if (IsSerialized(f)) list.Add(f);
            return cache[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral
            && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // A plain [Serializable] class that Unity would store by value.
        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
            && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t)
            && t != typeof(string)
            && !typeof(IEnumerable).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != corelib;

        internal static bool IsSerializableStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsEngineType(t)
            && t.IsDefined(typeof(SerializableAttribute), false);

        // Whether a field of this declared type is carried over by Instantiate.
        internal static bool IsCopyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsCopyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyable(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }
    }
}
