/*
 * Plays the lobby's moving mart through the Delivery menu of a freshly booted game and checks each
 * roll's price label, the reward it grants, and the detail panel for each slot. OpenMart must come
 * first: it opens the mart with ProgressDelivery and waits for the Buy button. Roll then buys one
 * roll, confirms the dialogue for a paid one, finds the single newly picked slot and checks its
 * grant before moving on to the next round.
 */
using System.Linq;
using Common;
using GameDataEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DeliveryTests
    {
        static Transform Panel(string child)
        {
            return GameObject.Find("/UI/UI Manager/Delivery").transform.Find("Panel/" + child);
        }

        static string Text(string child)
        {
            return Panel(child).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        // The moving mart opened (progress at its maximum) and entered: its five rewards unveiled
        static LobbyDelivery OpenMart(CoreManager core)
        {
            Game.Frames(30); // the lobby entered at the garage
            core.ProgressDelivery();
            Assert.True(core.IsOpenMovingMart);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Delivery);
            // The Buy button showing marks the menu as ready; one more frame runs before the five
            // rewards are checked.
            Game.RunUntil(() => Panel("Buy Button").gameObject.activeSelf);
            Game.Frames(1);
            Assert.Equal(5, core.DeliveryRewards.Count);
            Assert.True(core.UnveiledDeliveryRewards);
            return GameObject.Find("/UI/UI Manager/Delivery").GetComponent<LobbyDelivery>();
        }

        // A roll bought and run to its pick: the reward is granted and the round ends with Restart while rounds remain
        static void Roll(CoreManager core, LobbyDelivery delivery, int price)
        {
            int stars = core.CurrentStar, likes = core.CurrentLike;
            // A free roll shows Common/free, and a paid one shows its number formatted with N0, so
            // 150 reads 150.
            Assert.Equal(price == 0 ? "Common/free" : price.ToString("N0"), Text("Buy Button/Price/Count"));
            // The picked flags are copied first so the newly picked slot can be told apart from
            // the slots of earlier rounds.
            bool[] before = core.DeliveryRewards.Select(r => r.Picked).ToArray();
            delivery.PickDeliveryReward();
            // Only a paid roll asks for confirmation; its YES button in the modal dialogue is
            // clicked through onClick.
            if (price > 0)
                GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/YesNo Panel/YES").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.RunUntil(() => Panel("Proceed Button").gameObject.activeSelf);
            // The main menu's back panel is slid out while the roll runs
            Assert.Equal(150f, ((RectTransform)GameObject.Find("/UI/UI Manager/Main Menu/Panel").transform.Find("Back Panel")).anchoredPosition.x);
            // Exactly one slot may change to picked; the room's Number text shows it one-based, so
            // slot 2 reads 3.
            int[] slots = Enumerable.Range(0, 5).Where(i => core.DeliveryRewards[i].Picked && !before[i]).ToArray();
            int slot = Assert.Single(slots);
            DeliveryRewardInfo reward = core.DeliveryRewards[slot];
            Assert.Equal((slot + 1).ToString(), GameObject.Find("/BaseCamp/Rooms/Delivery").transform.Find("Number").GetComponent<TMPro.TextMeshPro>().text);
            switch (reward.RewardType)
            {
                // The stars paid and won net out: with 200 stars, a 50-star roll that wins 20
                // leaves 170.
                case DeliveryRewardType.Star: Assert.Equal(stars - price + reward.Count, core.CurrentStar); break;
                case DeliveryRewardType.Like: Assert.Equal(likes + reward.Count, core.CurrentLike); break;
                case DeliveryRewardType.Vehicle: Assert.True(core.IsOwnedVehicle(reward.RewardDataKey)); break;
                case DeliveryRewardType.StudioEquipment:
                    var seq = new GDEStudioEquipmentData(reward.RewardDataKey);
                    Assert.True(core.IsOwnedSEQ(GameLogicUtility.ConvertToSEQType(seq.category), seq.Key));
                    break;
            }

            // Three frames after ProceedRewardShowing give the next round's buttons time to
            // update.
            delivery.ProceedRewardShowing();
            Game.Frames(3);
        }

        [Fact]
        public void TheMovingMartUnveilsFiveRewardsAndRollsThroughItsRoundsAtRisingPrices()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // UpdateStar takes a change, so this sets the balance to exactly 200, the sum of the
            // three prices 0 + 50 + 150.
            core.UpdateStar(200 - core.CurrentStar);
            LobbyDelivery delivery = OpenMart(core);

            foreach (int price in new[] { 0, 50, 150 })
            {
                Roll(core, delivery, price);
                // The Buy button stays after the 0 and 50 rolls and is hidden after the 150 roll,
                // when no rounds remain.
                Assert.Equal(price < 150, Panel("Buy Button").gameObject.activeSelf);
            }
            Assert.Equal(0, core.CalculateDeliveryRewardRemainCount());
            Assert.False(Panel("Slot Information").GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void WithTooFewStarsTheRollIsRefusedAndTheShopOffered()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            LobbyDelivery delivery = OpenMart(core);
            Roll(core, delivery, 0);
            // The stars are set to 49, one under the second roll's price of 50.
            core.UpdateStar(49 - core.CurrentStar);

            delivery.PickDeliveryReward();
            GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/YesNo Panel/YES").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.Frames(2);
            // After YES another dialogue is open, no stars have been spent and no second slot has
            // been picked.
            Assert.True(UIManager.Instance.IsOpendDialogue());
            Assert.Equal(49, core.CurrentStar);
            Assert.Equal(1, core.DeliveryRewards.Count(r => r.Picked));
            Assert.True(Panel("Buy Button").gameObject.activeSelf);
        }

        [Fact]
        public void ADetailShowsTheAbilitiesOfAVehicleOrEquipmentSlotAndNoneOfOthers()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            LobbyDelivery delivery = OpenMart(core);
            for (int i = 0; i < 5; i++)
            {
                DeliveryRewardInfo reward = core.DeliveryRewards[i];
                delivery.ShowDetailedSlotInformation(i);
                bool hasAbility = reward.RewardType == DeliveryRewardType.Vehicle || reward.RewardType == DeliveryRewardType.StudioEquipment;
                Assert.Equal(hasAbility, Panel("Detailed Information").gameObject.activeSelf);
                if (hasAbility)
                {
                    Assert.NotEqual("", Text("Detailed Information/Ability 1"));
                    // Slots are 120 apart, so the detail panel sits at -240 for slot 0 and at 240
                    // for slot 4.
                    Assert.Equal(-240 + 120 * i, ((RectTransform)Panel("Detailed Information")).anchoredPosition.x);
                }
            }
        }
    }
}
