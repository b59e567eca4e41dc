using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A list of references: a section of the reference data, a bonus's grades, a box's rewards.
    /// </summary>
    public class ReferenceCollection : ReferenceBase
    {
        public List<IReference> Items { get; } = new List<IReference>();

        public ReferenceCollection(Dictionary<string, object> data) : base(data)
        {
            Save(References.CreateAll(data.Extract<List<object>>("items")));
        }

        public ReferenceCollection(List<object> items) : base(new Dictionary<string, object>())
        {
            Save(References.CreateAll(items));
        }

        public IReference CreateItem(Dictionary<string, object> data)
        {
            return References.Create(data);
        }

        /// <summary>
        /// Replaces the items.
        /// </summary>
        public void Save(List<IReference> items)
        {
            Items.Clear();
            Items.AddRange(items);
        }

        public IReference Find(string id)
        {
            return Items.Find(x => x.Id == id);
        }

        /// <summary>
        /// One of the weighted items, picked with odds in proportion to their weights.
        /// </summary>
        public ReferenceRewardWeight GetOne()
        {
            long total = 0;
            foreach (IReference item in Items)
            {
                total += ((ReferenceRewardWeight)item).Weight;
            }
            double pick = ExtensionMethods.Random.NextDouble() * total;
            foreach (IReference item in Items)
            {
                pick -= ((ReferenceRewardWeight)item).Weight;
                if (pick < 0)
                {
                    return (ReferenceRewardWeight)item;
                }
            }
            return (ReferenceRewardWeight)Items[Items.Count - 1];
        }
    }
}
