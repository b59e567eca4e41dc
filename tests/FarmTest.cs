using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using CyreLor;
using CyreLor.FARM;
using FarmHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FarmTests
{
    /// <summary>
    /// A farm started as the program starts it, on a profile folder of its own.
    /// </summary>
    public abstract class FarmTest : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "farm-tests", Guid.NewGuid().ToString("N"));

        protected Scene Scene { get; set; }

        protected FarmTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            Environment.SetEnvironmentVariable("FARM_NO_ADS", null);
            Engine.ThrowExceptions = true;
            Start();
        }

        /// <summary>
        /// Starts the game (again), on the profile saved so far.
        /// </summary>
        protected void Start()
        {
            Scene = Scene.Start();
            Scene.RunUntilLoaded();
        }

        /// <summary>
        /// The player quits and starts again.
        /// </summary>
        protected void Restart()
        {
            Engine.Quit();
            Start();
        }

        /// <summary>
        /// The player quits, the saved profile is changed as time away would change it, and the
        /// player starts again.
        /// </summary>
        protected void RestartWithSave(Action<Dictionary<string, object>> edit)
        {
            Engine.Quit();
            Dictionary<string, object> save = ProfileStorage.Read();
            edit(save);
            File.WriteAllText(ProfileStorage.Path, JsonConvert.SerializeObject(save));
            Start();
        }

        /// <summary>
        /// The saved items of a collection, by reference id.
        /// </summary>
        protected static Dictionary<string, object> Saved(Dictionary<string, object> save, string collection, string id)
        {
            var items = (List<object>)((Dictionary<string, object>)save[collection])["items"];
            return items.Cast<Dictionary<string, object>>().First(x => (string)x["referenceId"] == id);
        }

        protected static void Earlier(Dictionary<string, object> data, string key, double seconds)
        {
            data[key] = Convert.ToDouble(data[key]) - seconds;
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(folder, true);
        }

        protected static string Slot(int index) => $"WindowGarden/slotsParent/ItemSlot(Clone)[{index}]";

        protected static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);

        protected static DataSlotFarm SlotData(int index) => ReferenceType.Slots.GetData<DataSlotFarm>("slot." + index);

        protected static DataFarm Farm => ReferenceType.Farm.GetDatas<DataFarm>();

        /// <summary>
        /// How many sources play the sound.
        /// </summary>
        protected int Playing(string sound) => Scene.Root.GetComponentsInChildren<AudioSource>().Count(x => x.isPlaying && x.clip.name == "Sounds/" + sound);

        protected string Text(string path) => Scene.Find(path).GetComponent<TMPro.TMP_Text>().text;

        protected void Tap(string path)
        {
            Assert.True(Scene.Tap(path), "nothing to tap at " + path);
            Scene.Run(0.2f);
        }

        /// <summary>
        /// Plants the slot with the first plant of its picker, a part of which a loot box opens
        /// first where it is locked.
        /// </summary>
        protected void Plant(int slot)
        {
            DataPlant plant = ReferenceType.Plants.GetDatas<DataPlants>().Items.Cast<DataPlant>().First(x => x.Reference.Group == SlotData(slot).Reference.Group);
            if (!plant.Unlocked)
            {
                plant.UpgradeAt(0);
            }
            Tap(Slot(slot));
            Tap("WindowPickPlant/itemsParent/ItemPickPlant(Clone)[0]/button");
        }
    }
}
