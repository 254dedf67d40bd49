/*
 * Boots CoreManager on fresh data folders and checks the new save's defaults, and that saved
 * balances come back on a second Boot. It checks that PlayGame and ReturnToLobby switch phases and
 * write the save file. It also checks the Escape key: in the lobby it closes open panels one at a
 * time, then opens and closes an exit dialogue by turns. In a run it pauses first, then asks to
 * exit, and confirming saves and quits.
 */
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
            // A new save owns the desert van and the space runner but not the coconut.
            Assert.True(core.IsOwnedVehicle("vhc_DesertVan_01"));
            Assert.True(core.IsOwnedVehicle("vhc_SpaceRunner_01"));
            Assert.False(core.IsOwnedVehicle("vhc_Coconut_01"));
            RegionInfo region;
            Assert.True(core.GetRegionInfo("rgn_desert_01", out region) && region.Unlocked);
            PlatformInfo platform;
            Assert.True(core.GetPlatformInfo("plf_desert_local_tv", out platform) && platform.Unlocked);
            DailyMissionInfo mission = core.GetDailyMissionInfo();
            // A new save starts on daily mission category 1, subcategory 3.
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
            // SaveData writes this file in the data folder, and the next Boot on that folder loads
            // it.
            core.SaveData();
            Assert.True(File.Exists(Path.Combine(folder, "20121013.dat")));

            core = Game.Boot(folder);

            Assert.Equal(500, core.CurrentStar);
            Assert.Equal(7000, core.CurrentLike);
            Assert.Equal("vhc_DesertVan_01", core.CurrentVehicleData.Key);
            Assert.Equal("plf_desert_local_tv", core.CurrentPlatformKey);
        }

        [Fact]
        public void PlayGameStartsARunAndReturnToLobbyBringsTheLobbyBackAndSaves()
        {
            string folder = Game.NewDataFolder();
            CoreManager core = Game.Boot(folder);

            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            Assert.True(GameManager.Instance.IsPlaying);
            // The run builds its nine sectors and places the current vehicle at the scene root
            // under its key.
            Assert.Equal(9, GameObject.Find("/Managers/World Manager").transform.childCount);
            GameObject vehicle = GameObject.Find("/vhc_DesertVan_01");
            Assert.NotNull(vehicle.GetComponent<VehicleController>());

            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);
            // Returning to the lobby writes the save file without an explicit SaveData call.
            Assert.True(File.Exists(Path.Combine(folder, "20121013.dat")));
        }

        [Fact]
        public void EscapeClosesTheLobbysPanelsThenAsksToExitPausesARunThenAsksToExitAndOkSavesAndQuits()
        {
            string folder = Game.NewDataFolder();
            CoreManager core = Game.Boot(folder);
            LobbyOption option = GameObject.Find("/UI/Lobby Option").GetComponent<LobbyOption>();
            option.ShowPanel();
            option.ShowLanguagePanel();
            UIManager.Instance.ShowShopPanel();
            // Each Escape closes one panel: first language, then options, then the shop;
            // GameObject.Find only finds active objects, so a null means the language panel is
            // closed.
            foreach (System.Func<bool> open in new System.Func<bool>[] { () => GameObject.Find("/UI/Lobby Option/Language") != null, option.IsOpenPanel,
                GameObject.Find("/UI/UI Manager/Shop").GetComponent<LobbyShop>().IsOpenPanel })
            {
                Assert.True(open());
                Input.PressKey(KeyCode.Escape);
                Game.Frames(1);
            }
            Assert.False(option.IsOpenPanel());
            Assert.False(GameObject.Find("/UI/UI Manager/Shop").GetComponent<LobbyShop>().IsOpenPanel());
            for (int i = 0; i < 3; i++)
            {
                // With nothing open, Escape opens and closes the exit dialogue by turns, so after
                // three presses it is open.
                Assert.Equal(i % 2 == 1, UIManager.Instance.IsOpendDialogue());
                Input.PressKey(KeyCode.Escape);
                Game.Frames(1);
            }
            Assert.True(UIManager.Instance.IsOpendDialogue());
            // NO closes the dialogue and stays in the lobby.
            GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/YesNo Panel/NO").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(UIManager.Instance.IsOpendDialogue());
            Assert.Equal(GamePhaseType.Lobby, core.Phase);

            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            Input.PressKey(KeyCode.Escape);
            Game.Frames(1);
            Assert.False(GameManager.Instance.IsPlaying);
            // In a run the first Escape pauses without a dialogue.
            Assert.False(UIManager.Instance.IsOpendDialogue());

            Input.PressKey(KeyCode.Escape);
            Game.Frames(1);
            Assert.True(UIManager.Instance.IsOpendDialogue());
            GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/YesNo Panel/YES").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // YES writes the save file and marks the application as quitting.
            Assert.True(File.Exists(Path.Combine(folder, "20121013.dat")));
            Assert.True(Application.IsQuitting);
        }
    }
}
