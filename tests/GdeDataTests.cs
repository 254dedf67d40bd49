/*
 * Checks that GDE data classes read their rows from the gde_data file in the copied Resources
 * folder, and that a value set on one instance is seen by another instance with the same key until
 * it is reset.
 */
using System.Collections.Generic;
using System.IO;
using GameDataEditor;
using Xunit;

namespace Game.Tests
{
    public class GdeDataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the folder is set and the data manager
        /// initialised before every test.
        /// </summary>
        public GdeDataTests()
        {
            // The build copies src/Resources next to the test assemblies (the base directory, not the shadow copy).
            UnityEngine.Resources.Folder = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources");
            Assert.True(GDEDataManager.Init("gde_data", false));
        }

        [Fact]
        public void DataClassReadsItsRowFromTheDataFile()
        {
            List<string> keys;
            Assert.True(GDEDataManager.GetAllDataKeysBySchema("Achievement", out keys));
            Assert.Contains("ach_none", keys);
            Assert.Contains("ach_first_moving_mart", keys);

            GDEAchievementData data = new GDEAchievementData("ach_first_vehicle_shop");
            Assert.Equal("ach_first_vehicle_shop", data.Key);
            Assert.Equal("Achievement", data.SchemaName());
            Assert.Equal("gp_ach_first_vehicle_shop", data.id_google);
            Assert.Equal(1, data.complete_count);
            Assert.False(data.incremental);
        }

        [Fact]
        public void SetValueReadsBackAndResetBringsBackTheFileValue()
        {
            GDEAchievementData data = new GDEAchievementData("ach_region_arcade");
            // A second instance with the same key reads these values back, so they are not held
            // per object.
            data.complete_count = 7;
            data.id_google = "changed";

            GDEAchievementData again = new GDEAchievementData("ach_region_arcade");
            Assert.Equal(7, again.complete_count);
            Assert.Equal("changed", again.id_google);

            // Reset_complete_count restores only that field's file value, 1; ResetAll then
            // restores id_google as well, and a fresh instance reads the file values again.
            again.Reset_complete_count();
            Assert.Equal(1, again.complete_count);
            again.ResetAll();
            Assert.Equal("gp_ach_region_arcade", again.id_google);

            GDEAchievementData fresh = new GDEAchievementData("ach_region_arcade");
            Assert.Equal(1, fresh.complete_count);
            Assert.Equal("gp_ach_region_arcade", fresh.id_google);
        }
    }
}
