using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// One entry of the reference data.
    /// </summary>
    public interface IReference
    {
        string Id { get; }
    }

    /// <summary>
    /// The fields of a reference dictionary (see DataBonusesFarm.GetBaseDict) that the game reads:
    /// id, type (the class code of References.Create), order, icon and name.
    /// </summary>
    public class ReferenceBase : IReference
    {
        public string Id { get; private set; }
        public long Type { get; private set; }
        public long Order { get; private set; }
        public string Icon { get; private set; }
        public string Name { get; private set; }

        public ReferenceBase(Dictionary<string, object> data)
        {
            Id = data.Extract<string>("id");
            Type = data.Extract<long>("type");
            Order = data.Extract<long>("order");
            Icon = data.Extract<string>("icon") ?? "";
            Name = data.Extract<string>("name") ?? "";
        }

        /// <summary>
        /// Called when a data item is made for this reference; prices that grow with their item
        /// take the item here.
        /// </summary>
        public virtual void Attach(Data data)
        {
        }
    }

    /// <summary>
    /// The value a resource, bool, string or long starts with.
    /// </summary>
    public class ReferenceValue : ReferenceBase
    {
        public double Number { get; private set; }
        public bool Flag { get; private set; }
        public string Text { get; private set; }

        public ReferenceValue(Dictionary<string, object> data) : base(data)
        {
            data.TryGetValue("value", out object value);
            Number = value is long || value is double ? System.Convert.ToDouble(value) : 0;
            Flag = value is bool flag && flag;
            Text = value as string ?? "";
        }
    }
}
