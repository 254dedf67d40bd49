using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunTests
    {
        [Fact]
        public void PlayGameBuildsSectorsAndTheRunEndRedeemsThemAndRemovesTheAreaGroups()
        {
            Game.StartRun();
            CoreManager core = CoreManager.Instance;
            Transform world = GameObject.Find("/Managers/World Manager").transform;
            Assert.Equal(9, world.childCount);
            Assert.Equal(new Coord(0, 0), GameManager.Instance.GetPlayerCoord());

            GameManager.Instance.PlayerVehicle.transform.position = new Vector3(Globals.TileWidth, 0, 0);
            Game.Frames(20);
            Assert.Equal(9, world.childCount);
            Assert.Contains(world.GetComponentsInChildren<Transform>(true), t => t.position.x == 2 * Globals.TileWidth);

            Game.Send<EvntGameTrapDamage>(e => e.Damage = 1000);
            Game.Frames(2);
            Assert.Equal(GamePhaseType.Result, core.Phase);
            Game.Frames(60);
            Assert.Equal(0, world.childCount);
            Assert.Null(ObjectPoolManager.Instance.GetGameObject("Sector_1"));

            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);
        }

        [Fact]
        public void TheCarMovesByItsVelocityFallsOntoTheGroundAndTheSectorsFollowItToTheNextTile()
        {
            Transform car = Game.StartRun().transform;
            Transform world = GameObject.Find("/Managers/World Manager").transform;
            float z = car.position.z;
            Game.Frames(30);
            Assert.InRange(car.position.z - z, 20f, 35f);

            car.position += Vector3.up * 5f;
            Game.Frames(10);
            Assert.InRange(car.position.y, 1f, 4.9f);
            Game.Frames(30);
            Assert.Equal(0f, car.position.y);

            Game.RunUntil(() => GameManager.Instance.GetPlayerCoord().Equals(new Coord(0, 1)));
            Game.Frames(60);
            Assert.Equal(9, world.childCount);
            Assert.Contains(world.Cast<Transform>(), t => t.position.z == 2 * Globals.TileHeight);
            Assert.DoesNotContain(world.Cast<Transform>(), t => t.position.z == -Globals.TileHeight);

            // A tile change while the sectors are still being put out leaves only those around the newest tile
            car.GetComponent<Rigidbody>().isKinematic = true;
            car.position = new Vector3(2 * Globals.TileWidth, 0, 0);
            Game.Frames(25);
            car.position = new Vector3(4 * Globals.TileWidth, 0, 0);
            Game.Frames(120);
            Assert.Equal(9, world.childCount);
            Assert.All(world.Cast<Transform>(), t => Assert.InRange(t.position.x, 3 * Globals.TileWidth, 5 * Globals.TileWidth));
        }

        [Fact]
        public void DamageHealAndZeroHealthEndTheRunAndFeedbackAndMoneyCount()
        {
            Game.StartRun();
            CoreManager core = CoreManager.Instance;
            GameManager gm = GameManager.Instance;
            int max = gm.PlayerHealth;

            Game.Send<EvntHCAttackDamage>(e => e.Damage = 30);
            Assert.Equal(max - 30, gm.PlayerHealth);
            Game.Send<EvntGameLifeStealObtain>(e => e.LifeAmount = 50);
            Assert.Equal(max, gm.PlayerHealth);

            int viewers = gm.CurrentViewerCount;
            int gain = Mathf.FloorToInt(40 * core.CalculatePlatformViewerIncrement());
            Game.Send<EvntVehicleCrash>(e => { });
            Assert.Equal(viewers + gain, gm.CurrentViewerCount);
            Game.Send<EvntVehicleCrash>(e => { });
            Assert.Equal(viewers + gain, gm.CurrentViewerCount);

            Game.Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Star; e.Amount = 3; });
            Game.Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Like; e.Amount = 70; });
            Assert.Equal(3, gm.StarIncomeMapItem);
            Assert.Equal(3, gm.CurrentStarCount);
            Assert.Equal(70, gm.CurrentLikeCount);

            Game.Send<EvntHCAttackDamage>(e => e.Damage = max + 5);
            Assert.Equal(0, gm.PlayerHealth);
            Assert.True(gm.GameOver);
            Game.Frames(2);
            Assert.Equal(GamePhaseType.Result, core.Phase);
        }

        [Fact]
        public void ViewersStopAtThePlatformMaximum()
        {
            Game.StartRun();
            for (int i = 0; i < 30; i++)
            {
                Game.Send<EvntVehicleNearMiss>(e => { });
                Game.Frames(40);
            }
            Assert.Equal(CoreManager.Instance.CalculatePlatformMaxViewerCount(), GameManager.Instance.CurrentViewerCount);
        }

        [Fact]
        public void CrimeLevelStepsAndActionProgressLevelsUp()
        {
            Game.StartRun();
            GameManager gm = GameManager.Instance;
            Game.Send<EvntCitizenDead>(e => { e.Type = ECitizenType.Police; e.CrimeScore = 150; });
            Assert.Equal(1, gm.CrimeLevel);
            Game.Send<EvntCitizenDead>(e => { e.Type = ECitizenType.HostileCitizen; e.CrimeScore = 10000; });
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
            Game.StartRun();
            CoreManager core = CoreManager.Instance;
            Assert.False(core.RequestDailyMissionReward());
            DailyMissionInfo mission = core.GetDailyMissionInfo();
            int count = core.GetDailyMissionData(mission.Category, mission.SubCategory).lv1_count;
            for (int i = 0; i < count; i++)
            {
                Game.Send<EvntVehicleNearMiss>(e => { });
                Game.Frames(40);
            }
            Assert.True(core.GetDailyMissionInfo().Complete);
            Game.Send<EvntHCAttackDamage>(e => e.Damage = 1000);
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
