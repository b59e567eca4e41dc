using System;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The items of one ReferenceType: those saved, and one for every reference the save lacks,
    /// in the order of the references.
    /// </summary>
    public class DataCollection : Data
    {
        private ReferenceCollection reference;

        public List<Data> Items { get; } = new List<Data>();

        public Action OnChangedCollection;

        protected virtual ReferenceType ReferenceType
        {
            get { return ReferenceType.Resources; }
        }

        public new ReferenceCollection Reference
        {
            get { return reference ?? (reference = References.GetRefs(ReferenceType)); }
        }

        public virtual double EarningPerSecond
        {
            get { return 0; }
        }

        /// <summary>
        /// Extracts the part of the saved profile under the key (or an empty one), then Init.
        /// </summary>
        public void Load(string key, Dictionary<string, object> data)
        {
            Dictionary<string, object> part = data.Extract<Dictionary<string, object>>(key) ?? new Dictionary<string, object>();
            Extract(part);
            Init();
        }

        protected virtual void Extract(Dictionary<string, object> fullData)
        {
            var saved = new Dictionary<string, Dictionary<string, object>>();
            foreach (object item in fullData.Extract<List<object>>("items") ?? new List<object>())
            {
                if (item is Dictionary<string, object> dictionary && dictionary.Extract<string>("referenceId") != null)
                {
                    saved[dictionary.Extract<string>("referenceId")] = dictionary;
                }
            }

            Items.Clear();
            foreach (IReference itemReference in Reference.Items)
            {
                Data data = saved.TryGetValue(itemReference.Id, out Dictionary<string, object> dictionary) ? Create(dictionary) : Create(itemReference);
                data.Owner = this;
                Items.Add(data);
            }
        }

        protected virtual void Init()
        {
        }

        protected virtual Data Create(Dictionary<string, object> dictionary)
        {
            return new Data(dictionary);
        }

        protected virtual Data Create(IReference reference)
        {
            return new Data(Items.Count.ToString(), reference);
        }

        public override Dictionary<string, object> Serialize()
        {
            var items = new List<object>();
            foreach (Data item in Items)
            {
                items.Add(item.Serialize());
            }
            return new Dictionary<string, object> { { "items", items } };
        }

        public T GetItem<T>(string id) where T : class
        {
            return Items.Find(x => x.ReferenceId == id) as T;
        }

        public override void Send()
        {
            OnChangedCollection?.Invoke();
        }
    }
}
