/*
 * Checks the player vehicle in a started run: arrow-key steering, the basic weapon boost,
 * skid-mark pooling, crashes, damage and healing, invincibility, the health bar and the steering
 * slowdown. Collide sends a collision to the vehicle, and Damage raises an attack-damage event
 * through EventManager. Field reads private VehicleController fields by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VehicleTests
    {
        private static void Collide(VehicleController vehicle, string target)
        {
            // A new, otherwise empty GameObject with the given name is the collision partner, so
            // only its name differs between calls.
            EngineLoop.SendMessage(vehicle.gameObject, "OnCollisionEnter", new Collision(new GameObject(target)));
        }

        private static void Damage(int amount)
        {
            EvntHCAttackDamage e = EventManager.Instance.GetEvent<EvntHCAttackDamage>();
            e.Damage = amount;
            EventManager.Instance.TriggerEvent(e);
        }

        private static T Field<T>(object o, string name)
        {
            // Looks the field up on VehicleController even when o is a PlayerVehicleController; a
            // field declared only on the subclass needs that subclass's type, as the engine-sound
            // check uses.
            return (T)typeof(VehicleController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void PlayGameDrivesTheVehicleTheArrowKeysSteerAndTheWeaponBoosts()
        {
            PlayerVehicleController pvc = Game.StartRun();
            Assert.True(GameManager.Instance.IsPlaying);
            Assert.True(pvc.Speed > 0f);

            // Left arrow turns the front-left wheel to a negative steer angle, and pressing up
            // returns it to zero.
            Input.PressKey(KeyCode.LeftArrow);
            Game.Frames(3);
            Assert.True(Field<VehicleController.Wheel>(pvc, "_frontWheel").ColliderLeft.steerAngle < 0f);
            Input.PressKey(KeyCode.UpArrow);
            Game.Frames(3);
            Assert.Equal(0f, Field<VehicleController.Wheel>(pvc, "_frontWheel").ColliderLeft.steerAngle);

            var activated = Game.Hear<EvntPlayerActivateBasicWeapon>();
            var deactivated = Game.Hear<EvntPlayerDeactivateBasicWeapon>();
            Game.Frames(60);
            float cruise = pvc.Speed;
            // ActivateWeapon is non-public, so it is invoked by reflection on the scene's button.
            // After 60 frames the activation has succeeded and the speed exceeds cruise, and 60
            // frames later exactly one deactivation has followed.
            typeof(BasicWeaponButton).GetMethod("ActivateWeapon", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Object.FindObjectOfType<BasicWeaponButton>(), null);
            Game.Frames(60);
            Assert.True(activated[0].Success);
            Assert.True(pvc.Speed > cruise);
            Game.Frames(60);
            Assert.Single(deactivated);

            // The rear wheels' skid marks are pooled: a mark drawn again frees the strip it showed
            MeshFilter mark = GameManager.Instance.ParentEffects.GetComponentsInChildren<MeshFilter>()[0];
            Mesh strip = mark.mesh;
            // Waits up to 120 frames for the first mark to show a different mesh. The old strip
            // then equals null under Unity's overloaded equality, meaning it was destroyed.
            Game.RunUntil(() => mark.mesh != strip, 120);
            Assert.True(strip == null);
        }

        [Fact]
        public void ACrashIsSentAndZeroHealthDestroysTheCarOnceAndEndsTheRun()
        {
            PlayerVehicleController pvc = Game.StartRun();
            var crashes = Game.Hear<EvntVehicleCrash>();
            var health = Game.Hear<EvntPlayerUpdateHealth>();
            Collide(pvc, "Block");
            Game.Frames(2);
            Assert.Single(crashes);

            // Two lethal hits in a row produce a single health update: the car dies once and the
            // phase moves to Result.
            Damage(1000);
            Damage(1000);
            Game.Frames(2);
            Assert.Single(health);
            Assert.False(Field<bool>(pvc, "_alive"));
            Assert.Equal(GamePhaseType.Result, CoreManager.Instance.Phase);
        }

        [Fact]
        public void TheHealthBarShowsTheMaximumAndDamageDropsItAtOnceWithTheLagBarFollowing()
        {
            Game.StartRun();
            Transform bar = GameObject.Find("/UI/InGame Canvas/Health Bar").transform;
            int max = GameManager.Instance.PlayerHealth;
            Assert.Equal(max + " / " + max, bar.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Half the maximum: the current bar drops to 0.5 at once while the decrement bar stays
            // full, catching up within 120 frames.
            Damage(max / 2);
            Game.Frames(2);
            var current = bar.Find("Current").GetComponent<UnityEngine.UI.Image>();
            var lag = bar.Find("Decrement").GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(0.5f, current.fillAmount, 2);
            Assert.Equal(1f, lag.fillAmount);
            Game.Frames(120);
            Assert.Equal(0.5f, lag.fillAmount, 2);
        }

        [Fact]
        public void CrashesAndHitsMakeTheCarInvincibleByTheThresholdsAboveAndBelow30Health()
        {
            PlayerVehicleController pvc = Game.StartRun();
            var invincible = Game.Hear<EvntPlayerInvincible>();
            // Two crashes and hits of 20 and 1 raise no invincibility. A hit that leaves exactly
            // 30 health does.
            Collide(pvc, "A");
            Collide(pvc, "B");
            Game.Frames(4);
            Damage(20);
            Game.Frames(4);
            Damage(1);
            Game.Frames(4);
            Assert.Empty(invincible);

            Damage(GameManager.Instance.PlayerHealth - 30);
            Game.Frames(2);
            Assert.True(invincible[0].Invincible);
        }

        [Fact]
        public void TheInvincibleCarTakesNoDamageButHealsAndIsHurtAgainWhenItEnds()
        {
            PlayerVehicleController pvc = Game.StartRun();
            GameManager gm = GameManager.Instance;
            Collide(pvc, "A");
            Collide(pvc, "B");
            Game.Frames(4);
            // With 30 taken first, the same sequence has the car invincible by the time health is
            // read, so the 20 attack and the 10 trap damage change nothing.
            Damage(30);
            Game.Frames(4);
            Damage(1);
            Game.Frames(2);
            int health = gm.PlayerHealth;
            Damage(20);
            Game.Send<EvntGameTrapDamage>(e => e.Damage = 10);
            Assert.Equal(health, gm.PlayerHealth);
            // Healing still applies while invincible: 5 is added.
            Game.Send<EvntPlayerHeal>(e => e.Amount = 5);
            Assert.Equal(health + 5, gm.PlayerHealth);

            // After 160 frames invincibility has ended and a 20-point hit counts: health + 5 - 20
            // = health - 15.
            Game.Frames(160);
            Damage(20);
            Assert.Equal(health - 15, gm.PlayerHealth);
        }

        [Fact]
        public void TheCarCruisesAtNearMissSpeedWithItsEngineSound()
        {
            PlayerVehicleController pvc = Game.StartRun();
            Game.Frames(60);
            // After 60 frames the car cruises at 60 or more, and the engine-sound flag declared on
            // PlayerVehicleController is set.
            Assert.True(pvc.Speed >= 60f);
            Assert.True((bool)typeof(PlayerVehicleController).GetField("_playedEngineSound", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pvc));
        }

        [Fact]
        public void TheAudioListenerFollowsTheSelectedVehicle()
        {
            PlayerVehicleController pvc = Game.StartRun();
            pvc.transform.position = new Vector3(5f, 0f, 7f);
            Game.Frames(1);
            // One frame after the car moves, the listener sits at the car's exact position.
            Assert.Equal(pvc.transform.position, GameObject.Find("/Cameras/Audio Listener").transform.position);
        }

        [Fact]
        public void SteeringOneWayFor12SecondsSlowsTheCarButTurningBackRestartsTheCount()
        {
            PlayerVehicleController pvc = Game.StartRun();
            // The live private list, so modifiers added in later frames show up in it.
            var mods = Field<List<VehicleModInfo>>(pvc, "_speedModifiers");
            // 300 frames left then 300 frames right add no modifier, since the switch restarts the
            // count. 100 more frames to the right add one with FFSValue -10.
            Input.PressKey(KeyCode.LeftArrow);
            Game.Frames(300);
            Input.PressKey(KeyCode.RightArrow);
            Game.Frames(300);
            Assert.Empty(mods);
            Game.Frames(100);
            Assert.Equal(-10f, mods[0].FFSValue);
        }

        [Fact]
        public void TwelveSecondsOfHeldSteeringLowerTheSpeedBy10For3Seconds()
        {
            PlayerVehicleController pvc = Game.StartRun();
            Input.PressKey(KeyCode.LeftArrow);
            // After 355 frames of held left steering the speed is sampled. 30 frames later it is
            // 10 lower, and after 90 more frames it is back.
            Game.Frames(355);
            float speed = pvc.Speed;
            Game.Frames(30);
            Assert.Equal(speed - 10f, pvc.Speed, 1);
            Game.Frames(90);
            Assert.Equal(speed, pvc.Speed, 1);
        }
    }
}
