using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartLoadsIntoTheLobbyWithANewSave()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());

            Assert.Equal(GamePhaseType.Lobby, core.Phase);
            Assert.Equal("plf_desert_local_tv", core.CurrentPlatformKey);
            Assert.Equal("vhc_DesertVan_01", core.CurrentVehicleData.Key);
            Assert.True(core.IsOwnedVehicle("vhc_DesertVan_01"));
            Assert.True(core.IsOwnedVehicle("vhc_SpaceRunner_01"));
            Assert.False(core.IsOwnedVehicle("vhc_Coconut_01"));
            RegionInfo region;
            Assert.True(core.GetRegionInfo("rgn_desert_01", out region) && region.Unlocked);
            PlatformInfo platform;
            Assert.True(core.GetPlatformInfo("plf_desert_local_tv", out platform) && platform.Unlocked);
            DailyMissionInfo mission = core.GetDailyMissionInfo();
            Assert.Equal(1, mission.Category);
            Assert.Equal(3, mission.SubCategory);
        }

        [Fact]
        public void SaveRestartAndLoadGiveTheSameState()
        {
            string folder = Game.NewDataFolder();
            CoreManager core = Game.Boot(folder);
            core.UpdateStar(500);
            core.UpdateLike(7000);
            core.SaveData();
            Assert.True(File.Exists(Path.Combine(folder, "20121013.dat")));

            core = Game.Boot(folder);

            Assert.Equal(500, core.CurrentStar);
            Assert.Equal(7000, core.CurrentLike);
            Assert.Equal("vhc_DesertVan_01", core.CurrentVehicleData.Key);
            Assert.Equal("plf_desert_local_tv", core.CurrentPlatformKey);
        }

        [Fact]
        public void EscapeInTheLobbyDoesNothingAndPlayGameStartsARunThatReturnsToTheLobby()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Input.PressKey(KeyCode.Escape);
            Game.Frames(1);
            Assert.False(UIManager.Instance.IsOpendDialogue());

            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            Assert.True(GameManager.Instance.IsPlaying);
            GameObject sectors = GameObject.Find("/Managers/World Manager");
            Assert.Equal(9, sectors.transform.childCount);
            Assert.NotNull(GameObject.Find("vhc_DesertVan_01"));

            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);
            Assert.Null(GameObject.Find("vhc_DesertVan_01"));
        }
    }
}
