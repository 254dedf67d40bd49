/*
 * Follows the vehicle shop's draw machine from the lobby: the free first draw, the paid draw
 * behind yes/no dialogues, and the box opening that ends a draw. Helpers enter the shop menu, read
 * the control panel in the base camp room, press dialogue buttons and drive the gacha box through
 * its animation events in order. Each test boots from a new data folder, so stars, weights and the
 * free-draw state start at that folder's defaults.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VehicleShopTests
    {
        static LobbyVehicleShop EnterShop()
        {
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.VehicleShop);
            Game.Frames(2);
            return GameObject.Find("/UI/UI Manager/Vehicle Shop").GetComponent<LobbyVehicleShop>();
        }

        static GameObject Panel(string child)
        {
            return GameObject.Find("/BaseCamp/Rooms/Vehicle Shop/Canvas/Control Panel").transform.Find(child).gameObject;
        }

        static string PurchaseLabel()
        {
            return Panel("Purchase Button/Text").GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        static void Press(string button)
        {
            GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/YesNo Panel/" + button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.Frames(2);
        }

        // The box the machine brought out, opened as its animation events would
        static void OpenBox()
        {
            // Picked must already be set by the machine. The three events fire in the order the
            // animation would send them, and afterwards no box remains in the room.
            GachaBox box = GameObject.Find("/BaseCamp/Rooms/Vehicle Shop").GetComponentInChildren<GachaBox>();
            Assert.True(box.Picked);
            EventController ec = box.GetComponent<EventController>();
            ec.OnAnimationEvent("End_Picked");
            ec.OnAnimationEvent("Open");
            ec.OnAnimationEvent("End_Open");
            Game.Frames(2);
            Assert.Null(GameObject.Find("/BaseCamp/Rooms/Vehicle Shop").GetComponentInChildren<GachaBox>());
        }

        [Fact]
        public void TheFreeDrawPicksAnEpicVehicleOwnedBrandNewAndMovesTheWeightsByThePityRule()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            LobbyVehicleShop shop = EnterShop();
            Assert.Equal("Common/free", PurchaseLabel());
            int stars = core.CurrentStar;

            // The free draw opens no dialogue and shows the busy message. The picked vehicle is
            // Epic, owned and flagged brand new, and no stars are spent.
            shop.ActivatePickMachine();
            Game.Frames(2);
            Assert.False(UIManager.Instance.IsOpendDialogue());
            Assert.True(Panel("Busy Message").activeSelf);
            var picked = core.PickedVehicleData;
            Assert.Equal(Rarity.Epic, GameLogicUtility.ConvertToRarity(picked.rarity));
            Assert.True(core.IsOwnedVehicle(picked.Key));
            Assert.True(core.IsBrandNewVehicle(picked.Key));
            Assert.Equal(stars, core.CurrentStar);
            // After the draw the weights read 420, 550, 200, 80 and 45 for Common through Myth;
            // the Myth weight also appears on the shop's Myth label.
            Assert.Equal(new[] { 420, 550, 200, 80, 45 }, new[] { Rarity.Common, Rarity.Rare, Rarity.Epic, Rarity.Legendary, Rarity.Myth }
                .Select(core.GetVehicleShopWeight));

            OpenBox();
            Assert.True(Panel("Proceed Button").activeSelf);

            // Finalising clears the picked vehicle, and the purchase button then comes back
            // showing the paid price of 200.
            shop.FinalizePickProcess();
            Game.Frames(1);
            Assert.Null(core.PickedVehicleData);
            Game.RunUntil(() => Panel("Purchase Button").activeSelf);
            Assert.Equal("<sprite=0> 200", PurchaseLabel());
            Assert.Equal("45", GameObject.Find("/BaseCamp/Rooms/Vehicle Shop/Canvas/Texts/Myth").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void APaidDrawAsksAndCosts200StarsAndWithTooFewTheShopIsOfferedInstead()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // Marking the free draw done makes the next draw paid. Stars are set to 199 by adding
            // the difference.
            core.MarkDoneUserBehaviour(UserBehaviourCheckType.VehicleShop_FreeDraw);
            LobbyVehicleShop shop = EnterShop();
            core.UpdateStar(199 - core.CurrentStar);

            shop.ActivatePickMachine();
            // With 199 stars, YES on the first dialogue opens a second one, and YES there spends
            // nothing and leaves the purchase button shown with no pick.
            Press("YES");
            Assert.True(UIManager.Instance.IsOpendDialogue());
            Press("YES");
            Assert.Equal(199, core.CurrentStar);
            Assert.Null(core.PickedVehicleData);
            Assert.True(Panel("Purchase Button").activeSelf);

            // At exactly 200 stars a NO leaves the balance alone, while YES spends all 200 and
            // yields a pick whose box is then opened.
            core.UpdateStar(1);
            shop.ActivatePickMachine();
            Press("NO");
            Assert.Equal(200, core.CurrentStar);
            shop.ActivatePickMachine();
            Press("YES");
            Assert.Equal(0, core.CurrentStar);
            Assert.NotNull(core.PickedVehicleData);
            OpenBox();
        }
    }
}
