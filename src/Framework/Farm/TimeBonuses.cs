using System;
using System.Collections;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A bonus that holds for a while (sun, rain): its settings, among them its Duration, and the
    /// price that starts it.
    /// </summary>
    public class ReferenceTimeBonus : ReferenceBase
    {
        public Settings Settings { get; private set; }
        public IPrice Price { get; private set; }

        public ReferenceTimeBonus(Dictionary<string, object> data) : base(data)
        {
            Settings = new Settings(data.Extract<Dictionary<string, object>>("settings"));
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
        }
    }

    /// <summary>
    /// The time bonuses; while one is in force the collection watches the clock for its end.
    /// </summary>
    public class DataTimeBonuses : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.TimeBonuses;
        protected override Data Create(Dictionary<string, object> dictionary) => new DataTimeBonus(dictionary);
        protected override Data Create(IReference reference) => new DataTimeBonus(Items.Count.ToString(), reference);

        protected override void Init()
        {
            base.Init();
            StaticType.Coroutines.Instance<ICoroutines>()?.StartStaticCoroutine(this, WatchEnds());
        }

        private IEnumerator WatchEnds()
        {
            while (true)
            {
                foreach (DataTimeBonus bonus in Items)
                {
                    bonus.CheckEnd();
                }
                yield return null;
            }
        }
    }

    public class DataTimeBonus : Data
    {
        private double endTime;
        private bool inForce;

        public new ReferenceTimeBonus Reference => (ReferenceTimeBonus)base.Reference;

        public DataTimeBonus(string id, IReference reference) : base(id, reference)
        {
        }

        public DataTimeBonus(Dictionary<string, object> data) : base(data)
        {
        }

        /// <summary>
        /// The seconds the bonus still holds, counting down on the clock to 0.
        /// </summary>
        public Clamper Left
        {
            get
            {
                float duration = Reference.Settings[SettingName.Duration].current;
                return new Clamper(0, duration, (float)Math.Max(0, Math.Min(duration, endTime - ExtensionMethods.CurrentTime())));
            }
        }

        /// <summary>
        /// The setting's value while the bonus holds, else 0.
        /// </summary>
        public float GetBonus(SettingName name)
        {
            return Left.current > 0 ? Reference.Settings[name].current : 0;
        }

        /// <summary>
        /// Pays the bonus's price; once paid the bonus holds for its Duration.
        /// </summary>
        public override bool Buy(IPayer payer, bool ads, Action<bool> callback)
        {
            return Reference.Price.Pay(payer, paid =>
            {
                if (paid)
                {
                    endTime = ExtensionMethods.CurrentTime() + Reference.Settings[SettingName.Duration].current;
                    inForce = true;
                    Send();
                }
                callback?.Invoke(paid);
            });
        }

        /// <summary>
        /// Tells the listeners once when the bonus has run out.
        /// </summary>
        internal void CheckEnd()
        {
            if (inForce && Left.current <= 0)
            {
                inForce = false;
                Send();
            }
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            endTime = data.Extract<double>("endTime");
            inForce = Left.current > 0;
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["endTime"] = endTime;
            return data;
        }
    }
}
