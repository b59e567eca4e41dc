using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor.FARM;

namespace CyreLor
{
    public class ReferenceSilos : ReferenceCollection
    {
        public string SiloIconsPath { get; private set; }

        public ReferenceSilos(Dictionary<string, object> data) : base(data)
        {
            SiloIconsPath = data.Extract<string>("siloIconsPath");
        }
    }

    /// <summary>
    /// A level of the silo: how many minutes of income it holds (Period), how many that is more
    /// than the level before (Delta), its price, and whether it is a new look (LevelUp).
    /// </summary>
    public class ReferenceSilo : ReferenceBase
    {
        public bool LevelUp { get; private set; }
        public int Period { get; private set; }
        public int Delta { get; private set; }
        public IPrice Price { get; private set; }

        public ReferenceSilo(Dictionary<string, object> data) : base(data)
        {
            LevelUp = data.Extract<bool>("levelUp");
            Period = data.Extract<int>("period");
            Delta = data.Extract<int>("delta");
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
        }
    }

    public class DataSilo : Data
    {
        public new ReferenceSilo Reference => (ReferenceSilo)base.Reference;

        public DataSilo(string id, IReference reference) : base(id, reference)
        {
        }

        public DataSilo(Dictionary<string, object> data) : base(data)
        {
        }
    }

    /// <summary>
    /// The silo: once received, it fills with the farm's income while the player is away, up to
    /// its level's period, until collected.
    /// </summary>
    public class DataSilos : DataCollection, ISubscriber
    {
        private double savedAt;
        private bool idleShown;

        public bool SiloReceived { get; set; }
        public int CurrentLevel { get; private set; }
        public double IdleProfit { get; private set; }

        public Action OnIdle;
        public Action OnCollected;
        public Action OnLevelBought;

        public string Description { get; set; }

        protected override ReferenceType ReferenceType => ReferenceType.Silos;

        public new ReferenceSilos Reference => (ReferenceSilos)base.Reference;

        public DataSilos()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        protected override Data Create(Dictionary<string, object> dictionary) => new DataSilo(dictionary);

        protected override Data Create(IReference reference) => new DataSilo(Items.Count.ToString(), reference);

        public DataSilo CurrentSilo => (DataSilo)Items[CurrentLevel];

        public DataSilo NextSilo => MaxLevel ? null : (DataSilo)Items[CurrentLevel + 1];

        public bool MaxLevel => CurrentLevel >= Items.Count - 1;

        /// <summary>
        /// How many new looks (LevelUp levels) the silo has had; the first level is grade 0.
        /// </summary>
        public int CurrentGrade
        {
            get
            {
                int grade = -1;
                for (int i = 0; i <= CurrentLevel && i < Items.Count; i++)
                {
                    grade += ((DataSilo)Items[i]).Reference.LevelUp ? 1 : 0;
                }
                return Math.Max(0, grade);
            }
        }

        protected override void Extract(Dictionary<string, object> fullData)
        {
            base.Extract(fullData);
            SiloReceived = fullData.Extract<bool>("received");
            CurrentLevel = fullData.Extract<int>("level");
            IdleProfit = fullData.Extract<double>("idleProfit");
            savedAt = fullData.Extract<double>("savedAt");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["received"] = SiloReceived;
            data["level"] = (long)CurrentLevel;
            data["idleProfit"] = IdleProfit;
            data["savedAt"] = ExtensionMethods.CurrentTime();
            return data;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.ProfileLoaded)
            {
                StaticType.Coroutines.Instance<ICoroutines>()?.StartStaticCoroutine(this, Fill());
            }
        }

        /// <summary>
        /// Once the farm has taken the whole profile, the time since the last save fills the silo
        /// at the farm's income per second; the views are told once, after they are up, that there
        /// is something to collect.
        /// </summary>
        private IEnumerator Fill()
        {
            yield return null;
            if (SiloReceived && savedAt > 0)
            {
                double perSecond = ReferenceType.Slots.GetDatas<DataSlotsFarm>().EarningPerSecond;
                double capacity = perSecond * CurrentSilo.Reference.Period * 60;
                IdleProfit = Math.Min(capacity, IdleProfit + perSecond * Math.Max(0, ExtensionMethods.CurrentTime() - savedAt));
            }
            while (true)
            {
                if (IdleProfit > 0 && !idleShown)
                {
                    idleShown = true;
                    OnIdle?.Invoke();
                }
                yield return null;
            }
        }

        public void Collect(int coeff)
        {
            ReferenceType.Farm.GetDatas<DataFarm>().AddGold(IdleProfit * coeff);
            IdleProfit = 0;
            idleShown = false;
            OnCollected?.Invoke();
            Send();
        }

        public void Buy(IPayer payer)
        {
            if (MaxLevel || !NextSilo.Reference.Price.Pay(payer, null, 1))
            {
                return;
            }
            CurrentLevel++;
            OnLevelBought?.Invoke();
            Send();
        }
    }
}
