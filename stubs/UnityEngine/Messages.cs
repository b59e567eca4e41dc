// Stand-in for Unity's message lookup: finds Awake/OnEnable/Start/Update/... by name via reflection, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit;

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages For(Type type)
        {
            if (!cache.TryGetValue(type, out var m))
            {
                m = new Messages
                {
                    Awake = Find(type, "Awake"),
                    OnEnable = Find(type, "OnEnable"),
                    Start = Find(type, "Start"),
                    Update = Find(type, "Update"),
                    OnDisable = Find(type, "OnDisable"),
                    OnDestroy = Find(type, "OnDestroy"),
                    OnApplicationQuit = Find(type, "OnApplicationQuit"),
                };
                cache[type] = m;
            }
            return m;
        }

        static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null && !m.IsGenericMethodDefinition) return m;
            }
            return null;
        }
    }
}
