/*
 * Permanent bonuses: the reference data for the bonus list, for each bonus and for each grade, and
 * the player's DataPermanentBonus, which records the grade owned. A grade is found by matching its
 * "grade" value against the owned level, so CurrentGrade and NextGrade are null where no grade has
 * that level, for instance past the last one. SummaryInfo joins these with the time bonuses: for
 * one setting it adds up the current grade of every permanent bonus and the bonus of every time
 * bonus in the profile.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class ReferenceBonusesFarm : ReferenceCollection
    {
        public int ShopItemsCount { get; private set; }
        public List<double> SlotProfitsStartValue { get; private set; }
        public double SeedsIncomeCoefficient { get; private set; }

        public ReferenceBonusesFarm(Dictionary<string, object> data) : base(data)
        {
            ShopItemsCount = data.Extract<int>("shopItemsCount");
            SlotProfitsStartValue = data.ExtractList<double>("slotProfitsStartValue");
            SeedsIncomeCoefficient = data.Extract<double>("seedsIncomeCoefficient");
        }
    }

    /// <summary>
    /// A permanent bonus and its grades; a bonus tied to a slot acts on the slot of its group.
    /// </summary>
    public class ReferenceBonusFarm : ReferenceBase
    {
        public ReferenceCollection Grades { get; private set; }
        public bool SlotAttachment { get; private set; }
        public int SlotGroup { get; private set; }
        public bool Dynamic { get; private set; }

        public ReferenceBonusFarm(Dictionary<string, object> data) : base(data)
        {
            // Grades come from the "grades" list. Their order in the list does not matter, since
            // lookups go by level.
            Grades = new ReferenceCollection(data.Extract<List<object>>("grades"));
            SlotAttachment = data.Extract<bool>("slotAttachment");
            SlotGroup = data.Extract<int>("slotGroup");
            Dynamic = data.Extract<bool>("dynamic");
        }
    }

    /// <summary>
    /// One grade of a bonus: its level, what it gives and what it costs.
    /// </summary>
    public class ReferenceBonusGrade : ReferenceBase
    {
        public long Level { get; private set; }
        public Settings Settings { get; private set; }
        public IPrice Price { get; private set; }

        public ReferenceBonusGrade(Dictionary<string, object> data) : base(data)
        {
            // The level comes from the "grade" key, the same key DataPermanentBonus saves its
            // owned grade under.
            Level = data.Extract<long>("grade");
            Settings = new Settings(data.Extract<Dictionary<string, object>>("settings"));
            Price = (IPrice)References.Create(data.Extract<Dictionary<string, object>>("price"));
        }
    }

    public class DataPermanentBonuses : DataCollection
    {
    }

    /// <summary>
    /// The grade the player has of a bonus; grade 0 is the free base level.
    /// </summary>
    public class DataPermanentBonus : Data
    {
        public long Grade { get; set; }

        public DataPermanentBonus(string id, IReference reference) : base(id, reference)
        {
        }

        public DataPermanentBonus(Dictionary<string, object> data) : base(data)
        {
        }

        private List<IReference> Grades => ((ReferenceBonusFarm)Reference).Grades.Items;

        public ReferenceBonusGrade CurrentGrade => GradeAt(Grade);

        public ReferenceBonusGrade NextGrade => GradeAt(Grade + 1);

        private ReferenceBonusGrade GradeAt(long level)
        {
            // This is a linear search by Level. Several grades with the same level give the first
            // of them, and none gives null.
            return (ReferenceBonusGrade)Grades.Find(x => ((ReferenceBonusGrade)x).Level == level);
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            // A save without "grade" reads as 0, the free base level.
            Grade = data.Extract<long>("grade");
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();
            data["grade"] = Grade;
            return data;
        }

        /// <summary>
        /// Raises the bonus by count grades.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer, long count = 1)
        {
            // The price argument is not used. With count 2, a bonus at grade 1 goes to grade 3,
            // and Send follows the change so listeners see the new grade.
            Grade += count;
            Send();
            return true;
        }
    }

    /// <summary>
    /// What every bonus in force adds up to, for one setting.
    /// </summary>
    public interface ISummaryInfo
    {
        Summary GetSummary(SettingName name);
    }

    public class Summary
    {
        /// <summary>
        /// Starts at 0, and GetSummary only ever adds to it.
        /// </summary>
        public double Bonus { get; set; }
    }

    public class SummaryInfo : ISummaryInfo
    {
        public Summary GetSummary(SettingName name)
        {
            var summary = new Summary();
            // Every item of the PermatentBonuses collection is cast to DataPermanentBonus, and a
            // missing collection counts as empty. A bonus whose grade has no matching reference
            // adds 0.
            foreach (Data data in ReferenceType.PermatentBonuses.GetDatas<DataCollection>()?.Items ?? new List<Data>())
            {
                summary.Bonus += ((DataPermanentBonus)data).CurrentGrade?.Settings[name].current ?? 0;
            }
            foreach (Data data in ReferenceType.TimeBonuses.GetDatas<DataCollection>()?.Items ?? new List<Data>())
            {
                // Time bonuses add their GetBonus on top, so the result is a plain sum: grades
                // giving 0.1 and 0.05 plus a time bonus of 0.2 make 0.35.
                summary.Bonus += ((DataTimeBonus)data).GetBonus(name);
            }
            return summary;
        }
    }
}
