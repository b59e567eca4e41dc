/*
 * Keeps the farm's permanent-bonus collection and rebuilds each bonus's table of purchasable
 * grades from formulas in code. Init hooks resource changes, each slot's plant-added event and UI
 * messages, then runs GenerateGrades once with every slot table included. Later runs happen when a
 * plant is added, on every Send and after a season reset. GenerateGrades writes grade tables for
 * fixed bonus ids, updates two action rewards, and rebuilds the shop list of upcoming grades
 * sorted by price. New affordable shop entries, or entries that just became affordable on a
 * resource change, raise a single ShopNotification to the UI.
 */
using CyreLor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyreLor.FARM
{
    public class DataBonusesFarm : DataPermanentBonuses, ISubscriber
    {

        /// <summary>
        /// Rebuilt from scratch by GenerateGrades; holds one entry for every not-yet-reached grade
        /// of each offered bonus, cheapest first.
        /// </summary>
        private List<IShopItemData> shopList = new List<IShopItemData>();

        #pragma warning disable CS0414

        /// <summary>
        /// Set when a shop notification is due and cleared right after it is sent, so it is only
        /// true inside GenerateGrades or ResourcesChanged.
        /// </summary>
        private bool shopItemsChanged = false;

        private DataResource gold;
        protected override ReferenceType ReferenceType
        {
            get
            {
                return CyreLor.ReferenceType.PermatentBonuses;
            }
        }
        public ReferenceBonusesFarm Reference
        {
            get { return (ReferenceBonusesFarm)base.Reference; }
        }
        /// <summary>
        /// Both levels are persisted under bonusLevelAcceleration and bonusLevelProfits by Extract
        /// and Serialize.
        /// </summary>
        public long BonusLevelAcceleration { get; set; }
        public long BonusLevelProfits { get; set; }
        public List<IShopItemData> ShopList
        {
            get { return shopList; }
        }

        /// <summary>
        /// Looked up on first use and cached for the lifetime of this object.
        /// </summary>
        private DataResource Gold
        {
            get
            {
                if(gold == null)
                {
                    gold = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold");
                }
                return gold;
            }
        }

        /// <summary>
        /// Fixed text; assignments are ignored.
        /// </summary>
        public string Description
        {
            get
            {
                return "DataBonusesFarm";
            }

            set
            {

            }
        }
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataBonusFarm(dictionary);
        }
        /// <summary>
        /// The new item's id is the item count at creation time, so with three items the next one
        /// gets id "3".
        /// </summary>
        protected override Data Create(IReference reference)
        {
            return new DataBonusFarm(Items.Count.ToString(), reference);
        }

        /// <summary>
        /// Reads the same two keys that Serialize writes, so a key name change must be made in both
        /// places.
        /// </summary>
        protected override void Extract(Dictionary<string, object> fullData)
        {
            base.Extract(fullData);
            BonusLevelAcceleration = fullData.Extract<long>("bonusLevelAcceleration");
            BonusLevelProfits = fullData.Extract<long>("bonusLevelProfits");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dict = base.Serialize();
            dict["bonusLevelAcceleration"] = BonusLevelAcceleration;
            dict["bonusLevelProfits"] = BonusLevelProfits;
            return dict;
        }

        protected override void Init()
        {
            base.Init();
            DataResources dataResources = ExtensionsBase.GetDatas<DataResources>(CyreLor.ReferenceType.Resources);
            // Any change to the resource collection re-checks whether a shop entry just became
            // affordable.
            dataResources.OnChangedCollection += ResourcesChanged;
            DataSlotsFarm dataSlots = ExtensionsBase.GetDatas<DataSlotsFarm>(CyreLor.ReferenceType.Slots);

            for (int i = 0; i < dataSlots.Items.Count; i++)
            {
                DataSlotFarm slot = (DataSlotFarm)dataSlots.Items[i];
                // Adding a plant to any slot can make its slot-attached bonuses and slot profits
                // table available, so grades and the shop list are rebuilt.
                slot.OnPlantAdded += () => GenerateGrades();
            }

            // Registers for UI messages; Reaction acts on NextSeason.
            ExtensionsBase.AddSubscriber(CyreLor.StaticType.UI, this);

            // init = true builds the profits tables of all nine slots, filled or not, so each has
            // grades before its first plant is added.
            GenerateGrades(true);

        }

        public override void Send()
        {
            // Grades and the shop list are regenerated before the base send, so each send carries
            // current grades and prices.
            GenerateGrades();
            base.Send();
        }

        #pragma warning restore CS0414

        /// <summary>
        /// Rewrites the grade tables of the farm bonuses from formulas keyed to each bonus's
        /// current Grade, then refreshes two action rewards and rebuilds the shop list. With init
        /// false, only filled slots get their profits table rebuilt.
        /// </summary>
        private void GenerateGrades(bool init = false)
        {
            DataBonusFarm data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.profits");

            // GetBaseDict supplies default keys; each loop pass overwrites id, price, settings and
            // grade on this same dictionary before calling CreateItem.
            Dictionary<string, object> baseDict = GetBaseDict();

            List<IReference> grades = new List<IReference>();

            // Builds ShopItemsCount + 1 grades starting at the current one; with Grade 2 and
            // ShopItemsCount 3 that is grades 2 through 5. Grade 0 is free and grade i costs 50000
            // × 10^(6i) gold, so 5e10 at grade 1 and 5e16 at grade 2.
            for (int i = (int)data.Grade; i < data.Grade + Reference.ShopItemsCount + 1; i++)
            {
                ReferencePriceResource price = new ReferencePriceResource()
                {
                    ResourceType = CyreLor.ReferenceType.Resources,
                    ResourceId = "resources.gold",
                    Amount = i == 0 ? 0 : 50000 * Math.Pow(10, i * 6)
                };

                Settings settings = new Settings();

                // Earning is 2^i − 1, giving 0, 1, 3, 7 for grades 0 to 3.
                float fValue = (float)(Math.Pow(2, i) - 1);

                settings.Set(SettingName.Earning, new Clamper(fValue, fValue, fValue));

                baseDict["id"] = $"pBonus.profits.grade.{i}";
                baseDict["price"] = price.Serialize();
                baseDict["settings"] = settings.Serialize();
                baseDict["grade"] = (long)i;

                grades.Add(data.Reference.Grades.CreateItem(baseDict));
            }
            data.Reference.Grades.Save(grades);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.seeds");


            baseDict = GetBaseDict();

            grades = new List<IReference>();
            int tierCount = 4;
            // Unlike the other tables, seeds always gets the same four grades, 0 to 3, whatever
            // its current grade.
            for (int i = 0; i < tierCount; i++)
            {
                // Grade 0 is free; grade i costs 5e13 × 10^(6i) gold, so grade 1 costs 5e19.
                ReferencePriceResource price = new ReferencePriceResource()
                {
                    ResourceType = CyreLor.ReferenceType.Resources,
                    ResourceId = "resources.gold",
                    Amount = i == 0 ? 0 : 50000000000000 * Math.Pow(10, i * 6)
                };

                Settings settings = new Settings();

                // Weight is 2, 3, 5, 7 for grades 0 to 3; Count in the next step is 0, 1, 2, 2.
                float fValue = 2 + i * 2 - (i > 0 ? 1 : 0);
                settings.Set(SettingName.Weight, new Clamper(fValue, fValue, fValue));
                fValue = i == 0 ? 0 : (i == 1 ? 1 : 2);
                settings.Set(SettingName.Count, new Clamper(fValue, fValue, fValue));

                baseDict["id"] = $"pBonus.seeds.grade.{i}";
                baseDict["price"] = price.Serialize();
                baseDict["settings"] = settings.Serialize();
                baseDict["grade"] = (long)i;

                grades.Add(data.Reference.Grades.CreateItem(baseDict));
            }
            data.Reference.Grades.Save(grades);

            
            DataSlotsFarm dataSlots = ExtensionsBase.GetDatas<DataSlotsFarm>(CyreLor.ReferenceType.Slots);

            // Slots 0 to 8 are addressed by index, so the slot collection must hold at least nine
            // items.
            for (int slotId = 0; slotId < 9; slotId++)
            {
                DataSlotFarm slot = (DataSlotFarm)dataSlots.Items[slotId];
                // Unfilled slots keep the table they already have, except during init when all
                // nine are built.
                if (init || slot.IsFilled)
                {
                    data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, $"pBonus.slot.profits.{slotId}");


                    baseDict = GetBaseDict();

                    grades = new List<IReference>();

                    for (int i = (int)data.Grade; i < data.Grade + Reference.ShopItemsCount + 1; i++)
                    {
                        // Grade 1 costs the slot's SlotProfitsStartValue; grade i ≥ 2 costs that
                        // value × 10^(10 + 3(i − 2)), so with a start value of 100 grade 2 costs
                        // 1e12 and grade 3 costs 1e15.
                        ReferencePriceResource price = new ReferencePriceResource()
                        {
                            ResourceType = CyreLor.ReferenceType.Resources,
                            ResourceId = "resources.gold",
                            Amount = i == 0 ? 0 : (Reference.SlotProfitsStartValue[slotId] * (i == 1 ? 1 : Math.Pow(10, 10 + (i - 2) * 3)))
                        };

                        Settings settings = new Settings();

                        // Earning is 3^i − 1 (0, 2, 8, 26 for grades 0 to 3) and Count is fixed at
                        // 3.
                        float fValue = (float)(Math.Pow(3, i) - 1);

                        settings.Set(SettingName.Earning, new Clamper(fValue, fValue, fValue));
                        settings.Set(SettingName.Count, new Clamper(3, 3, 3));

                        baseDict["id"] = $"pBonus.slot.profits.{slotId}.grade.{i}";
                        baseDict["price"] = price.Serialize();
                        baseDict["settings"] = settings.Serialize();
                        baseDict["grade"] = (long)i;

                        grades.Add(data.Reference.Grades.CreateItem(baseDict));
                    }
                    data.Reference.Grades.Save(grades);
                }
            }

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, $"pBonus.seeds.percent");

            baseDict = GetBaseDict();

            grades = new List<IReference>();

            for (int i = (int)data.Grade; i < data.Grade + Reference.ShopItemsCount + 1; i++)
            {
                // This table is priced in seeds, not gold: 0, then 100, then 1000 × 10^(5(i − 2)),
                // so grade 2 costs 1000 and grade 3 costs 1e8.
                ReferencePriceResource price = new ReferencePriceResource()
                {
                    ResourceType = CyreLor.ReferenceType.Resources,
                    ResourceId = "resources.seeds",
                    Amount = i == 0 ? 0 : (i == 1 ? 100 : (1000 * Math.Pow(10, (i - 2) * 5)))
                };

                Settings settings = new Settings();

                // Weight doubles per grade starting at 1 for grade 0; Count follows the same 0, 1,
                // 2 pattern as the seeds bonus.
                float fValue = (float)Math.Pow(2, i);

                settings.Set(SettingName.Weight, new Clamper(fValue, fValue, fValue));
                settings.Set(SettingName.Count, new Clamper(i == 0 ? 0 : (i == 1 ? 1 : 2), i == 0 ? 0 : (i == 1 ? 1 : 2), i == 0 ? 0 : (i == 1 ? 1 : 2)));

                baseDict["id"] = $"pBonus.seeds.percent.grade.{i}";
                baseDict["price"] = price.Serialize();
                baseDict["settings"] = settings.Serialize();
                baseDict["grade"] = (long)i;

                grades.Add(data.Reference.Grades.CreateItem(baseDict));
            }
            data.Reference.Grades.Save(grades);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, $"pBonus.seeds.profits");

            // lastLevel counts only the tiers actually emitted, so stored grade numbers stay
            // contiguous while i skips values; the loop starts at the i of the stored grade, one
            // more for each skipped value below it (grade 6 is i = 7, grade 10 is i = 12).
            long lastLevel = data.Grade - 1;
            // (Grade − 2) / 4 truncates toward zero, so grades 0 to 5 start at i equal to the
            // grade.
            int first = (int)data.Grade + ((int)data.Grade - 2) / 4;
            baseDict = GetBaseDict();

            grades = new List<IReference>();

            for (int i = first; i < first + Reference.ShopItemsCount + 1; i++)
            {
                // j is the step inside a block of five i values and tier is the block number,
                // starting at 1. For i = 0, C# gives j = −1, but every value below has its own i
                // == 0 case.
                int j = (i - 1) % 5;
                if (j == 0 && i > 1)
                {
                    continue;
                }
                lastLevel++;
                int tier = (i - 1) / 5 + 1;
                // Price in seeds is 10 at i = 1 and 10^(5·tier + j − 2) otherwise: i = 2 costs
                // 1e4, i = 5 costs 1e7, and i = 7 (tier 2, j = 1) costs 1e9.
                ReferencePriceResource price = new ReferencePriceResource()
                {
                    ResourceType = CyreLor.ReferenceType.Resources,
                    ResourceId = "resources.seeds",
                    Amount = i == 0 ? 0 : (i == 1 ? 10 : Math.Pow(10, tier * 5 + j - 2))
                };

                Settings settings = new Settings();

                // Earning is 3 × 120^(tier − 1) × a step factor (3, 12, 24, 120 for j = 1 to 4)
                // minus 1, so i = 2 gives 8, i = 5 gives 359 and i = 7 gives 1079; i = 1 is fixed
                // at 2.
                settings.Set(SettingName.Earning, new Clamper(i == 0 ? 0 : (i == 1 ? 2 : (3 * (float)Math.Pow(120, tier - 1) * (j == 1 ? 3 : (j == 2 ? 12 : (j == 3 ? 24 : 120))) - 1)),
                    i == 0 ? 0 : (i == 1 ? 2 : (3 * (float)Math.Pow(120, tier - 1) * (j == 1 ? 3 : (j == 2 ? 12 : (j == 3 ? 24 : 120))) - 1)),
                    i == 0 ? 0 : (i == 1 ? 2 : (3 * (float)Math.Pow(120, tier - 1) * (j == 1 ? 3 : (j == 2 ? 12 : (j == 3 ? 24 : 120))) - 1))));
                // Count is 3 at i = 1, then 3, 4, 2, 5 for j = 1 to 4.
                settings.Set(SettingName.Count, new Clamper(i == 0 ? 0 : (i == 1 ? 3 : (j == 1 ? 3 : (j == 2 ? 4 : (j == 3 ? 2 : 5)))), i == 0 ? 0 : (i == 1 ? 3 : (j == 1 ? 3 : (j == 2 ? 4 : (j == 3 ? 2 : 5)))), i == 0 ? 0 : (i == 1 ? 3 : (j == 1 ? 3 : (j == 2 ? 4 : (j == 3 ? 2 : 5))))));

                baseDict["id"] = $"pBonus.seeds.profits.grade.{lastLevel}";
                baseDict["price"] = price.Serialize();
                baseDict["settings"] = settings.Serialize();
                baseDict["grade"] = lastLevel;

                grades.Add(data.Reference.Grades.CreateItem(baseDict));
            }
            data.Reference.Grades.Save(grades);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, $"pBonus.profits.permanent");

            baseDict = GetBaseDict();

            grades = new List<IReference>();

            // Only two grades are built here, the current one and the next, whatever
            // ShopItemsCount is.
            for (int i = (int)data.Grade; i <= data.Grade + 1; i++)
            {
                // Every grade above 0 costs a flat 550 gems.
                ReferencePriceResource price = new ReferencePriceResource()
                {
                    ResourceType = CyreLor.ReferenceType.Resources,
                    ResourceId = "resources.gems",
                    Amount = i == 0 ? 0 : 550
                };
                // Earning is 3i − 1 (2 at grade 1, 5 at grade 2). Count is 1 at grade 0 and 3
                // above. Mass is 1 at grade 1 and 3(i − 1) above it, so 3 at grade 2 and 6 at
                // grade 3.
                float value = i == 0 ? 0 : 3 * i - 1;

                Settings settings = new Settings();

                settings.Set(SettingName.Earning, new Clamper(value, value, value));
                value = i == 0 ? 1 : 3;
                settings.Set(SettingName.Count, new Clamper(value, value, value));
                value = i == 1 ? 1 : 3 * (i - 1);
                settings.Set(SettingName.Mass, new Clamper(value, value, value));

                baseDict["id"] = $"pBonus.profits.permanent.grade.{i}";
                baseDict["price"] = price.Serialize();
                baseDict["settings"] = settings.Serialize();
                baseDict["grade"] = (long)i;

                grades.Add(data.Reference.Grades.CreateItem(baseDict));
            }
            data.Reference.Grades.Save(grades);


            // The quickseeds reward matches what NextSeason in DataFarm would add right now:
            // season gold times SeedsIncomeCoefficient, e.g. 2,000,000 × 0.01 = 20,000.
            ExtensionsBase.GetData<DataAction>(CyreLor.ReferenceType.Actions, "actions.quickseeds").Reference.Reward.Amount = ExtensionsBase.GetData<DataResource>(CyreLor.ReferenceType.Resources, "resources.gold.season").Value * ExtensionsBase.GetDatas<DataBonusesFarm>(CyreLor.ReferenceType.PermatentBonuses).Reference.SeedsIncomeCoefficient;
            ExtensionsBase.GetData<DataAction>(CyreLor.ReferenceType.Actions, "actions.instantProfits.4hours").Reference.Reward.Amount = 0;


            data = null;
            // The previous list is copied before clearing so that new entries can be told apart
            // from ones already shown.
            List<IShopItemData> oldShopItems = new List<IShopItemData>();
            oldShopItems.AddRange(shopList);
            shopList.Clear();

            for(int i = 0;i< Items.Count;i++)
            {
                data = (DataBonusFarm)Items[i];

                // A slot-attached bonus is offered only while its slot, looked up as
                // slot.{SlotGroup}, is filled.
                if (!data.Reference.SlotAttachment || ExtensionsBase.GetData<DataSlotFarm>(CyreLor.ReferenceType.Slots, $"slot.{data.Reference.SlotGroup}").IsFilled)
                {
                    
                    // Bonuses already at their last grade are skipped unless marked Dynamic.
                    if (data.Reference.Dynamic || data.Grade < data.Reference.Grades.Items.Count - 1)
                    {
                        ReferenceBonusGrade nextGrade = null;
                        // Every grade above the current Level is added, not only the next one, so
                        // a bonus can appear several times in the list; the grade at index 0 is
                        // never offered.
                        for (int j = 1; j < data.Reference.Grades.Items.Count; j++)
                        {
                            if (data.Grade < ((ReferenceBonusGrade)data.Reference.Grades.Items[j]).Level)
                            {
                                nextGrade = (ReferenceBonusGrade)data.Reference.Grades.Items[j];

                                shopList.Add(new ShopItemData(data, nextGrade));
                            }
                        }
                    }
                }
            }
            // OrderBy is a stable sort, so entries with equal prices keep their build order;
            // ShopList returns this new list from here on.
            shopList = shopList.OrderBy(x => x.Grade.Price.Amount).ToList();

            // A notification is due when at least one affordable entry has an ID that was not in
            // the previous list; affordable entries that were already listed do not trigger it.
            for (int i = 0; i < shopList.Count; i++)
            {
                if (shopList[i].EnoughMoney)
                {
                    bool contains = false;
                    for(int j = 0; j < oldShopItems.Count;j++)
                    {
                        if(oldShopItems[j].ID == shopList[i].ID)
                        {
                            contains = true;
                            break;
                        }
                    }
                    if (!contains)
                    {
                        shopItemsChanged = true;
                        break;
                    }
                }
            }

            if (shopItemsChanged)
            {
                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.ShopNotification);
                shopItemsChanged = false;
            }
        }

        /// <summary>
        /// Runs on every resource collection change and sends one ShopNotification if any shop
        /// entry reports JustGotMoney, however many do.
        /// </summary>
        private void ResourcesChanged()
        {
            for (int i = 0; i < shopList.Count; i++)
            {
                if (shopList[i].JustGotMoney)
                {
                    shopItemsChanged = true;
                }
            }

            if (shopItemsChanged)
            {
                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.ShopNotification);
                shopItemsChanged = false;
            }
        }

        /// <summary>
        /// Returns a new dictionary on each call with empty display strings and fixed order and
        /// type values.
        /// </summary>
        private Dictionary<string, object> GetBaseDict()
        {
            return new Dictionary<string, object>()
            {
                { "order", 0L },
                { "type", 114L },
                { "icon", "" },
                { "name", "" },
                { "prefab", "" },
                { "description", "" }
            };
        }

        /// <summary>
        /// Only NextSeason is handled; other UI messages are ignored.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.NextSeason)
            {
                ResetBonuses();
            }
        }

        /// <summary>
        /// Sets to grade 0 the automation, profits and prices20 bonuses of each slot plus five
        /// global bonuses, then regenerates grades and sends.
        /// </summary>
        private void ResetBonuses()
        {
            List<DataBonusFarm> levelableData = new List<DataBonusFarm>();
            DataBonusFarm data = null;
            DataSlotsFarm dataSlots = ExtensionsBase.GetDatas<DataSlotsFarm>(CyreLor.ReferenceType.Slots);

            for (int i = 0; i < dataSlots.Items.Count; i++)
            {
                DataSlotFarm slot = (DataSlotFarm)dataSlots.Items[i];


                string id = slot.Reference.AutomationBonusID;
                // The per-slot lookups are chained: the profits bonus is only reset when the
                // automation bonus exists, and prices20 only when the profits bonus exists.
                data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, id);
                
                if (data != null)
                {
                    data.Grade = 0;
                    levelableData.Add(data);

                    id = slot.Reference.ProfitsBonusID;
                    data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, id);
                    if (data != null)
                    {
                        data.Grade = 0;
                        levelableData.Add(data);

                        id = slot.Reference.Prices20BonusID;
                        data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, id);
                        if (data != null)
                        {
                            data.Grade = 0;
                            levelableData.Add(data);
                        }
                    }
                }
            }

            // These five lookups are not null-checked, so each id must exist in the collection.
            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.acceleration");
            data.Grade = 0;
            levelableData.Add(data);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.profits");
            data.Grade = 0;
            levelableData.Add(data);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.seeds");
            data.Grade = 0;
            levelableData.Add(data);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.seeds.percent");
            data.Grade = 0;
            levelableData.Add(data);

            data = ExtensionsBase.GetData<DataBonusFarm>(CyreLor.ReferenceType.PermatentBonuses, "pBonus.seeds.profits");
            data.Grade = 0;
            levelableData.Add(data);

            // Grades are rebuilt from the zeroed levels before sending; Send regenerates them once
            // more.
            GenerateGrades();
            Send();
        }
    }
}
