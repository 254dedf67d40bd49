/*
 * Exercises trap, hazard and destructible city pieces taken from the object pool during a started
 * run. The tests check player health, damage events, speed modifiers and whether pieces are
 * deactivated. Spawn pulls a pooled object, loading more pool groups when needed, and each test
 * calls OnUsed(null) on a piece before touching it. Contacts are simulated by sending
 * OnTriggerEnter, OnCollisionEnter or animation-event names straight to components. Damage is
 * observed through GameManager's player health or through listeners on the victim's
 * EventController or the global EventManager, with Game.Frames pacing cooldowns and durations.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TrapTests
    {
        /// <summary>
        /// Asks the pool for the named object. If it has none, loads group 2 and then group 3,
        /// retrying after each load and stopping once an object is found. If the name is still
        /// unknown after group 3, go stays null and the position assignment throws, which fails the
        /// test.
        /// </summary>
        private static T Spawn<T>(string pool, Vector3 position) where T : ObjectPoolEntry
        {
            GameObject go = ObjectPoolManager.Instance.GetGameObject(pool);
            if (go == null)
            {
                for (int group = 2; group <= 3 && go == null; group++)
                {
                    // The empty loop body steps the LoadGroup enumerator until MoveNext returns
                    // false, so the whole group is loaded before the retry without waiting on
                    // frames.
                    for (var load = ObjectPoolManager.Instance.LoadGroup(group); load.MoveNext();) { }
                    go = ObjectPoolManager.Instance.GetGameObject(pool);
                }
            }
            go.transform.position = position;
            return go.GetComponent<T>();
        }

        private static HostileCitizen SpawnPolice(Vector3 position)
        {
            HostileCitizen police = Spawn<HostileCitizen>("Police_01", position);
            // Set before OnUsed so the value is in place when the citizen is activated; 1000 is
            // far above the 150 a compressor hit deals in these tests.
            police.MaxHealth = 1000;
            police.OnUsed(null);
            return police;
        }

        private static List<int> TrapDamageOn(GameObject go)
        {
            var damages = new List<int>();
            // Records the Damage of each EvntGameTrapDamage raised on this object's own
            // EventController, in order. The returned list keeps filling after the call returns.
            go.GetComponent<EventController>().AddListener<EvntGameTrapDamage>(e => damages.Add(e.Damage));
            return damages;
        }

        private static void Trigger(Component trap, GameObject body)
        {
            // Hands the trap the first collider found on the body or its children, as if the body
            // entered the trigger, then lets one frame pass so the handler's effects show.
            EngineLoop.SendMessage(trap.gameObject, "OnTriggerEnter", body.GetComponentInChildren<Collider>());
            Game.Frames(1);
        }

        [Fact]
        public void ASpikeHitsThePlayerFor10AndSlowsItAVehicleFor20AndTheSameBodyOncePerSecond()
        {
            GameObject player = Game.StartRun().gameObject;
            HostileCitizen police = SpawnPolice(new Vector3(50, 0, 50));
            List<int> policeDamage = TrapDamageOn(police.gameObject);
            TrapSpikeController spike = Spawn<TrapSpikeController>("Trap_Spike_01", Vector3.zero);
            spike.OnUsed(null);
            int health = GameManager.Instance.PlayerHealth;

            // One contact costs the player 10 and the police 20, and puts a half-speed modifier on
            // the player's vehicle. The modifier list is private, so it is read by reflection.
            Trigger(spike, player);
            Trigger(spike, police.gameObject);
            Assert.Equal(health - 10, GameManager.Instance.PlayerHealth);
            Assert.Equal(new[] { 20 }, policeDamage);
            var mods = (System.Collections.IList)typeof(VehicleController).GetField("_speedModifiers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player.GetComponent<VehicleController>());
            Assert.Equal(0.5f, ((VehicleModInfo)mods[0]).SpeedValue);

            // Per-body cooldown: a touch about 15 frames after the first hit is ignored, while one
            // 30 frames after that takes another 10, giving health - 20.
            Game.Frames(15);
            Trigger(spike, player);
            Assert.Equal(health - 10, GameManager.Instance.PlayerHealth);
            Game.Frames(30);
            Trigger(spike, player);
            Assert.Equal(health - 20, GameManager.Instance.PlayerHealth);
        }

        [Fact]
        public void AnOilFloorGoesBackToItsPoolOnContactButSlowsTheCarForItsDuration()
        {
            PlayerVehicleController car = Game.StartRun();
            Game.Frames(60);
            FloorEnvironments oil = Spawn<FloorEnvironments>("Floor_Oil_01", car.transform.position);
            oil.OnUsed(null);

            // The contact is sent from both sides, so the car receives the oil's collider and the
            // oil receives the car's. Afterwards the oil object is inactive, yet the car's
            // slowdown still runs its course.
            EngineLoop.SendMessage(car.gameObject, "OnTriggerEnter", oil.GetComponent<Collider>());
            Trigger(oil, car.gameObject);
            Assert.False(oil.gameObject.activeSelf);
            Game.Frames(30);
            // The third argument is a precision in decimal places, so the speed is compared
            // rounded to one decimal: about 42 after 30 frames and back to about 70 after 60 more.
            Assert.Equal(42f, car.Speed, 1);
            Game.Frames(60);
            Assert.Equal(70f, car.Speed, 1);
        }

        [Fact]
        public void ASpiderMineWakesNearThePlayerChasesAndExplodesOnContactBackToThePool()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            var explosions = Game.Hear<EvntGameExplosion>();
            // Placed 10 units along x from a player that does not move, so any drop in distance
            // over 60 frames comes from the mine moving.
            TrapSpiderMine mine = Spawn<TrapSpiderMine>("Trap_SpiderMine_01", player.transform.position + new Vector3(10, 0, 0));
            mine.OnUsed(null);
            Vector3 start = mine.transform.position;
            Game.Frames(60);
            Assert.True(Vector3.Distance(mine.transform.position, player.transform.position) < Vector3.Distance(start, player.transform.position));

            int health = GameManager.Instance.PlayerHealth;
            // Contact raises exactly one explosion, with damage between 20 and 30. That exact
            // amount is taken from player health, and the mine is inactive afterwards.
            Trigger(mine, player);
            Assert.Single(explosions);
            Assert.InRange(explosions[0].Damage, 20, 30);
            Assert.Equal(health - explosions[0].Damage, GameManager.Instance.PlayerHealth);
            Assert.False(mine.gameObject.activeSelf);
        }

        [Fact]
        public void AFlameBurnsThePlayerAndLivingCitizensOnlyInItsBlaze()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            HostileCitizen police = SpawnPolice(new Vector3(50, 0, 50));
            // Right after OnUsed the flame is not burning: a contact and 30 frames cost the player
            // nothing.
            JYFlameController flame = Spawn<JYFlameController>("Trap_Flame_01", Vector3.zero);
            flame.OnUsed(null);
            int health = GameManager.Instance.PlayerHealth;
            Trigger(flame, player);
            Game.Frames(30);
            Assert.Equal(health, GameManager.Instance.PlayerHealth);

            // After 40 more frames the flame burns. Over 100 frames, one contact each costs the
            // player 15 to 25 in total and raises five or six health updates on the police.
            Game.Frames(40);
            var policeHealth = new List<int>();
            // The listener is attached only now, so no earlier health change of the police is
            // counted.
            police.GetComponent<EventController>().AddListener<EvntInternalUpdateHealth>(e => policeHealth.Add(e.Variation));
            Trigger(flame, player);
            Trigger(flame, police.gameObject);
            Game.Frames(100);
            Assert.InRange(health - GameManager.Instance.PlayerHealth, 15, 25);
            Assert.InRange(policeHealth.Count, 5, 6);
        }

        [Fact]
        public void ACompressorDamagesWhatIsUnderItOnItsAnimationEventOncePer3Seconds()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            HostileCitizen police = SpawnPolice(new Vector3(32, 0, 30));
            List<int> policeDamage = TrapDamageOn(police.gameObject);
            JYCompressorController press = Spawn<JYCompressorController>("JY_Compressor_01", new Vector3(30, 0, 30));
            press.OnUsed(null);
            EventController ec = press.GetComponent<EventController>();

            // Damage comes with the StartDamage animation event. Two events one frame apart give a
            // single 150 hit, and after 100 more frames a third event hits again.
            ec.OnAnimationEvent("StartDamage");
            Game.Frames(1);
            ec.OnAnimationEvent("StartDamage");
            Assert.Equal(new[] { 150 }, policeDamage);
            Game.Frames(100);
            // Resets the police to its original spot two units from the press on x, so the third
            // event finds it where the first did.
            police.transform.position = new Vector3(32, 0, 30);
            ec.OnAnimationEvent("StartDamage");
            Assert.Equal(new[] { 150, 150 }, policeDamage);
        }

        [Fact]
        public void AWallInWallModeTakesDamageWithAHealthBarAndFallsBelowZeroPayingItsLike()
        {
            GameObject player = Game.StartRun().gameObject;
            var destroyed = Game.Hear<EvntGameDestroyCityObject>();
            WallController wall = Spawn<WallController>("Wall_01", new Vector3(5, 0, 5));
            // WallMode and MaxHealth are set before OnUsed, giving a 10-health wall. One 10-damage
            // attack leaves it at 0, still standing with a floating health bar, and the second
            // brings it to -10, below zero.
            wall.WallMode = true;
            wall.MaxHealth = 10;
            wall.OnUsed(null);
            EventController ec = wall.GetComponent<EventController>();
            // The event obtained here is raised twice with the same Target and Damage.
            EvntPlayerAttack attack = ec.GetEvent<EvntPlayerAttack>();
            attack.Target = wall.gameObject;
            attack.Damage = 10;
            ec.Raise(attack);
            Game.Frames(1);
            Assert.True(wall.gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("Floating_Health_Bar_01"));

            int likes = GameManager.Instance.CurrentLikeCount;
            ec.Raise(attack);
            Game.Frames(1);
            Assert.False(wall.gameObject.activeSelf);
            // The fall raises exactly one Common_Wall destroy event and adds one like.
            Assert.Equal(CityObjectType.Common_Wall, destroyed.Single().Type);
            Assert.Equal(likes + 1, GameManager.Instance.CurrentLikeCount);

            // Two tick damages, the later one falling below zero: the wall goes back and its ticks end with it
            wall = Spawn<WallController>("Wall_01", new Vector3(5, 0, 5));
            wall.WallMode = true;
            wall.MaxHealth = 5;
            wall.OnUsed(null);
            foreach (HealthType type in new[] { HealthType.Damage_Flame, HealthType.Damage_Poison })
            {
                // MinDamage and MaxDamage are both 10, so each tick deals exactly 10. The first
                // tick of either type already takes the 5-health wall below zero while the other
                // type's ticks are still pending.
                EvntGameTickDamage tick = wall.GetComponent<EventController>().GetEvent<EvntGameTickDamage>();
                tick.Info = new TickDamageInfo { DamageType = type, Duration = 5, Tick = 0.1f, MinDamage = 10, MaxDamage = 10 };
                wall.GetComponent<EventController>().Raise(tick);
            }
            // Console output is captured over the next frames and restored in finally even if a
            // frame throws. An exception logged by a tick outliving the wall then fails the test.
            var log = new System.IO.StringWriter();
            System.IO.TextWriter stdout = System.Console.Out;
            System.Console.SetOut(log);
            try { Game.Frames(5); }
            finally { System.Console.SetOut(stdout); }
            Assert.False(wall.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void AFenceGroupDeploysItsPiecesNearThePlayerThatFallAndBreakWhenHit()
        {
            GameObject player = Game.StartRun().gameObject;
            var destroyed = Game.Hear<EvntGameDestroyCityObject>();
            FenceGroupController group = Spawn<FenceGroupController>("Fence_Group_01", new Vector3(10, 0, 10));
            // Filled before OnUsed: one Wall_01 piece deployed at offset (1,0,0) and one
            // activation point at the group's origin.
            group.PrefabName = "Wall_01";
            group.DeployInformations.Add(new FenceGroupController.DeployInfo { Position = new Vector3(1, 0, 0), Rotation = Quaternion.identity });
            group.ActivateTestPoints.Add(new FenceGroupController.ActivateInfo(0, Vector3.zero));
            group.OnUsed(null);
            Game.Frames(40);
            WallController piece = group.Entries.Single().GetComponent<WallController>();
            // The piece lands at the group position plus its offset: (10,0,10) + (1,0,0) =
            // (11,0,10).
            Assert.Equal(new Vector3(11, 0, 10), piece.transform.position);

            // A collision from the player does not remove the piece at once. It is still active 10
            // frames later and inactive after 30 more, with exactly one destroy event.
            EngineLoop.SendMessage(piece.gameObject, "OnCollisionEnter", new Collision(player));
            Game.Frames(10);
            Assert.True(piece.gameObject.activeSelf);
            Game.Frames(30);
            Assert.False(piece.gameObject.activeSelf);
            Assert.Single(destroyed);
        }

        [Fact]
        public void APlatformsSectorsPutOutTheTrapsAndPropsOfItsAreasTunedByTheirRowsAndABuildingBlastHurtsTheCarNearIt()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // Activating a platform before PlayGame selects the level whose sectors are checked
            // below.
            Game.Send<EvntLobbyPlatformActivate>(e => e.PlatformKey = "plf_vader_stream");
            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            GameObject car = GameManager.Instance.PlayerVehicle;
            Transform world = GameObject.Find("/Managers/World Manager").transform;
            var pieces = new Dictionary<string, GameObject>();
            var kinds = new HashSet<string> { "Trap_SpiderMine_01", "Trap_Flame_01", "JY_Compressor_01", "Building_Explosive_01", "JY_Car_01", "Floor_Oil_01", "Floor_Slime_01" };
            // Each tile is one of the areas' sectors, drawn at random: the car visits tiles until it has met both
            for (int x = 0; x < 30 && !kinds.IsSubsetOf(pieces.Keys); x++)
            {
                // Each pass moves the car one tile width further along x, up to 30 tiles. After 30
                // frames it records every entry of every fence group by object name, so a later
                // piece overwrites an earlier one with the same name.
                car.transform.position = new Vector3(x * Globals.TileWidth, 0, 0);
                Game.Frames(30);
                foreach (FenceGroupController group in world.GetComponentsInChildren<FenceGroupController>())
                    foreach (GameObject piece in group.Entries)
                        pieces[piece.name] = piece;
            }
            // The collected names must include every kind listed above.
            Assert.Superset(kinds, new HashSet<string>(pieces.Keys));
            // The row data tune the pieces: the compressor's interval is 4 and the oil's modifier
            // disappears on collision.
            Assert.Equal(4f, pieces["JY_Compressor_01"].GetComponent<JYCompressorController>().CompressInterval);
            Assert.Equal(VehicleModInfo.EDisappearType.Collision, pieces["Floor_Oil_01"].GetComponent<FloorEnvironments>().Modifier.DisappearType);

            ExplosiveBuildingController building = world.GetComponentsInChildren<ExplosiveBuildingController>().First();
            car.transform.position = building.transform.position + new Vector3(5, 0, 0);
            int health = GameManager.Instance.PlayerHealth;
            // The first explosive building found is triggered with the car 5 units away on x,
            // costing 30 health.
            Trigger(building, car);
            Assert.Equal(health - 30, GameManager.Instance.PlayerHealth);
        }

        [Fact]
        public void AnExplosiveBuildingBlowsTwiceAndItsBlastSetsOffAJunkyardCarThatPaysItsLikes()
        {
            GameObject player = Game.StartRun().gameObject;
            var blasts = new List<int>();
            // Listeners go on the global EventManager, so blasts and destructions of every object
            // are recorded.
            EventManager.Instance.AddListener<EvntGameExplosion>(e => blasts.Add(e.Damage));
            var destroyed = new List<CityObjectType>();
            EventManager.Instance.AddListener<EvntGameDestroyCityObject>(e => destroyed.Add(e.Type));
            ExplosiveBuildingController building = Spawn<ExplosiveBuildingController>("Building_Explosive_01", player.transform.position + new Vector3(5, 0, 0));
            building.OnUsed(null);
            JYCarController car = Spawn<JYCarController>("JY_Car_01", player.transform.position + new Vector3(10, 0, 0));
            car.OnUsed(null);
            int health = GameManager.Instance.PlayerHealth;
            int likes = GameManager.Instance.CurrentLikeCount;

            // A car burned by a flame is a wreck counted once, whatever touches or blasts it after
            JYCarController wreck = Spawn<JYCarController>("JY_Car_01", player.transform.position + new Vector3(8, 0, 0));
            wreck.OnUsed(null);
            JYFlameController flame = Spawn<JYFlameController>("Trap_Flame_01", new Vector3(100, 0, 100));
            flame.OnUsed(null);
            // Two contacts with a flame placed far from everything else burn the wreck. It stays
            // active through the later blasts, and only one of the two Junkyard_BrokenCar destroy
            // events is its own.
            Trigger(wreck, flame.gameObject);
            Trigger(wreck, flame.gameObject);

            // The first contact blasts for 30 and costs the player 30, and a contact right after
            // is ignored. After 95 frames a third contact blasts again, this time for 60.
            Trigger(building, player);
            Assert.Equal(health - 30, GameManager.Instance.PlayerHealth);
            Trigger(building, player);
            Assert.Equal(new[] { 30 }, blasts);
            Game.Frames(95);
            Trigger(building, player);
            Assert.Equal(new[] { 30, 60 }, blasts);
            Assert.Equal(2, destroyed.Count(t => t == CityObjectType.Junkyard_BrokenCar));
            Assert.False(car.gameObject.activeSelf);
            Assert.True(wreck.gameObject.activeSelf);
            // Likes grow by 6 plus one for each Common_Wall destroy event recorded, a count the
            // test reads rather than fixes.
            Assert.Equal(likes + 6 + destroyed.Count(t => t == CityObjectType.Common_Wall), GameManager.Instance.CurrentLikeCount);
        }
    }
}
