// Stand-in for Unity's Instantiate: deep-clones a hierarchy, copies serialized state and remaps inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        const int MaxDepth = 10;
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        readonly List<(Component source, Component copy)> pairs = new List<(Component, Component)>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return new Cloner().CloneTree(go, parent);
            var c = (Component)original;
            var cloner = new Cloner();
            cloner.CloneTree(c.go, parent);
            return (Object)cloner.map[c];
        }

        GameObject CloneTree(GameObject source, Transform parent)
        {
            var root = Build(source);
            root.name = source.name + "(Clone)";
            foreach (var (s, d) in pairs)
            {
                CopyFields(s, d, 0);
                d.CopyStateFrom(s, this);
            }
            if (parent is not null && !parent.destroyed)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
                if (!parent.go.inScene) return root;
                SceneRegistry.Enter(root);
            }
            else
            {
                SceneRegistry.Enter(root);
                SceneRegistry.roots.Add(root);
            }
            Lifecycle.RefreshTree(root);
            return root;
        }

        GameObject Build(GameObject source)
        {
            var copy = new GameObject(source.name, GameObject.Asset);
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add((source.transform, copy.transform));
            for (int i = 1; i < source.components.Count; i++)
            {
                var s = source.components[i];
                var d = (Component)Activator.CreateInstance(s.GetType(), nonPublic: true);
                copy.Attach(d);
                map[s] = d;
                pairs.Add((s, d));
            }
            foreach (var child in source.transform.children)
            {
                var c = Build(child.go);
                c.transform.parentT = copy.transform;
                copy.transform.children.Add(c.transform);
            }
            return copy;
        }

        // Maps an object of the original hierarchy to its counterpart; others stay as they are.
        internal Object Remap(Object o) => o is not null && map.TryGetValue(o, out var m) ? (Object)m : o;

        void CopyFields(object source, object target, int depth)
        {
            foreach (var f in SerializedFields.Of(source.GetType()))
                if (SerializedFields.IsCopyable(f.FieldType))
                    f.SetValue(target, CloneValue(f.GetValue(source), depth));
        }

        object CloneValue(object value, int depth)
        {
            // A null field stays null in the clone; Unity's serializer turns null strings, arrays,
            // lists and serializable-class fields into empty values.
            if (value == null) return null;
            if (value is Object o) return Remap(o);
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (t.IsValueType)
            {
                if (!SerializedFields.IsSerializableStruct(t) || depth >= MaxDepth) return value;
                var boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, depth + 1);
                return boxed;
            }
            if (value is UnityEventBase) return Activator.CreateInstance(t, nonPublic: true);
            if (depth >= MaxDepth) return null;
            if (value is Array array)
            {
                // Unity does not serialize multidimensional arrays, so its clones keep the field's
                // initial value; here a shallow copy is shared.
                if (array.Rank != 1) return array.Clone();
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(CloneValue(item, depth + 1));
                return copy;
            }
            if (SerializedFields.IsSerializableClass(t))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, nonPublic: true); }
                catch (MissingMethodException) { return value; }
                CopyFields(value, copy, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
