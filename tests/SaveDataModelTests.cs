/*
 * Fills a SaveDataModel with one entry in each collection and writes it to a temporary file as
 * BSON through a Json.NET serializer. It reads the file back the same way and compares both
 * objects by their JSON text. The vehicle, platform, region and set dictionaries are keyed by
 * string hash codes, so lookups must hash the same key strings.
 */
using System.IO;
using Common;
using Common.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Xunit;

namespace Game.Tests
{
    public class SaveDataModelTests
    {
        [Fact]
        public void SaveGoesThroughBsonAndComesBackEqual()
        {
            SaveDataModel save = new SaveDataModel();
            save.UUID = "uuid-1";
            save.Like = 1234;
            save.Star = 56;
            save.CurrentVehicleKey = "vhc_DesertVan_01";
            save.CurrentPlatformKey = "plf_desert_local_tv";
            // These keys are GetHashCode results, so the lookups below hash the same strings in
            // the same process to find them.
            save.Vehicles.Add("vhc_DesertVan_01".GetHashCode(), new VehicleInfo { DataKey = "vhc_DesertVan_01", Owned = true });
            save.Platforms.Add("plf_desert_local_tv".GetHashCode(), new PlatformInfo(true) { TotalViewer = 900 });
            save.Regions.Add("rgn_desert_01".GetHashCode(), new RegionInfo { Unlocked = true, AchieveCondition2 = true });
            save.SeqSetProperties.Add("seqset_basic".GetHashCode(), new SEQSetInfo("seqset_basic", 1, true));
            save.ActivatedSingleSEQ.Add(StudioEquipmentType.Camera, "seq_basic_camera_01");
            save.SeqProperties.Add(StudioEquipmentType.Camera, new System.Collections.Generic.List<SEQInfo> { new SEQInfo("seq_basic_camera_01", false) });
            save.UserBehaviourChecker.Add(UserBehaviourCheckType.RegisterUserName, true);
            save.GameStatistics.Add(GameStatisticType.TotalMileage, new GameStatisticInfo(12.5f));
            save.VehicleShopWeights.Add(Rarity.Epic, 200);
            save.DeliveryRewards.Add(new DeliveryRewardInfo(DeliveryRewardType.Star) { Count = 15 });
            save.RentalShopVehicleKeys.Add("vhc_Coconut_01");
            save.DailyMission = new DailyMissionInfo { Category = 1, SubCategory = 3, Level = 1, RewardType = 1 };

            // A random name in the temp folder; the finally block deletes it even when an assert
            // fails.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // As CoreManager.SaveData and LoadData do.
                using (FileStream file = File.Open(path, FileMode.Create))
                {
                    using (BsonWriter writer = new BsonWriter(file))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        // Disposing the writer and the file before reading puts the whole document
                        // on disk.
                        serializer.Serialize(writer, save);
                    }
                }

                SaveDataModel loaded;
                using (FileStream file = File.OpenRead(path))
                {
                    using (BsonReader reader = new BsonReader(file))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        loaded = serializer.Deserialize<SaveDataModel>(reader);
                    }
                }

                // Spot checks that entries under hashed keys keep their values.
                Assert.True(loaded.Vehicles["vhc_DesertVan_01".GetHashCode()].Owned);
                Assert.Equal(900, loaded.Platforms["plf_desert_local_tv".GetHashCode()].TotalViewer);
                // Comparing the JSON text checks every serialized member at once, including those
                // without their own assert.
                Assert.Equal(JsonConvert.SerializeObject(save), JsonConvert.SerializeObject(loaded));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
