/*
 * Ranks come from the reference section Ranks and the player's total from the resource
 * resources.experience. Current picks the rank that total has reached, and ReferenceRank.Expa
 * gives progress toward the next rank. RankSystem records the reached level when the profile loads
 * and rechecks it after each change of experience. For each newly reached rank it pays the rewards
 * and broadcasts RankUp to the subscribers registered under StaticType.RankSystem.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    public interface IRank
    {
        int Level { get; }
        RankExperience Expa { get; }
        ReferenceCollection Rewards { get; }
    }

    public interface IRankSystem
    {
        IRank Current { get; }
        void AddSubscriber(ISubscriber subscriber);
        void RemoveSubscriber(ISubscriber subscriber);
    }

    /// <summary>
    /// How far the experience has come from the rank's threshold to the next one.
    /// </summary>
    public class RankExperience
    {
        public float Percent { get; set; }
    }

    /// <summary>
    /// A level of the player: the experience it starts at and the rewards paid on reaching it.
    /// </summary>
    public class ReferenceRank : ReferenceBase, IRank
    {
        public int Level { get; private set; }
        public double Experience { get; private set; }
        public ReferenceCollection Rewards { get; private set; }

        public ReferenceRank(Dictionary<string, object> data) : base(data)
        {
            Level = data.Extract<int>("level");
            Experience = data.Extract<double>("experience");
            Rewards = new ReferenceCollection(data.Extract<List<object>>("rewards"));
        }

        public RankExperience Expa
        {
            get
            {
                // Progress is measured against the rank one level up. With no rank above, the rank
                // counts as full and Percent is 1.
                ReferenceRank next = RankSystem.Ranks.Find(x => x.Level == Level + 1);
                double experience = RankSystem.Experience?.Value ?? 0;
                // Example: this rank at 100, the next at 300 and experience 250 give
                // (250-100)/(300-100) = 0.75. The result is clamped to 0..1, so experience below
                // this rank's threshold gives 0.
                return new RankExperience { Percent = next == null ? 1f : (float)Math.Max(0, Math.Min(1, (experience - Experience) / (next.Experience - Experience))) };
            }
        }
    }

    /// <summary>
    /// The player's level, read from resources.experience against the section Ranks. On reaching a
    /// level its rewards are paid and its subscribers get RankUp with the new rank.
    /// </summary>
    public class RankSystem : IRankSystem, ISubscriber
    {
        private int level;

        public string Description { get; set; }

        public RankSystem()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        internal static List<ReferenceRank> Ranks
        {
            // The list is rebuilt and cast item by item on every read, so an item in the section
            // that is not a ReferenceRank throws InvalidCastException.
            get { return References.Section("Ranks").Items.ConvertAll(x => (ReferenceRank)x); }
        }

        internal static DataResource Experience
        {
            get { return ReferenceType.Resources.GetData<DataResource>("resources.experience"); }
        }

        public IRank Current
        {
            get
            {
                double experience = Experience?.Value ?? 0;
                List<ReferenceRank> ranks = Ranks;
                // Starts from the first listed rank and keeps the highest level whose threshold
                // the experience has reached, so the section need not be sorted. With thresholds
                // 0, 100 and 300 and experience 150, the result is the rank at 100.
                ReferenceRank current = ranks[0];
                foreach (ReferenceRank rank in ranks)
                {
                    if (rank.Experience <= experience && rank.Level > current.Level)
                    {
                        current = rank;
                    }
                }
                return current;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            ExtensionsBase.AddSubscriber(StaticType.RankSystem, subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            ExtensionsBase.RemoveSubscriber(StaticType.RankSystem, subscriber);
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.ProfileLoaded)
            {
                // The rank already held at load is stored before the experience handler is
                // attached, so ranks reached in an earlier session do not pay their rewards again.
                level = Current.Level;
                Experience.OnChangedItem += CheckLevel;
            }
        }

        private void CheckLevel()
        {
            // Advances one level per pass, so a jump over several ranks pays each rank's rewards
            // and sends RankUp once per rank, in level order. Each reward must be a
            // ReferencePrice; its amount is added to the resource it names, and a resource id with
            // no data is skipped.
            while (level < Current.Level)
            {
                level++;
                ReferenceRank rank = Ranks.Find(x => x.Level == level);
                foreach (IReference reward in rank.Rewards.Items)
                {
                    var price = (ReferencePrice)reward;
                    ReferenceType.Resources.GetData<DataResource>(price.ResourceId)?.Increment(price.Amount);
                }
                StaticType.RankSystem.Reaction(Message.RankUp, rank);
            }
        }
    }
}
