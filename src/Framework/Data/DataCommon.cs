using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// One saved value of the profile.
    /// </summary>
    public class DataValue<T> : Data
    {
        public T Value { get; private set; }

        public DataValue(string id, IReference reference, T value) : base(id, reference)
        {
            Value = value;
        }

        public DataValue(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<T>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["value"] = Value;
            return data;
        }

        public void Set(T value)
        {
            Value = value;
            Send();
        }
    }

    /// <summary>
    /// An amount the player holds: gold, gems, seeds, experience, time stamps.
    /// </summary>
    public class DataResource : DataValue<double>
    {
        public DataResource(string id, IReference reference) : base(id, reference, ((ReferenceValue)reference).Number)
        {
        }

        public DataResource(Dictionary<string, object> data) : base(data)
        {
        }

        public void Increment(double value)
        {
            Set(Value + value);
        }
    }

    public class DataBool : DataValue<bool>
    {
        public DataBool(string id, IReference reference) : base(id, reference, ((ReferenceValue)reference).Flag)
        {
        }

        public DataBool(Dictionary<string, object> data) : base(data)
        {
        }
    }

    public class DataString : DataValue<string>
    {
        public DataString(string id, IReference reference) : base(id, reference, ((ReferenceValue)reference).Text)
        {
        }

        public DataString(Dictionary<string, object> data) : base(data)
        {
        }
    }

    public class DataLong : DataValue<long>
    {
        public DataLong(string id, IReference reference) : base(id, reference, (long)((ReferenceValue)reference).Number)
        {
        }

        public DataLong(Dictionary<string, object> data) : base(data)
        {
        }
    }

    public class DataResources : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Resources;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataResource(dictionary);
        protected override Data Create(IReference reference) => new DataResource(Items.Count.ToString(), reference);
    }

    public class DataBools : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Bools;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataBool(dictionary);
        protected override Data Create(IReference reference) => new DataBool(Items.Count.ToString(), reference);
    }

    public class DataStrings : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Strings;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataString(dictionary);
        protected override Data Create(IReference reference) => new DataString(Items.Count.ToString(), reference);
    }

    public class DataLongs : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Longs;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataLong(dictionary);
        protected override Data Create(IReference reference) => new DataLong(Items.Count.ToString(), reference);
    }
}
