// Stand-in for UnityEngine's GameObject: a named, activatable holder of components with a RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal sealed class AssetMarker { }
        internal static readonly AssetMarker Asset = new AssetMarker();

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;
        readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Asset)
        {
            SceneRegistry.AddRoot(this);
        }

        // Builds an object outside the scene (an asset: prefab part or clone under construction).
        internal GameObject(string name, AssetMarker asset)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, whereas Unity gives a
            // GameObject created from script a plain Transform.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
        }

        public Transform transform => rectTransform;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; t != null; t = t.parentT)
                    if (!t.go.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (inScene) Lifecycle.RefreshTree(this);
        }

        internal void SetActiveSilently(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: invalid component type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return rectTransform;
            var c = (Component)Activator.CreateInstance(componentType, nonPublic: true);
            Attach(c);
            if (inScene)
            {
                SceneRegistry.Register(c);
                if (c is MonoBehaviour mb) Lifecycle.Refresh(mb);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t) list.Add(t);
            foreach (var child in rectTransform.children) child.go.Collect(list, includeInactive);
        }
    }
}
