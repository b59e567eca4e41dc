using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A receiver of messages sent to a StaticType channel.
    /// </summary>
    public interface ISubscriber
    {
        string Description { get; set; }
        void Reaction(Message message, params object[] parameters);
    }

    /// <summary>
    /// The registry of the game's services (statics) and of the subscribers of each channel, and
    /// the entry points to the profile's data and to the reference data.
    /// </summary>
    public static class ExtensionsBase
    {
        private static readonly Dictionary<StaticType, object> statics = new Dictionary<StaticType, object>();
        private static readonly Dictionary<StaticType, List<ISubscriber>> subscribers = new Dictionary<StaticType, List<ISubscriber>>();

        /// <summary>
        /// Forgets every service and subscriber, so a new start begins from nothing.
        /// </summary>
        public static void Clear()
        {
            statics.Clear();
            subscribers.Clear();
        }

        public static void Register(StaticType type, object instance)
        {
            statics[type] = instance;
        }

        public static T Instance<T>(this StaticType type)
        {
            return statics.TryGetValue(type, out object instance) && instance is T result ? result : default(T);
        }

        public static void AddSubscriber(StaticType type, ISubscriber subscriber)
        {
            if (!subscribers.TryGetValue(type, out List<ISubscriber> list))
            {
                subscribers[type] = list = new List<ISubscriber>();
            }
            if (!list.Contains(subscriber))
            {
                list.Add(subscriber);
            }
        }

        public static void RemoveSubscriber(StaticType type, ISubscriber subscriber)
        {
            if (subscribers.TryGetValue(type, out List<ISubscriber> list))
            {
                list.Remove(subscriber);
            }
        }

        /// <summary>
        /// The subscribers of a channel at this moment, so that handlers may subscribe or request
        /// pages while a message is delivered.
        /// </summary>
        public static List<ISubscriber> Subscribers(StaticType type)
        {
            return subscribers.TryGetValue(type, out List<ISubscriber> list) ? new List<ISubscriber>(list) : new List<ISubscriber>();
        }

        public static void Reaction(this StaticType type, Message message, params object[] parameters)
        {
            foreach (ISubscriber subscriber in Subscribers(type))
            {
                subscriber.Reaction(message, parameters);
            }
        }

        public static void Event(this StaticType type, Message message, params object[] parameters)
        {
            Reaction(type, message, parameters);
        }

        public static ProfileBase Profile
        {
            get { return Instance<ProfileBase>(StaticType.ProfileCommon); }
        }

        public static T GetDatas<T>(this ReferenceType type) where T : class
        {
            return Profile?.GetDatas<T>(type);
        }

        /// <summary>
        /// The item of that type whose reference id is the one given, or null.
        /// </summary>
        public static T GetData<T>(this ReferenceType type, string id) where T : class
        {
            return GetDatas<DataCollection>(type)?.GetItem<T>(id);
        }

        public static T GetRefs<T>(this ReferenceType type) where T : class
        {
            return References.GetRefs(type) as T;
        }

        public static T GetRef<T>(this ReferenceType type, string id) where T : class
        {
            return References.GetRefs(type)?.Find(id) as T;
        }
    }
}
