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
    /// The fields every reference dictionary has (see DataBonusesFarm.GetBaseDict): id, type (the
    /// class code of References.Create), order, icon, name, prefab and description.
    /// </summary>
    public class ReferenceBase : IReference
    {
        public string Id { get; private set; }
        public long Type { get; private set; }
        public long Order { get; private set; }
        public string Icon { get; private set; }
        public string Name { get; private set; }
        public string Prefab { get; private set; }
        public string Description { get; private set; }

        public ReferenceBase(Dictionary<string, object> data)
        {
            Id = data.Extract<string>("id");
            Type = data.Extract<long>("type");
            Order = data.Extract<long>("order");
            Icon = data.Extract<string>("icon") ?? "";
            Name = data.Extract<string>("name") ?? "";
            Prefab = data.Extract<string>("prefab") ?? "";
            Description = data.Extract<string>("description") ?? "";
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
