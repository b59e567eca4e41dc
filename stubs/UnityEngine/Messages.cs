// Stand-in for Unity's message lookup: finds Awake/OnEnable/Start/Update/... by name via reflection, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause;

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly object gate = new object();

        internal static Messages For(Type type)
        {
            lock (gate)
            {
                if (!cache.TryGetValue(type, out var m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake", Type.EmptyTypes),
                        OnEnable = Find(type, "OnEnable", Type.EmptyTypes),
                        Start = Find(type, "Start", Type.EmptyTypes),
                        Update = Find(type, "Update", Type.EmptyTypes),
                        OnDisable = Find(type, "OnDisable", Type.EmptyTypes),
                        OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes),
                        OnApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes),
                        OnApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) }),
                    };
                    cache[type] = m;
                }
                return m;
            }
        }

        static MethodInfo Find(Type type, string name, Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, args, null);
                if (m != null && !m.IsGenericMethodDefinition) return m;
            }
            return null;
        }
    }
}
