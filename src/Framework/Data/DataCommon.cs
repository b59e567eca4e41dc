using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// An amount the player holds: gold, gems, seeds, experience, time stamps.
    /// </summary>
    public class DataResource : Data
    {
        public double Value { get; private set; }

        public DataResource(string id, IReference reference) : base(id, reference)
        {
            Value = ((ReferenceValue)reference).Number;
        }

        public DataResource(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<double>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["value"] = Value;
            return data;
        }

        public void Increment(double value)
        {
            Value += value;
            Send();
        }

        public void Set(double value)
        {
            Value = value;
            Send();
        }

        public override bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            Increment(count);
            return true;
        }
    }

    public class DataBool : Data
    {
        public bool Value { get; private set; }

        public DataBool(string id, IReference reference) : base(id, reference)
        {
            Value = ((ReferenceValue)reference).Flag;
        }

        public DataBool(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<bool>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["value"] = Value;
            return data;
        }

        public void Set(bool value)
        {
            Value = value;
            Send();
        }
    }

    public class DataString : Data
    {
        public string Value { get; private set; }

        public DataString(string id, IReference reference) : base(id, reference)
        {
            Value = ((ReferenceValue)reference).Text;
        }

        public DataString(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<string>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["value"] = Value;
            return data;
        }

        public void Set(string value)
        {
            Value = value;
            Send();
        }
    }

    public class DataLong : Data
    {
        public long Value { get; private set; }

        public DataLong(string id, IReference reference) : base(id, reference)
        {
            Value = (long)((ReferenceValue)reference).Number;
        }

        public DataLong(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<long>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["value"] = Value;
            return data;
        }

        public void Set(long value)
        {
            Value = value;
            Send();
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
