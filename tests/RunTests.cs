using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunTests
    {
        private static CoreManager StartRun()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            return core;
        }

        private static void Send<T>(System.Action<T> fill) where T : GameEvent, new()
        {
            T e = EventManager.Instance.GetEvent<T>();
            fill(e);
            EventManager.Instance.TriggerEvent(e);
        }

        [Fact]
        public void PlayGameBuildsSectorsAndTheRunEndRedeemsThemAndRemovesTheAreaGroups()
        {
            CoreManager core = StartRun();
            Transform world = GameObject.Find("/Managers/World Manager").transform;
            Assert.Equal(9, world.childCount);
            Assert.Equal(new Coord(0, 0), GameManager.Instance.GetPlayerCoord());

            GameManager.Instance.PlayerVehicle.transform.position = new Vector3(Globals.TileWidth, 0, 0);
            Game.Frames(20);
            Assert.Equal(9, world.childCount);
            Assert.Contains(world.GetComponentsInChildren<Transform>(true), t => t.position.x == 2 * Globals.TileWidth);

            Send<EvntGameTrapDamage>(e => e.Damage = 1000);
            Game.Frames(2);
            Assert.Equal(GamePhaseType.Result, core.Phase);
            Game.Frames(60);
            Assert.Equal(0, world.childCount);
            Assert.Null(ObjectPoolManager.Instance.GetGameObject("Sector_1"));

            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);
        }

        [Fact]
        public void DamageHealAndZeroHealthEndTheRunAndFeedbackAndMoneyCount()
        {
            CoreManager core = StartRun();
            GameManager gm = GameManager.Instance;
            int max = gm.PlayerHealth;

            Send<EvntHCAttackDamage>(e => e.Damage = 30);
            Assert.Equal(max - 30, gm.PlayerHealth);
            Send<EvntGameLifeStealObtain>(e => e.LifeAmount = 50);
            Assert.Equal(max, gm.PlayerHealth);

            int viewers = gm.CurrentViewerCount;
            int gain = Mathf.FloorToInt(40 * core.CalculatePlatformViewerIncrement());
            Send<EvntVehicleCrash>(e => { });
            Assert.Equal(viewers + gain, gm.CurrentViewerCount);
            Send<EvntVehicleCrash>(e => { });
            Assert.Equal(viewers + gain, gm.CurrentViewerCount);

            Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Star; e.Amount = 3; });
            Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Like; e.Amount = 70; });
            Assert.Equal(3, gm.StarIncomeMapItem);
            Assert.Equal(3, gm.CurrentStarCount);
            Assert.Equal(70, gm.CurrentLikeCount);

            Send<EvntHCAttackDamage>(e => e.Damage = max + 5);
            Assert.Equal(0, gm.PlayerHealth);
            Assert.True(gm.GameOver);
            Game.Frames(2);
            Assert.Equal(GamePhaseType.Result, core.Phase);
        }

        [Fact]
        public void ViewersStopAtThePlatformMaximum()
        {
            StartRun();
            for (int i = 0; i < 30; i++)
            {
                Send<EvntVehicleNearMiss>(e => { });
                Game.Frames(40);
            }
            Assert.Equal(CoreManager.Instance.CalculatePlatformMaxViewerCount(), GameManager.Instance.CurrentViewerCount);
        }

        [Fact]
        public void CrimeLevelStepsAndActionProgressLevelsUp()
        {
            StartRun();
            GameManager gm = GameManager.Instance;
            Send<EvntCitizenDead>(e => { e.Type = ECitizenType.Police; e.CrimeScore = 150; });
            Assert.Equal(1, gm.CrimeLevel);
            Send<EvntCitizenDead>(e => { e.Type = ECitizenType.HostileCitizen; e.CrimeScore = 10000; });
            Assert.Equal(6, gm.CrimeLevel);

            ActionProgressInfo info;
            Assert.True(gm.GetActionProgress(ActionCategory.Criminal, out info));
            Assert.Equal(3, info.Level);
            Assert.Equal(50, info.Progress);
            Assert.Equal(2, gm.StarIncomeActionProgress);
        }

        [Fact]
        public void ARunThatMeetsTheDailyMissionCompletesItAndTheLobbyPaysAndChangesIt()
        {
            CoreManager core = StartRun();
            Assert.False(core.RequestDailyMissionReward());
            DailyMissionInfo mission = core.GetDailyMissionInfo();
            int count = core.GetDailyMissionData(mission.Category, mission.SubCategory).lv1_count;
            for (int i = 0; i < count; i++)
            {
                Send<EvntVehicleNearMiss>(e => { });
                Game.Frames(40);
            }
            Assert.True(core.GetDailyMissionInfo().Complete);
            Send<EvntHCAttackDamage>(e => e.Damage = 1000);
            Game.Frames(60);
            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);

            int star = core.CurrentStar;
            Assert.True(core.RequestDailyMissionReward());
            Assert.Equal(star + 5, core.CurrentStar);
            Assert.False(core.GetDailyMissionInfo().Complete);
            Assert.False(core.RequestDailyMissionReward());
            Assert.True(core.RequestChangeDailyMission());
            Assert.Equal(0, core.DailyMissionTryCount);
        }
    }
}
