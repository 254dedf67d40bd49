/*
 * Drives the platform window of the Studio menu: the list of regions, activating a region once its
 * conditions are met, choosing platform buildings, the region info with the player's ranking, the
 * sum behind an unlock condition, and the equipment comparison. The helpers work on paths under
 * the Broadcasting UI, tap buttons or buildings, and then step three frames so that events are
 * handled. FulfilDesertConditions adds 20000 progress, 20000 likes and 100 stars, which is enough
 * to unlock the second region.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlatformTests
    {
        static Transform Regions { get { return GameObject.Find("/UI/UI Manager/Broadcasting/Platform Window/Regions").transform; } }

        static void Tap(string path)
        {
            GameObject.Find("/UI/UI Manager/Broadcasting/" + path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.Frames(3);
        }

        static void TapBuilding(string region, string platform)
        {
            Regions.Find(region + "/Buildings/" + platform).GetComponent<PlatformBuilding>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Game.Frames(3);
        }

        static bool ActivationOn(string region)
        {
            // The activation button is interactable only while the region's conditions are met.
            return Regions.Find(region + "/Progress Panel/Activation Button").GetComponent<UnityEngine.UI.Button>().interactable;
        }

        // The desert's viewers, likes and stars that the space region asks for
        static void FulfilDesertConditions(CoreManager core)
        {
            core.ProcessPlatformProgress(20000);
            core.UpdateLike(20000, true);
            core.UpdateStar(100, true);
        }

        [Fact]
        public void TheWindowListsTheRegionsActivatesAFulfilledOneAndSelectsAnotherPlatform()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Tap("Panel/Platform Button");
            Assert.Equal(new[] { "rgn_desert_01", "rgn_sf_01", "rgn_arcade_01" }, Regions.GetComponentsInChildren<PlatformRegion>().Select(r => r.RegionKey));
            Assert.False(ActivationOn("rgn_sf_01"));
            int likes = core.CurrentLike;
            // A request while the conditions are unmet unlocks nothing, costs nothing and keeps
            // the desert local TV platform.
            Game.Send<EvntLobbyRegionActivationRequest>(e => e.RegionKey = "rgn_sf_01");
            RegionInfo locked;
            // GetRegionInfo may return false, so a missing region and a locked one both pass this
            // check.
            Assert.False(core.GetRegionInfo("rgn_sf_01", out locked) && locked.Unlocked);
            Assert.Equal(likes, core.CurrentLike);
            Assert.Equal("plf_desert_local_tv", core.CurrentPlatformKey);

            FulfilDesertConditions(core);
            // Closing and reopening the window refreshes the activation buttons.
            Tap("Platform Window/Close");
            Tap("Panel/Platform Button");
            Assert.True(ActivationOn("rgn_sf_01"));
            Assert.False(ActivationOn("rgn_arcade_01"));
            int like = core.CurrentLike, star = core.CurrentStar;
            Tap("Platform Window/Regions/rgn_sf_01/Progress Panel/Activation Button");
            RegionInfo region;
            Assert.True(core.GetRegionInfo("rgn_sf_01", out region) && region.Unlocked);
            // Activating the region adds 5000 likes and 50 stars and switches the current platform
            // to the region's trooper live platform.
            Assert.Equal(new[] { like + 5000, star + 50 }, new[] { core.CurrentLike, core.CurrentStar });
            Assert.Equal("plf_trooper_live", core.CurrentPlatformKey);
            Assert.True(Regions.Find("rgn_sf_01/Buildings").gameObject.activeSelf);

            // The first tap on a building only selects it; a second tap on the same building makes
            // it current.
            TapBuilding("rgn_desert_01", "plf_oasis_live");
            Assert.Equal("plf_trooper_live", core.CurrentPlatformKey);
            TapBuilding("rgn_desert_01", "plf_oasis_live");
            Assert.Equal("plf_oasis_live", core.CurrentPlatformKey);
        }

        [Fact]
        public void ALockedPlatformIsSelectedButNeverActivated()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Tap("Panel/Platform Button");
            // Two taps show the building's selection mark, but a locked platform does not become
            // current.
            TapBuilding("rgn_desert_01", "plf_zoofreeca_tv");
            TapBuilding("rgn_desert_01", "plf_zoofreeca_tv");
            Assert.True(Regions.Find("rgn_desert_01/Buildings/plf_zoofreeca_tv/Selection").gameObject.activeSelf);
            Assert.Equal("plf_desert_local_tv", core.CurrentPlatformKey);
        }

        [Fact]
        public void ARegionsInfoShowsItsPlatformsBuildingsAndThePlayersRankingOnEachUnlockedOneUntilClosed()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            // 1234 progress and ranking 7 reappear below as "1,234" and "#7".
            core.ProcessPlatformProgress(1234);
            core.UpdateCurrentPlatformRanking(7);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Tap("Panel/Platform Button");
            var opened = new System.Collections.Generic.List<bool>();
            // Records each open or close event to check the order of true and then false.
            EventManager.Instance.AddListener<EvntLobbyPlatformInfoOpen>(e => opened.Add(e.Open));
            Regions.Find("rgn_desert_01").GetComponent<PlatformRegion>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Game.Frames(3);

            Transform info = GameObject.Find("/UI/UI Manager/Broadcasting/Platform Window/Region Info").transform;
            Assert.Equal(3, info.Find("Buildings").GetComponentsInChildren<PlatformInfoBuilding>().Length);
            PlatformRankingEntry entry = info.Find("Ranking").GetComponentsInChildren<PlatformRankingEntry>().Single();
            Assert.True(entry.Mine);
            Assert.Equal("#7 <size=-2><color=#000000>" + core.UserName + "</color></size>", entry.transform.Find("Ranking").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("<sprite=12>1,234", entry.transform.Find("Viewer Count").GetComponent<TMPro.TextMeshProUGUI>().text);

            Tap("Platform Window/Region Info/Close");
            // Closing returns all building and ranking entries, leaving both lists empty, and
            // deactivates the ranking entry.
            Assert.Equal(0, info.Find("Buildings").childCount + info.Find("Ranking").childCount);
            Assert.False(entry.gameObject.activeSelf);
            Assert.Equal(new[] { true, false }, opened);
        }

        [Fact]
        public void TheUnlockConditionCountSumsTheNamedRegionsPlatformsByType()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            FulfilDesertConditions(core);
            // Types 2 and 3 return the like total 20007 and the star total 105 added in this test;
            // type 1 returns 20000 and type 4 returns 0.
            core.UpdateLike(7, true);
            core.UpdateStar(5, true);
            Assert.Equal(new[] { 20000, 20007, 105, 0 },
                new[] { 1, 2, 3, 4 }.Select(type => GameLogicUtility.CalculateRegionUnlockConditionCount(type, 1, "rgn_desert_01")));
            // The second region has no matching sum yet and gives 0.
            Assert.Equal(0, GameLogicUtility.CalculateRegionUnlockConditionCount(1, 1, "rgn_sf_01"));
        }

        [Fact]
        public void TheComparisonMergesTheAbilitiesOfTheSameStat()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            core.UpdateLike(1000);
            core.BuySEQ(StudioEquipmentType.Material, "seq_basic_material_02");
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Game.Frames(3);
            EvntLobbyStudioSelectSEQ e = EventManager.Instance.GetEvent<EvntLobbyStudioSelectSEQ>();
            e.Data = new GameDataEditor.GDEStudioEquipmentData("seq_arcade_material_01");
            EventManager.Instance.QueueEvent(e);
            Game.Frames(3);
            Transform result = GameObject.Find("/UI/UI Manager/Broadcasting/Panel/SEQ Information/Result").transform;
            // Compared with the owned basic material, the arcade material's abilities fill two
            // rows, +2 like bonus and +0 initial viewers, and the last two rows stay empty.
            Assert.Equal(new[] { "+2 Common/us_like_result_bonus", "+0 Common/us_viewer_initial_count", "", "" },
                Enumerable.Range(1, 4).Select(i => result.Find("Ability " + i).GetComponent<TMPro.TextMeshProUGUI>().text));
        }
    }
}
