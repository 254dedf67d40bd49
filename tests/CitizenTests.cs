/*
 * Drives the game's citizens through whole runs started by Game.StartRun and checks what they do:
 * sector groups deploy and return pedestrians, pedestrians wander and die once, police cars chase
 * and take crash and blast damage and are replaced, and behaviour-tree tasks judge where the
 * player stands. The helpers act as the game would. Attacks are raised on a citizen's own
 * EventController, citizens come from ObjectPoolManager pools, and health changes are caught by
 * listening for EvntInternalUpdateHealth. Time passes only through Game.Frames and Game.RunUntil
 * at 1/30 s a frame, so 30 frames are one second of game time.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CitizenTests
    {
        /// <summary>
        /// Takes the EvntPlayerAttack from the target's own EventController, fills it and raises it
        /// there rather than through EventManager, so the attack goes to that citizen's controller
        /// only.
        /// </summary>
        private static void Attack(Citizen target, int damage)
        {
            EventController ec = target.GetComponent<EventController>();
            EvntPlayerAttack e = ec.GetEvent<EvntPlayerAttack>();
            e.Target = target.gameObject;
            e.Damage = damage;
            e.HitEffectName = "";
            ec.Raise(e);
        }

        /// <summary>
        /// Takes a citizen from the named pool and places it; MaxHealth and CrimeScore are set
        /// before OnUsed(null) is called, not after.
        /// </summary>
        private static T Spawn<T>(string pool, Vector3 position, int health) where T : Citizen
        {
            GameObject go = ObjectPoolManager.Instance.GetGameObject(pool);
            go.transform.position = position;
            T citizen = go.GetComponent<T>();
            citizen.MaxHealth = health;
            citizen.CrimeScore = 100;
            citizen.OnUsed(null);
            return citizen;
        }

        // A police car as the pool makes it, with the behaviour tree its row ships.
        private static HostileCitizen SpawnPolice(Vector3 position)
        {
            GameObject go = ObjectPoolManager.Instance.GetGameObject("Police_01");
            go.transform.position = position;
            HostileCitizen police = go.GetComponent<HostileCitizen>();
            // This health is high enough that the damage these tests deal before their final
            // attacks leaves the car alive; unlike Spawn, CrimeScore is left as the pool gives it.
            police.MaxHealth = 1000;
            police.OnUsed(null);
            return police;
        }

        /// <summary>
        /// Reads the Animator's private _triggers set by reflection, so a trigger the citizen has
        /// set can be checked at once without running any animation.
        /// </summary>
        private static bool Triggered(Citizen citizen, string trigger)
        {
            Animator animator = citizen.GetComponentInChildren<Animator>();
            var triggers = (HashSet<string>)typeof(Animator).GetField("_triggers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(animator);
            return triggers.Contains(trigger);
        }

        // The police cars out: they stand at the root while used.
        private static List<HostileCitizen> PoliceOut()
        {
            // Reflection reads GameObject's private static Roots collection; only active root
            // objects carrying a HostileCitizen count, so a deactivated car back in its pool is
            // left out.
            var roots = (IEnumerable<GameObject>)typeof(GameObject).GetField("Roots", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            return roots.Select(r => r.GetComponent<HostileCitizen>()).Where(p => p != null && p.gameObject.activeSelf).ToList();
        }

        /// <summary>
        /// The list is returned live: every later EvntInternalUpdateHealth on this citizen adds its
        /// Variation, negative for damage, so a test sees only what happens after this call.
        /// </summary>
        private static List<int> HealthOf(Citizen citizen)
        {
            var variations = new List<int>();
            citizen.GetComponent<EventController>().AddListener<EvntInternalUpdateHealth>(e => variations.Add(e.Variation));
            return variations;
        }

        [Fact]
        public void ASectorGroupNearThePlayerDeploysItsRowsCitizensOfAnAreaTypeAndGivesThemBackWhenThePlayerLeaves()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            Transform world = GameObject.Find("/Managers/World Manager").transform;
            Game.Frames(20);
            // After 20 frames the sector group at the world origin must hold six peaceful citizens
            // of one of three types, all alive with 10 health, with distinct identifiers, and half
            // of them walking.
            CitizenGroupController group = world.GetComponentsInChildren<CitizenGroupController>().First(g => g.transform.position == Vector3.zero);
            List<PeacefulCitizen> citizens = group.Citizens.Select(c => c.GetComponent<PeacefulCitizen>()).ToList();
            Assert.Equal(6, citizens.Count);
            Assert.Contains(group.CitizenType, new[] { CitizenGroupController.ECitizenType.Lama_01, CitizenGroupController.ECitizenType.PC_Cowboy_01, CitizenGroupController.ECitizenType.PC_Girl_01 });
            Assert.All(citizens, c => Assert.True(c.Alive && c.MaxHealth == 10 && c.gameObject.activeSelf && c.transform.parent == group.transform));
            Assert.Equal(6, citizens.Select(c => c.Identifier).Distinct().Count());
            // The group sits at the origin, so each magnitude is that citizen's distance from it,
            // and it must be 15 to three decimal places.
            Assert.All(citizens, c => Assert.Equal(15f, c.transform.position.magnitude, 3));
            Assert.Equal(3, citizens.Count(c => c.CanWalk));

            int returned = 0;
            citizens.ForEach(c => c.GetComponent<EventController>().AddListener<EvntInternalOnReturnToObjectPool>(e => returned++));
            // Moving the kinematic car three tiles along x takes it out of the origin sector;
            // within 60 frames (2 s) each of the six citizens must fire its return-to-pool event.
            player.transform.position = new Vector3(3 * Globals.TileWidth, 0, 0);
            Game.Frames(60);
            Assert.Equal(6, returned);
            // The group found at the new position must again have six deploy entries and six
            // citizens.
            CitizenGroupController reused = world.GetComponentsInChildren<CitizenGroupController>().First(g => g.transform.position == new Vector3(3 * Globals.TileWidth, 0, 0));
            Assert.Equal(6, reused.DeployInformations.Count);
            Assert.Equal(6, reused.Citizens.Count);
        }

        [Fact]
        public void APedestrianWandersAndAnAttackACrashOrAnExplosionKillsItOnceRaisingViewersAndCrime()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            // Hear collects every EvntCitizenDead from here on, so its count is the number of
            // deaths over the whole test.
            var dead = Game.Hear<EvntCitizenDead>();
            PeacefulCitizen walker = Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10);
            walker.CanWalk = true;
            // 400 frames are about 13 s of game time, in which a walker allowed to move must leave
            // its spawn point.
            Game.Frames(400);
            Assert.NotEqual(new Vector3(30, 0, 30), walker.transform.position);

            int viewers = GameManager.Instance.CurrentViewerCount;
            // Two 20-damage attacks against 10 health: the first is enough, and the single death
            // asserted below shows the second does not kill it again.
            Attack(walker, 20);
            Attack(walker, 20);
            Assert.True(Triggered(walker, "Knockback Die"));
            Game.Frames(30);
            Assert.Single(dead);
            Assert.False(walker.gameObject.activeSelf);
            // The viewer count and the crime level rise with the kill; CrimeLevel is 1 after this
            // first death and 3 after all three.
            Assert.True(GameManager.Instance.CurrentViewerCount > viewers);
            Assert.Equal(1, GameManager.Instance.CrimeLevel);

            PeacefulCitizen hit = Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10);
            // Two collisions with the pedestrian go straight to the player's OnCollisionEnter,
            // with no physics involved.
            EngineLoop.SendMessage(player, "OnCollisionEnter", new Collision(hit.gameObject));
            EngineLoop.SendMessage(player, "OnCollisionEnter", new Collision(hit.gameObject));
            Game.Frames(30);
            PeacefulCitizen blown = Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10);
            // The blast at (31,0,30) with radius 5 is 1 unit from the citizen at (30,0,30); its 5
            // damage is half of the 10 health, and the second blast, which has no owner, brings
            // the total to 10.
            Game.Send<EvntGameExplosion>(e => { e.TargetType = ETargetType.Citizen; e.Position = new Vector3(31, 0, 30); e.Radius = 5; e.Damage = 5; e.Owner = player; });
            Assert.True(Triggered(blown, "Fly Away Die"));
            Game.Frames(5);
            Game.Send<EvntGameExplosion>(e => { e.TargetType = ETargetType.Citizen; e.Position = new Vector3(31, 0, 30); e.Radius = 5; e.Damage = 5; e.Owner = null; });
            Game.Frames(30);
            Assert.Equal(3, dead.Count);
            // dead[2] is the blown citizen, the third to die; its killer must be the player, who
            // owned only the first blast.
            Assert.Same(player, dead[2].Killer);
            Assert.False(hit.gameObject.activeSelf || blown.gameObject.activeSelf);
            Assert.Equal(3, GameManager.Instance.CrimeLevel);
        }

        [Fact]
        public void APoliceCarsShippedTreeTurnsChasesAndAttacksItTakesDamageWithTextAndDisappearsFarOff()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            // The police car starts 45 units to the player's right and is turned to face further
            // right, away from the player.
            HostileCitizen police = SpawnPolice(player.transform.position + player.transform.right * 45f);
            police.transform.rotation = Quaternion.LookRotation(player.transform.right);
            int health = GameManager.Instance.PlayerHealth;
            // 90 frames are 3 s, in which the car must come within 30 units and turn to face the
            // player within 45 degrees; 60 more frames must cost the player health.
            Game.Frames(90);
            Vector3 toPlayer = player.transform.position - police.transform.position;
            Assert.True(toPlayer.magnitude < 30f);
            Assert.True(Vector3.Angle(police.transform.forward, toPlayer) < 45f);
            Game.Frames(60);
            Assert.True(GameManager.Instance.PlayerHealth < health);

            List<int> variations = HealthOf(police);
            int texts = UIManager.Instance.TransformCanvas3D.GetComponentsInChildren<InGameFloatingHealth>().Length;
            // The ram at 70 units/s gives the first health entry and the 30-damage blast the
            // second, which must read -30.
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * 70f;
            EngineLoop.SendMessage(player, "OnCollisionEnter", new Collision(police.gameObject));
            Game.Frames(1);
            Game.Send<EvntGameExplosion>(e => { e.TargetType = ETargetType.All; e.Position = police.transform.position; e.Radius = 5; e.Damage = 30; });
            Assert.Equal(2, variations.Count);
            Assert.Equal(-30, variations[1]);
            // Each of the two hits must add a floating health text, so there are at least two more
            // than before.
            Assert.True(UIManager.Instance.TransformCanvas3D.GetComponentsInChildren<InGameFloatingHealth>().Length >= texts + 2);

            var gone = Game.Hear<EvntHostileCitizenDisappear>();
            // Sent 2000 units off along x, the car must raise exactly one disappear event and be
            // deactivated within 2 frames.
            police.transform.position = player.transform.position + new Vector3(2000, 0, 0);
            Game.Frames(2);
            Assert.Single(gone);
            Assert.False(police.gameObject.activeSelf);

            // A damage text whose owner is destroyed goes on with its arc where it was
            RectTransform text = (RectTransform)UIManager.Instance.TransformCanvas3D.GetComponentsInChildren<InGameFloatingHealth>()
                .Last(f => f.Owner == police.gameObject && f.gameObject.activeSelf).transform;
            // After its owner is destroyed, the text must keep moving near where it was: its x may
            // shift by no more than 60 in either direction over 15 frames (0.5 s).
            float x = text.anchoredPosition.x;
            Object.Destroy(police.gameObject);
            Game.Frames(15);
            Assert.InRange(text.anchoredPosition.x - x, -60f, 60f);
        }

        [Fact]
        public void CrashDamageIsByBlockSpeedOrByMassAndRelativeVelocityAndAPartnerCountsOncePerSecond()
        {
            Game.StartRun();
            HostileCitizen police = SpawnPolice(new Vector3(0, 0, 80));
            List<int> variations = HealthOf(police);
            EventController ec = police.GetComponent<EventController>();
            // Raises an EvntVehicleCrash on the police car's own controller with the given target,
            // speed and relative velocity, so a crash is reported without any physics.
            System.Action<GameObject, float, Vector3> crash = (target, speed, rel) =>
            {
                EvntVehicleCrash e = ec.GetEvent<EvntVehicleCrash>();
                e.Vehicle = police.gameObject; e.Target = target; e.Speed = speed; e.RelativeVelocity = rel;
                ec.Raise(e);
            };
            // The three targets differ only by layer, and the car also has a Rigidbody of mass
            // 1000.
            var block = new GameObject("Block") { layer = LayerMask.NameToLayer("Block") };
            var car = new GameObject("Car", typeof(Rigidbody)) { layer = LayerMask.NameToLayer("Vehicle") };
            car.GetComponent<Rigidbody>().mass = 1000f;
            var tree = new GameObject("Tree") { layer = LayerMask.NameToLayer("Building") };

            // A crash into a Block at speed 100 takes 10; the Building-layer tree takes nothing,
            // so there is one entry, -10.
            crash(block, 100f, Vector3.zero);
            crash(tree, 100f, Vector3.zero);
            Assert.Equal(new[] { -10 }, variations);

            // Neither car crash adds an entry, first at relative speed 1 and then at 60; after 40
            // frames (about 1.33 s) the same crash at 60 takes 10.
            crash(car, 0f, new Vector3(1, 0, 0));
            crash(car, 0f, new Vector3(60, 0, 0));
            Assert.Single(variations);
            Game.Frames(40);
            crash(car, 0f, new Vector3(60, 0, 0));
            Assert.Equal(-10, variations[1]);

            var dead = Game.Hear<EvntCitizenDead>();
            // Two 5000-damage attacks give exactly one death event, of type Police, and the car
            // goes inactive.
            Attack(police, 5000);
            Attack(police, 5000);
            Game.Frames(1);
            Assert.Equal(ECitizenType.Police, Assert.Single(dead).Type);
            Assert.False(police.gameObject.activeSelf);
        }

        [Fact]
        public void PoliceCarsComeOutOfViewWithTheCrimeLevelAndAreReplacedWhenGoneOrDead()
        {
            GameObject player = Game.StartRun().gameObject;
            Game.Frames(10);
            // Before any crime, no police car is out after 10 frames.
            Assert.Empty(PoliceOut());

            HostileCitizen police = PoliceComesOut();
            // Viewport coordinates outside 0..1 on either axis mean the car appeared out of the
            // camera's view.
            Vector3 view = CoreManager.Instance.GameCamera.WorldToViewportPoint(police.transform.position);
            Assert.True(view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1);
            Assert.Equal("police_01", police.HCData.Key);
            // The first car is level 1 with 30 health, both as spawned and in its data row.
            Assert.Equal(new[] { 1, 30, 30 }, new[] { police.Level, police.MaxHealth, police.HCData.health });
            Assert.True(police.Identifier > 0);
            Assert.IsType<Selector>(police.GetComponent<BehaviorTree>().Root);

            int first = police.Identifier;
            Attack(police, 5000);
            // Killing the car must bring a replacement with a different identifier within 10
            // frames, and sending that one 2000 units off must bring a car with a larger
            // identifier.
            Game.RunUntil(() => PoliceOut().Count == 1 && PoliceOut()[0].Identifier != first, 10);
            HostileCitizen next = PoliceOut()[0];
            int second = next.Identifier;
            next.transform.position = player.transform.position + new Vector3(2000, 0, 0);
            Game.RunUntil(() => PoliceOut().Count == 1 && PoliceOut()[0].Identifier > second, 10);

            // A second pedestrian kill raises the crime level to 2, and two cars must be out
            // within 60 frames.
            Attack(Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10), 20);
            Game.RunUntil(() => PoliceOut().Count == 2, 60);
            Assert.Equal(2, GameManager.Instance.CrimeLevel);
        }

        // The police car the crime level brings out.
        private static HostileCitizen PoliceComesOut()
        {
            // A 20-damage attack kills the 10-health pedestrian, and within 60 frames (2 s)
            // exactly one car must be out.
            Attack(Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10), 20);
            Game.RunUntil(() => PoliceOut().Count == 1, 60);
            return PoliceOut()[0];
        }

        [Fact]
        public void RammingAPoliceCarAtDrivingSpeedTakesTensOfItsHealthOnceASecondSoTheSecondRamKillsIt()
        {
            GameObject player = Game.StartRun().gameObject;
            HostileCitizen police = PoliceComesOut();
            List<int> variations = HealthOf(police);
            var dead = Game.Hear<EvntCitizenDead>();
            System.Action ram = () =>
            {
                // Each ram sets the player to 70 units/s and stops the police car, so every
                // collision starts from the same velocities.
                player.GetComponent<Rigidbody>().velocity = player.transform.forward * 70f;
                police.GetComponent<Rigidbody>().velocity = Vector3.zero;
                EngineLoop.SendMessage(player, "OnCollisionEnter", new Collision(police.gameObject));
                Game.Frames(1);
            };

            // Two rams one frame apart yield a single -15, because the second falls within the
            // same second.
            ram();
            ram();
            Assert.Equal(new[] { -15 }, variations);
            // After 30 frames (1 s) a third ram takes 15 more; 15 + 15 reaches the car's 30
            // health, and one Police death follows.
            Game.Frames(30);
            ram();
            Game.Frames(1);
            Assert.Equal(new[] { -15, -15 }, variations);
            Assert.Equal(ECitizenType.Police, Assert.Single(dead).Type);
        }

        [Fact]
        public void TwoPoliceCarsOneBlastKillsAreEachCountedByTheirOwnIdentifierAndBothReplaced()
        {
            Game.StartRun();
            PoliceComesOut();
            Attack(Spawn<PeacefulCitizen>("PC_Girl_01", new Vector3(30, 0, 30), 10), 20);
            Game.RunUntil(() => PoliceOut().Count == 2, 60);
            List<HostileCitizen> police = PoliceOut();
            // The second car is placed 2 units from the first, inside the blast's radius of 5.
            police[1].transform.position = police[0].transform.position + new Vector3(2, 0, 0);
            // The identifiers are sorted so the comparison does not depend on the order in which
            // the deaths arrive.
            int[] killed = police.Select(p => p.Identifier).OrderBy(i => i).ToArray();
            var dead = new List<int>();
            EventManager.Instance.AddListener<EvntCitizenDead>(e => dead.Add(e.Identifier));

            // 100 damage is more than each car's 30 health, so one blast kills both; both must
            // then be replaced by cars with new identifiers within 10 frames.
            Game.Send<EvntGameExplosion>(e => { e.TargetType = ETargetType.All; e.Position = police[0].transform.position; e.Radius = 5; e.Damage = 100; });
            Game.Frames(1);
            Assert.Equal(killed, dead.OrderBy(i => i));
            Game.RunUntil(() => PoliceOut().Count == 2 && PoliceOut().All(p => !killed.Contains(p.Identifier)), 10);
        }

        [Fact]
        public void BehaviourTasksSucceedOrFailAsThePlayerStands()
        {
            GameObject player = Game.StartRun().gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true; // the car holds still
            Vector3 p = player.transform.position;
            System.Func<Task, Vector3, AIVehicleController> run = (task, position) =>
            {
                // The object is built inactive so that the tree's Root is set before it activates;
                // two frames then run the tree.
                var go = new GameObject("AI", typeof(Rigidbody), typeof(Pathfinding.Seeker), typeof(AIVehicleController), typeof(BehaviorTree));
                go.SetActive(false);
                go.transform.position = position;
                go.transform.rotation = Quaternion.LookRotation(p - position);
                go.GetComponent<BehaviorTree>().Root = task;
                go.SetActive(true);
                Game.Frames(2);
                return go.GetComponent<AIVehicleController>();
            };
            // check puts the conditional in a Sequence ahead of StopDriving, so StopDriving runs,
            // and Stop reads true, only when the conditional succeeds.
            System.Func<Conditional, Vector3, bool> check = (task, position) => run(new Sequence { Children = { task, new StopDriving() } }, position).Stop;
            var fov = new SharedFloat { Value = 10 };
            // The AI faces the player from 5 units away, inside the distance of 10 and the angle
            // of 30; from 50 units away it is beyond the distance.
            Assert.True(check(new CanSeePlayer { FieldOfViewDistance = fov, FieldOfViewAngle = new SharedFloat { Value = 30 } }, p + new Vector3(5, 0, 0)));
            Assert.False(check(new CanSeePlayer { FieldOfViewDistance = fov, FieldOfViewAngle = new SharedFloat { Value = 30 } }, p + new Vector3(50, 0, 0)));
            Assert.True(check(new PlayerIsInsideArc { Radius = fov, Angle = new SharedFloat { Value = 30 } }, p + new Vector3(5, 0, 0)));
            Assert.False(check(new PlayerIsInsideArc { Radius = fov, Angle = new SharedFloat { Value = 30 } }, p + new Vector3(50, 0, 0)));
            Assert.False(check(new CanAttack(), p + new Vector3(5, 0, 0)));
            var d = new SharedVector3();
            // With the AI 20 units ahead of the player and an obstruct distance of 40, CanObstruct
            // succeeds and sets Destination 30% of the way from the AI to the player, 14 units
            // ahead of the player.
            Assert.True(check(new CanObstruct { ObstructDistance = new SharedFloat { Value = 40 }, Destination = d }, p + player.transform.forward * 20f));
            Assert.Equal(Vector3.Lerp(p + player.transform.forward * 20f, p, 0.3f), d.Value);
            // CanObstruct fails when the AI is 20 units to the side, or when the obstruct distance
            // of 10 is shorter than the 20 units to the player.
            Assert.False(check(new CanObstruct { ObstructDistance = new SharedFloat { Value = 40 }, Destination = d }, p + player.transform.right * 20f));
            Assert.False(check(new CanObstruct { ObstructDistance = new SharedFloat { Value = 10 }, Destination = d }, p + player.transform.forward * 20f));

            // Started 50 units away, SeekPlayer must bring the AI closer within 7 frames.
            AIVehicleController seeker = run(new SeekPlayer(), p + new Vector3(50, 0, 0));
            Game.Frames(5);
            Assert.True((seeker.transform.position - p).magnitude < 50f);
        }
    }
}
