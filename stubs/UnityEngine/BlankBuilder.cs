// Stand-in for Unity prefabs: builds an asset hierarchy in code and fills empty serialized fields with blank children.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class BlankBuilder
    {
        const int MaxDepth = 8;

        /// <summary>
        /// Each built root carries an Image plus the requested component; a Unity prefab holds only
        /// what its asset defines and fills no null fields.
        /// </summary>
        internal static GameObject Build(Type componentType, string name)
        {
            var root = new GameObject(name, GameObject.Asset);
            root.AddComponent<Image>();
            var component = root.AddComponent(componentType);
            if (component != null) Fill(component, root.transform, new HashSet<Type> { componentType }, 0);
            return root;
        }

        // Fills null serialized fields of a component or [Serializable] value; new children go under `under`.
        static void Fill(object target, Transform under, HashSet<Type> path, int depth)
        {
            // Filling stops past depth 8, and path holds the types on the current chain, so a type
            // that contains itself is filled only once per chain.
            if (depth > MaxDepth) return;
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        var c = MakeComponent(type, f.Name, under, path, depth);
                        if (c != null) f.SetValue(target, c);
                    }
                    else if (type == typeof(GameObject))
                        f.SetValue(target, Child(f.Name, under));
                    else if (SerializedFields.IsSerializableClass(type) && !path.Contains(type))
                    {
                        try { value = Activator.CreateInstance(type, nonPublic: true); }
                        catch (MissingMethodException) { continue; }
                        f.SetValue(target, value);
                        FillNested(value, under, path, depth);
                    }
                }
                else if (SerializedFields.IsSerializableClass(type) && !(value is UnityEventBase) && !path.Contains(type))
                    FillNested(value, under, path, depth);
            }
        }

        static void FillNested(object value, Transform under, HashSet<Type> path, int depth)
        {
            var type = value.GetType();
            if (!path.Add(type)) return;
            Fill(value, under, path, depth + 1);
            path.Remove(type);
        }

        static Component MakeComponent(Type fieldType, string name, Transform under, HashSet<Type> path, int depth)
        {
            // Abstract TMP_Text and Graphic fields get a TextMeshProUGUI and an Image; other
            // abstract or base component types stay null.
            var type = fieldType == typeof(TMP_Text) ? typeof(TextMeshProUGUI)
                : fieldType == typeof(Graphic) ? typeof(Image)
                : fieldType;
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            var child = Child(name, under);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                child.AddComponent<Image>();
                return child.transform;
            }
            Component component;
            // Buttons and Toggles also get an Image and a child named Text that holds a
            // TextMeshProUGUI.
            if (typeof(Button).IsAssignableFrom(type) || typeof(Toggle).IsAssignableFrom(type))
            {
                child.AddComponent<Image>();
                component = child.AddComponent(type);
                Child("Text", child.transform).AddComponent<TextMeshProUGUI>();
            }
            else component = child.AddComponent(type);
            if (component != null && !SerializedFields.IsEngineType(type) && path.Add(type))
            {
                Fill(component, child.transform, path, depth + 1);
                path.Remove(type);
            }
            return component;
        }

        static GameObject Child(string name, Transform under)
        {
            var go = new GameObject(name, GameObject.Asset);
            go.transform.SetParent(under, false);
            return go;
        }
    }
}
