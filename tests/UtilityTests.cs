/*
 * Checks MathUtility's random helpers statistically and GameLogicUtility's converters against the
 * loaded game data. The weighted pick is checked on fixed and zero weights and on a 4000-draw
 * sample. The Gaussian is checked on the mean and deviation of 5000 samples. Every StudioEquipment
 * and Vehicle record apart from the none keys must convert to defined enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using GameDataEditor;
using Xunit;

namespace Game.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void WeightedPickFollowsTheWeightsAndFailsWithNone()
        {
            // With weights 0, 5, 0 only index 1 can be chosen; all-zero weights give -1.
            Assert.Equal(1, MathUtility.RandomWeighted(0, 5, 0));
            Assert.Equal(-1, MathUtility.RandomWeighted(new List<int> { 0, 0 }));

            int[] counts = new int[2];
            for (int i = 0; i < 4000; i++)
                counts[MathUtility.RandomWeighted(10, 30)]++;
            // Weights 10 and 30 give index 1 an expected share of 30 / 40 = 0.75, and the 0.70 to
            // 0.80 band leaves room for sampling noise.
            Assert.InRange(counts[1] / 4000.0, 0.70, 0.80);
        }

        [Fact]
        public void GaussianCentresOnTheMeanWithTheWidthAsDeviation()
        {
            float[] samples = Enumerable.Range(0, 5000).Select(_ => MathUtility.RandomGaussian(750f, 100f)).ToArray();
            double mean = samples.Average();
            // Population standard deviation of the samples, expected near the width of 100 around
            // a mean near 750.
            double deviation = Math.Sqrt(samples.Average(s => (s - mean) * (s - mean)));
            Assert.InRange(mean, 740, 760);
            Assert.InRange(deviation, 90, 110);
        }

        [Fact]
        public void ConvertersAgreeWithTheData()
        {
            // The data must be initialised before the schema keys and records below can be read.
            Assert.True(GDEDataManager.Init("gde_data", false));
            Assert.Equal(StudioEquipmentType.Material, GameLogicUtility.ConvertToSEQType(2));
            Assert.Equal(StudioEquipmentType.Speaker, GameLogicUtility.ConvertToSEQType(11));
            Assert.Equal(Rarity.Myth, GameLogicUtility.ConvertToRarity(5));

            List<string> keys;
            GDEDataManager.GetAllDataKeysBySchema("StudioEquipment", out keys);
            foreach (string key in keys.Where(k => k != "seq_none"))
            {
                GDEStudioEquipmentData seq = new GDEStudioEquipmentData(key);
                StudioEquipmentType type = GameLogicUtility.ConvertToSEQType(seq.category);
                // The key is the failure message, naming the record that broke the rule.
                Assert.True(Enum.IsDefined(typeof(StudioEquipmentType), type) && type != StudioEquipmentType.None, key);
                Assert.True(Enum.IsDefined(typeof(UserStatusType), GameLogicUtility.ConvertToUserStatus(seq.ability_1_key)), key);
            }
            GDEDataManager.GetAllDataKeysBySchema("Vehicle", out keys);
            foreach (string key in keys.Where(k => k != "vhc_none"))
            {
                GDEVehicleData vehicle = new GDEVehicleData(key);
                Assert.NotEqual(UserStatusType.None, GameLogicUtility.ConvertToUserStatus(vehicle.ability_1_key));
                Assert.InRange((int)GameLogicUtility.ConvertToRarity(vehicle.rarity), (int)Rarity.Common, (int)Rarity.Myth);
            }
        }
    }
}
