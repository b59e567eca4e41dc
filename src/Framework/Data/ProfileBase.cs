using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The player's profile: the common collections every mode has, and the payer of every price.
    /// Modes add their own collections by overriding the virtual members.
    /// </summary>
    public class ProfileBase : IPayer
    {
        private readonly DataResources resources = new DataResources();
        private readonly DataBools bools = new DataBools();
        private readonly DataStrings strings = new DataStrings();
        private readonly DataLongs longs = new DataLongs();

        protected virtual List<DataCollection> GetCollections()
        {
            return new List<DataCollection> { resources, bools, strings, longs };
        }

        public virtual void Deserealize(Dictionary<string, object> data)
        {
            resources.Load("resources", data);
            bools.Load("bools", data);
            strings.Load("strings", data);
            longs.Load("longs", data);
        }

        public virtual T GetDatas<T>(ReferenceType type) where T : class
        {
            switch (type)
            {
                case ReferenceType.Resources:
                    return resources as T;
                case ReferenceType.Bools:
                    return bools as T;
                case ReferenceType.Strings:
                    return strings as T;
                case ReferenceType.Longs:
                    return longs as T;
            }
            return null;
        }

        public virtual Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "resources", resources.Serialize() },
                { "bools", bools.Serialize() },
                { "strings", strings.Serialize() },
                { "longs", longs.Serialize() }
            };
        }

        /// <summary>
        /// Tells the subscribers of the profile and of the UI, each once, that every collection is
        /// loaded.
        /// </summary>
        protected virtual void Loaded()
        {
            List<ISubscriber> receivers = ExtensionsBase.Subscribers(StaticType.ProfileCommon);
            foreach (ISubscriber subscriber in ExtensionsBase.Subscribers(StaticType.UI))
            {
                if (!receivers.Contains(subscriber))
                {
                    receivers.Add(subscriber);
                }
            }
            foreach (ISubscriber subscriber in receivers)
            {
                subscriber.Reaction(Message.ProfileLoaded, this);
            }
        }
    }
}
