/*
 * Runs a game into the InGame phase and raises the events the HUD reacts to, checking the health
 * bar, floating texts, income effects, reward splatters and the invincible mark they produce. Each
 * test begins with Game.StartRun and advances time with Game.Frames at 1/30 s a frame.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HudTests
    {
        /// <summary>
        /// Returns the first component of that type anywhere below parent, or null when there is
        /// none.
        /// </summary>
        private static T Shown<T>(Transform parent) where T : Component
        {
            return parent.GetComponentsInChildren<T>().FirstOrDefault();
        }

        private static string Text(Component c, string child)
        {
            return c.transform.Find(child).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        [Fact]
        public void DamageLowersTheHealthBarWithItsLagAndFloatsTheDamageText()
        {
            Game.StartRun();
            Transform bar = GameObject.Find("/UI/InGame Canvas/Health Bar").transform;
            EvntHCAttackDamage e = EventManager.Instance.GetEvent<EvntHCAttackDamage>();
            // With 30 damage, after 2 frames the Current fill has dropped while Decrement is still
            // full; after 120 more frames (4 s) Decrement has dropped too and the damage text has
            // gone.
            e.Damage = 30;
            EventManager.Instance.TriggerEvent(e);
            Game.Frames(2);
            Assert.True(bar.Find("Current").GetComponent<UnityEngine.UI.Image>().fillAmount < 1f);
            Assert.Equal(1f, bar.Find("Decrement").GetComponent<UnityEngine.UI.Image>().fillAmount);
            DamageText text = Shown<DamageText>(GameManager.Instance.ParentEffects);
            Assert.Equal("30", text.GetComponent<TMPro.TextMeshPro>().text);
            Assert.True(text.transform.position.y > GameManager.Instance.GetVehiclePosition().y);

            Game.Frames(120);
            Assert.True(bar.Find("Decrement").GetComponent<UnityEngine.UI.Image>().fillAmount < 1f);
            Assert.False(text.gameObject.activeSelf);
        }

        [Fact]
        public void ANearMissFloatsTheViewerIncrementAndIncomeShowsItsEffectAndLikeCount()
        {
            Game.StartRun();
            Transform canvas = UIManager.Instance.TransformCanvas3D;
            EventManager.Instance.TriggerEvent(EventManager.Instance.GetEvent<EvntVehicleNearMiss>());
            Game.Frames(1);
            // The viewer increment must read as a plus sign, a number with one decimal and /s,
            // such as +1.5/s.
            Assert.Matches(@"^\+\d+\.\d/s$", Text(Shown<InGameFloatingViewerIncrement>(canvas), "Text"));

            EvntPlayerSkillScore score = EventManager.Instance.GetEvent<EvntPlayerSkillScore>();
            score.MoneyType = MoneyType.Like;
            score.Reward = 7;
            EventManager.Instance.TriggerEvent(score);
            Game.Frames(1);
            Assert.Equal("+7", Text(Shown<GUIFloatingLike>(canvas), "Count"));
            InGameIncomeEffect income = Shown<InGameIncomeEffect>(canvas);
            // The End animation event is sent by hand, and it must hide the effect.
            income.OnAnimationEvent("End");
            Assert.False(income.gameObject.activeSelf);
        }

        [Fact]
        public void ADeadCitizensRewardSplattersAndFliesToTheCarWhichObtainsItsLikes()
        {
            Game.StartRun();
            var obtained = Game.Hear<EvntGameObtainMoneyParticle>();
            int likes = GameManager.Instance.CurrentLikeCount;
            // For a reward of 5, within 150 frames (5 s) an EvntGameObtainMoneyParticle of type
            // Like must arrive and the like count must rise by 5.
            Game.Send<EvntCitizenDead>(e => { e.Type = ECitizenType.PeacefulCitizen; e.Location = new Vector3(10f, 0f, 10f); e.Reward = 5; });
            RewardSplatter splatter = Shown<RewardSplatter>(GameManager.Instance.ParentEffects);
            Game.RunUntil(() => obtained.Count > 0, 150);
            Game.Frames(1);
            Assert.Equal(MoneyType.Like, obtained[0].Type);
            Assert.Equal(likes + 5, GameManager.Instance.CurrentLikeCount);
            Assert.False(splatter.gameObject.activeSelf);
        }

        [Fact]
        public void TheInvincibleMarkShowsWhileTheCarIsInvincibleAndItsGaugeDrains()
        {
            Game.StartRun();
            EvntPlayerInvincible e = EventManager.Instance.GetEvent<EvntPlayerInvincible>();
            e.Invincible = true;
            EventManager.Instance.TriggerEvent(e);
            // 75 frames are 2.5 s, after which the gauge must read 0.5, compared to one decimal
            // place.
            Game.Frames(75);
            InGameInvincibleMark mark = Shown<InGameInvincibleMark>(UIManager.Instance.TransformCanvas3D);
            Assert.Equal(0.5f, mark.transform.Find("Gauge/Current").GetComponent<UnityEngine.UI.Image>().fillAmount, 1);
            e.Invincible = false;
            // The mark must hide as soon as the event is raised, with no frame run in between.
            EventManager.Instance.TriggerEvent(e);
            Assert.False(mark.gameObject.activeSelf);
        }
    }
}
