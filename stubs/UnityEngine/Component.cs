// Stand-in for UnityEngine's Component: something attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        // Copies engine-side state (not user fields) from a same-typed component during Instantiate.
        internal virtual void CopyStateFrom(Component source, Cloner cloner) { }
    }
}
