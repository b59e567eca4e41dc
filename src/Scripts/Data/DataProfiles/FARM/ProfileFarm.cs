/*
 * Farm game profile. It owns one instance of each farm data collection, hands them to the base
 * profile, loads and saves each under its own key, and resolves GetDatas requests by reference
 * type. Deserealize loads the collections in a fixed order and calls Loaded only after all of them
 * are in place.
 */
using System.Collections.Generic;

namespace CyreLor.FARM
{
    public class ProfileFarm : ProfileBase
    {
        /// <summary>
        /// Each collection is assigned only here, so references returned by GetDatas stay the same
        /// for the profile's lifetime.
        /// </summary>
        DataPlants plants = new DataPlants();
        DataSlotsFarm slots = new DataSlotsFarm();
        DataTimeBonuses timeBonuses = new DataTimeBonuses();
        DataBonusesFarm bonuses = new DataBonusesFarm();
        DataPurchases purchases = new DataPurchases();
        DataActions actions = new DataActions();
        DataTimeWarpsFarm timeWarps = new DataTimeWarpsFarm();
        DataLootBoxesFarm lootBoxes = new DataLootBoxesFarm();
        DataSilos silos = new DataSilos();
        DataRewardsCounter daily = new DataRewardsCounter();
        DataFarm farm = new DataFarm();
       

        protected override List<DataCollection> GetCollections()
        {
            // Appends the farm collections to the list the base profile returns.
            var result = base.GetCollections();
            result.Add(plants);
            result.Add(slots);
            result.Add(timeBonuses);
            result.Add(actions);
            result.Add(timeWarps);
            result.Add(bonuses);
            result.Add(purchases);
            result.Add(lootBoxes);
            result.Add(silos);
            result.Add(farm);
            result.Add(daily);            

            return result;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
                   
            // Each key matches the one written in Serialize.
            plants.Load("plants", data);
            slots.Load("slots", data);
            timeBonuses.Load("timeBonuses", data);
            actions.Load("actions", data);
            timeWarps.Load("timeWarps", data);
            bonuses.Load("bonuses", data);
            purchases.Load("purchases", data);
            lootBoxes.Load("lootBoxes", data);
            silos.Load("silos", data);
            farm.Load("farm", data);
            daily.Load("daily", data);
            // Loaded runs after every collection has loaded, so anything it triggers can read any
            // of them.
            Loaded();
        }

        /// <summary>
        /// Maps a reference type to its collection. The as T cast yields null when the collection
        /// is not a T, and unmatched types fall through to the base profile.
        /// </summary>
        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Plants:
                    return plants as T;
                case ReferenceType.Slots:
                    return slots as T;
                case ReferenceType.TimeBonuses:
                    return timeBonuses as T;
                case ReferenceType.Purchases:
                    return purchases as T;
                case ReferenceType.PermatentBonuses:
                    return bonuses as T;
                case ReferenceType.Actions:
                    return actions as T;
                case ReferenceType.TimeWarps:
                    return timeWarps as T;
                case ReferenceType.LootBox:
                    return lootBoxes as T;
                case ReferenceType.Silos:
                    return silos as T;
                case ReferenceType.Farm:
                    return farm as T;
                // RewardsCounter maps to the field named daily.
                case ReferenceType.RewardsCounter:
                    return daily as T;
            }
            return base.GetDatas<T>(type);
        }
        
        public override Dictionary<string, object> Serialize()
        {
            // Writes the same keys Deserealize reads. The write order differs from the load order,
            // but each collection is found by key.
            Dictionary<string, object> data = base.Serialize();
            data["timeBonuses"] = timeBonuses.Serialize();
            data["bonuses"] = bonuses.Serialize();
            data["purchases"] = purchases.Serialize();
            data["plants"] = plants.Serialize();
            data["slots"] = slots.Serialize();
            data["actions"] = actions.Serialize();
            data["timeWarps"] = timeWarps.Serialize();
            data["lootBoxes"] = lootBoxes.Serialize();
            data["silos"] = silos.Serialize();     
            data["farm"] = farm.Serialize();
            data["daily"] = daily.Serialize();

            return data;
        }

        protected override void Loaded()
        {
            base.Loaded();
        }
    }

}
