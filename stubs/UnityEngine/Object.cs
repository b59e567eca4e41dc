// Stand-in for UnityEngine's Object: identity, names, deferred Destroy, Instantiate and "fake null".
namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        int id = ++nextId;
        string objName = "";
        internal bool destroyed;       // really gone: compares equal to null
        internal bool pendingDestroy;  // Destroy was called, takes effect at end of frame
        internal bool dying;           // being torn down right now

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;

        public int GetInstanceID() => id;

        public static void Destroy(Object obj) => Lifecycle.RequestDestroy(obj);

        /// <summary>
        /// Empty here, unlike Unity, where it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        /// <summary>
        /// worldPositionStays is ignored here; Unity uses it to keep the clone's world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Instantiate(original, parent);

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }
}
