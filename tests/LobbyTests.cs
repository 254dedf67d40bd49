/*
 * Drives the lobby UI on a freshly booted game: main menu buttons and camera poses, the tutorial
 * dialogue, the brand list and the vehicle it chooses, the garage model and its skill effect,
 * buying and renting vehicles, pooled brand entries, and a small ScrollSelection subclass. The
 * helpers find brand entries by their data key, read TextMeshPro texts, and tap brands or menu
 * buttons. After each tap they step frames so that queued events and slide animations finish
 * before the asserts. Each test boots with a new data folder, so tests do not share saved
 * progress.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        static BrandSelectionEntry BrandEntry(string brand_key)
        {
            // GetComponentsInChildren without includeInactive sees only active entries, and First
            // throws if no entry has the key.
            return GameObject.Find("/UI/UI Manager/Brand Selection").GetComponentsInChildren<BrandSelectionEntry>()
                .First(e => e.BrandData.Key == brand_key);
        }

        static string Text(Component entry, string child)
        {
            return entry.transform.Find(child).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        static void TapBrand(string brand_key)
        {
            BrandEntry(brand_key).OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            // Two frames let the brand-selection event be handled and the UI refreshed.
            Game.Frames(2);
        }

        // Taps a main menu button (its panel slid in), which enters that menu.
        static void TapMenu(string button, LobbyMenuType entered)
        {
            GameObject.Find("/UI/UI Manager/Main Menu/Panel/" + button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // Thirty frames let the menu panel finish sliding before the current menu type is
            // read.
            Game.Frames(30);
            Assert.Equal(entered, UIManager.Instance.CurrentLobbyMenuType);
        }

        [Fact]
        public void MenuButtonsMoveTheCameraAndTheMainMenuReactsOnReturnToTheGarage()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Transform camera = GameObject.Find("/Cameras/Lobby Camera").transform;
            Transform menu = GameObject.Find("/UI/UI Manager/Main Menu").transform;
            var menuPanel = (RectTransform)menu.Find("Panel/Menu Panel");
            // At the start the garage is current, the menu panel rests at (-20, 65), and the Free
            // badge shows because no free draw has been done yet.
            Game.Frames(30);
            Assert.Equal(LobbyMenuType.Garage, UIManager.Instance.CurrentLobbyMenuType);
            Assert.Equal(new Vector2(-20, 65), menuPanel.anchoredPosition);
            Assert.True(menu.Find("Panel/Menu Panel/Vehicle Shop/Free").gameObject.activeSelf);

            // Each row pairs a button path under Menu Panel with the menu it enters and the camera
            // position expected there.
            var poses = new[] { ("Vehicle Shop", LobbyMenuType.VehicleShop, new Vector3(0, 12, 30)), ("Broadcasting", LobbyMenuType.Studio, new Vector3(30, 12, -20)),
                ("Delivery/Button", LobbyMenuType.Delivery, new Vector3(-30, 12, -20)) };
            foreach (var (button, type, pose) in poses)
            {
                // The vehicle shop is entered straight from the starting garage; the other menus
                // first go back through Back Panel.
                if (type != LobbyMenuType.VehicleShop)
                    TapMenu("Back Panel", LobbyMenuType.Garage);
                TapMenu("Menu Panel/" + button, type);
                Assert.Equal(pose, camera.position);
                Assert.True(menu.Find("Rarity Table").gameObject.activeSelf);
                // In every entered menu, the panel slides to (220, 65) and the rarity table is
                // shown.
                Assert.Equal(new Vector2(220, 65), menuPanel.anchoredPosition);
            }

            // The free draw is marked done before returning, so the garage entry that follows
            // hides the Free badge.
            core.MarkDoneUserBehaviour(UserBehaviourCheckType.VehicleShop_FreeDraw);
            TapMenu("Back Panel", LobbyMenuType.Garage);
            Assert.Equal(new Vector3(0, 12, -20), camera.position);
            Assert.False(menu.Find("Rarity Table").gameObject.activeSelf);
            Assert.Equal(new Vector2(-20, 65), menuPanel.anchoredPosition);
            Assert.False(menu.Find("Panel/Menu Panel/Vehicle Shop/Free").gameObject.activeSelf);
            // The delivery count is shown in colour over a total of 5.
            Assert.Equal("<color=#fbb324>" + core.DeliveryProgress + "</color>/5", Text(menuPanel, "Delivery/Progress"));
            // Block stays active until the menu's animation event End_Active arrives.
            Assert.True(menu.Find("Block").gameObject.activeSelf);
            menu.GetComponent<EventController>().OnAnimationEvent("End_Active");
            Assert.False(menu.Find("Block").gameObject.activeSelf);
        }

        [Fact]
        public void TheNextLobbyTutorialShowsOnEnteringTheGarageAndItsOkMarksItDone()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // With the moving-mart tutorial already done, entering the garage opens the
            // daily-mission one, and its OK marks that tutorial done.
            core.MarkDoneUserBehaviour(UserBehaviourCheckType.Tutorial_Lobby_MovingMart);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Garage);
            Game.Frames(3);
            Assert.True(UIManager.Instance.IsOpendDialogue());
            GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/OK Panel/OK").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(core.IsDoneUserBehaviour(UserBehaviourCheckType.Tutorial_Lobby_DailyMission));
        }

        [Fact]
        public void BrandListHasOneEntryPerBrandInARowAndATapChoosesTheBrandsVehicle()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(2);
            var contents = (RectTransform)GameObject.Find("/UI/UI Manager/Brand Selection/Selection/Contents").transform;
            // The entries are in the same order as core.Brands.
            Assert.Equal(core.Brands.Select(b => b.Key), contents.GetComponentsInChildren<BrandSelectionEntry>().Select(e => e.BrandData.Key));
            // Entries are 200 wide and placed after a 10 padding, so the third one (index 2) sits
            // at x = 10 + 2 × 200 = 410.
            Assert.Equal(new Vector2(410, -10), ((RectTransform)BrandEntry(core.Brands[2].Key).transform).anchoredPosition);
            // Four entries of 200 by 120 with 10 padding on each side give contents of 820 by 140.
            Assert.Equal(new Vector2(10 + 4 * 200 + 10, 10 + 120 + 10), contents.sizeDelta);

            // A tap makes the brand's first vehicle current without buying it.
            TapBrand("brand_space");
            Assert.Equal("vhc_SpaceRunner_01", core.CurrentVehicleData.Key);
            TapBrand("brand_classic");
            Assert.Equal("vhc_Classic_01", core.CurrentVehicleData.Key);
            Assert.False(core.IsOwnedVehicle("vhc_Classic_01"));
        }

        [Fact]
        public void TheGarageShowsTheCurrentVehiclesModelInPlaceOfThePreviousAndItsSkillEffectUntilTheAnimationEnds()
        {
            Game.Boot(Game.NewDataFolder());
            Game.Frames(2);
            Transform model = GameObject.Find("/BaseCamp/Garage/Vehicle Model").transform;
            LobbyModelEffect effect = model.GetComponentInChildren<LobbyModelEffect>();
            Animator animator = model.GetComponent<Animator>();
            // The animator's private _triggers set is read by reflection to see which triggers
            // were set.
            var triggers = (HashSet<string>)typeof(Animator).GetField("_triggers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(animator);
            // The model holds the skill effect plus a Lobby_-prefixed model for the current
            // vehicle; after a brand tap the new model replaces the old one.
            Assert.Equal(new[] { "Skill Effect", "Lobby_vhc_DesertVan_01" }, model.Cast<Transform>().Select(t => t.name));
            Assert.Contains("Skill", triggers);
            Assert.True(effect.Activated);

            // Leaving the animator state ends the skill effect.
            new VehicleModelBehaviour().OnStateExit(animator, new AnimatorStateInfo(), 0);
            Assert.False(effect.Activated);

            TapBrand("brand_space");
            Assert.Equal(new[] { "Skill Effect", "Lobby_vhc_SpaceRunner_01" }, model.Cast<Transform>().Select(t => t.name));
            Assert.True(effect.Activated);
        }

        [Fact]
        public void BrandWithANamedVehicleChoosesThatOne()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            var e = EventManager.Instance.GetEvent<EvntLobbySelectBrand>();
            // A SelectedVehicleKey makes that vehicle current instead of the brand's first one;
            // the queued event is handled during the frames that follow.
            e.BrandKey = "brand_desert";
            e.SelectedVehicleKey = "vhc_Safari_01";
            EventManager.Instance.QueueEvent(e);
            Game.Frames(2);
            Assert.Equal("vhc_Safari_01", core.CurrentVehicleData.Key);
        }

        [Fact]
        public void BuyingTheCurrentVehicleNeedsItsPriceInStarsAndUpdatesTheBrandCount()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(2);
            TapBrand("brand_classic");
            // Leaves 199 stars, one short of the price; the Count text reads owned over total.
            core.UpdateStar(199 - core.CurrentStar);
            Assert.Equal("0/2", Text(BrandEntry("brand_classic"), "Count"));

            // A failed purchase takes no stars and grants no vehicle.
            Assert.False(core.BuyCurrentVehicle());
            Assert.Equal(199, core.CurrentStar);
            Assert.False(core.IsOwnedVehicle("vhc_Classic_01"));

            // At exactly 200 the purchase succeeds and leaves 0 stars. The brand count only reads
            // 1/2 after a frame.
            core.UpdateStar(1);
            Assert.True(core.BuyCurrentVehicle());
            Game.Frames(1);
            Assert.Equal(0, core.CurrentStar);
            Assert.True(core.IsOwnedVehicle("vhc_Classic_01"));
            Assert.Equal("1/2", Text(BrandEntry("brand_classic"), "Count"));
        }

        [Fact]
        public void ARentalSlotBecomesCurrentRentsOncePerVisitAndTheNextRunClearsIt()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // Adds likes so that the balance covers the rental price.
            core.UpdateLike(5000);
            string rental = core.GetRentalShopVehicleKey(0);
            GameDataEditor.GDEVehicleData data;
            core.GetVehicleData(rental, out data);

            UIManager.Instance.SelectRentalSlot(0);
            Game.Frames(1);
            Assert.Equal(rental, core.CurrentVehicleData.Key);

            int likes = core.CurrentLike;
            core.RequestRentalVehicle(0);
            // Renting takes the vehicle's rental price in likes and records slot 0 as rented.
            Assert.Equal(likes - data.retal_price, core.CurrentLike);
            Assert.Equal(0, core.RentedSlotIndex);
            Game.Frames(3);
            // A few frames later, the brand entry of the rented vehicle shows the rented key.
            Assert.True(BrandEntry(data.brand).transform.Find("Rented Key").gameObject.activeSelf);

            // While slot 0 is rented, a request for another slot changes nothing and costs
            // nothing.
            core.RequestRentalVehicle(1);
            Assert.Equal(0, core.RentedSlotIndex);
            Assert.Equal(likes - data.retal_price, core.CurrentLike);

            // Once the game phase is InGame, the rented slot is cleared to -1.
            core.PlayGame();
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            Assert.Equal(-1, core.RentedSlotIndex);
        }

        [Fact]
        public void RentingWithFewerLikesThanThePriceShowsTheNotEnoughDialogueAndRentsNothing()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            GameDataEditor.GDEVehicleData data;
            core.GetVehicleData(core.GetRentalShopVehicleKey(0), out data);
            // Leaves the balance exactly one like below the price.
            core.UpdateLike(data.retal_price - 1 - core.CurrentLike);

            // Through UIManager, a short balance opens the not-enough-like dialogue; through
            // CoreManager directly, the request is refused as well.
            UIManager.Instance.RequestRentalVehicle(0);
            Assert.True(UIManager.Instance.IsOpendDialogue());
            Assert.Equal("Lobby/modal_not_enough_like", GameObject.Find("/UI/UI Manager/Modal Dialogue/Dialogue/Question").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(data.retal_price - 1, core.CurrentLike);
            Assert.Equal(-1, core.RentedSlotIndex);
            UIManager.Instance.CloseDialogue();
            core.RequestRentalVehicle(0);
            Assert.Equal(-1, core.RentedSlotIndex);

            // With exactly the price, the request goes through and leaves 0 likes.
            core.UpdateLike(1);
            UIManager.Instance.RequestRentalVehicle(0);
            Assert.Equal(0, core.CurrentLike);
            Assert.Equal(0, core.RentedSlotIndex);
        }

        [Fact]
        public void AnEntryBackInThePoolStopsListeningAndListensOnceWhenHandedOutAgain()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(2);
            TapBrand("brand_classic");
            BrandSelectionEntry entry = BrandEntry("brand_classic");
            // Puts the entry back in the pool, then writes "-" into Count as a marker that shows
            // whether the entry is still being updated.
            ObjectPoolManager.Instance.ReturnGameObject(entry.gameObject);
            entry.transform.Find("Count").GetComponent<TMPro.TextMeshProUGUI>().SetText("-");
            int handlers = 0;
            // Counts the times the entry is handed out of the pool.
            entry.GetComponent<EventController>().AddListener<EvntInternalOnUsed>(e => handlers++);

            core.UpdateStar(200);
            core.BuyCurrentVehicle();
            Game.Frames(1);
            // A purchase does not update an entry that is in the pool.
            Assert.Equal("-", Text(entry, "Count"));

            // Reloading hands out the same object, once, and refreshes its count to 1/2.
            GameObject.Find("/UI/UI Manager/Brand Selection").GetComponent<LobbyBrandSelection>().LoadBrandEntries();
            Game.Frames(2);
            Assert.Equal(1, handlers);
            Assert.Same(entry, BrandEntry("brand_classic"));
            Assert.Equal("1/2", Text(entry, "Count"));
        }

        // A grid of three emblem entries from their pool, two per row, the second selected at first.
        class EmblemGrid : ScrollSelection
        {
            /// <summary>
            /// Two sprite instances, compared by reference with Assert.Same to tell which entry is
            /// selected.
            /// </summary>
            public static readonly Sprite On = new Sprite(), Off = new Sprite();

            /// <summary>
            /// Entry i goes in column i % 2 and row i / 2, so indices 0, 1 and 2 go to (0,0), (1,0)
            /// and (0,1).
            /// </summary>
            protected override void LoadEntries()
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject go = ObjectPoolManager.Instance.GetGameObject("Emblem_Selection_Entry");
                    var entry = go.GetComponent<EmblemSelectionEntry>();
                    entry.Index = i;
                    entry.EmblemOn = On;
                    entry.EmblemOff = Off;
                    entry.OnUsed(_rttrContents);
                    ((RectTransform)go.transform).anchoredPosition = CalculateEntryPosition(i % 2, i / 2);
                    _entries.Add(go);
                }
                // Entry 1 is the one selected after loading.
                _initialEntryIndex = 1;
            }

            /// <summary>
            /// LoadEntriesProcess runs as a coroutine, so frames must pass before the entries
            /// exist.
            /// </summary>
            public void Load() { StartCoroutine(LoadEntriesProcess()); }
        }

        [Fact]
        public void ScrollSelectionLaysOutByColumnAndRowAndSelectsOnlyAnExistingIndex()
        {
            Game.Boot(Game.NewDataFolder());
            // Builds the Emblems/Selection/Contents nodes under /UI for the grid to use.
            GameObject go = Host.Scene.Node(GameObject.Find("/UI"), "Emblems", typeof(RectTransform));
            Host.Scene.Node(Host.Scene.Node(go, "Selection", typeof(RectTransform)), "Contents", typeof(RectTransform));
            var grid = go.AddComponent<EmblemGrid>();
            grid.PaddingLT = new Vector2(5, 5);
            grid.PaddingRB = new Vector2(5, 5);
            grid.Offset = new Vector2(100, 50);
            grid.Load();
            Game.Frames(2);

            var contents = (RectTransform)go.transform.Find("Selection/Contents");
            var icons = contents.GetComponentsInChildren<EmblemSelectionEntry>().OrderBy(e => e.Index)
                .Select(e => e.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>()).ToArray();
            // Entry 2 is in column 0, row 1: x = 5 and y = -(5 + 1 × 50) = -55.
            Assert.Equal(new Vector2(5, -55), ((RectTransform)icons[2].transform.parent).anchoredPosition);
            // Two columns of 100 and two rows of 50, with 5 padding on each side, give 210 by 110.
            Assert.Equal(new Vector2(210, 110), contents.sizeDelta);
            Assert.Same(EmblemGrid.On, icons[1].sprite);

            grid.SelectEntry(0);
            Assert.Same(EmblemGrid.On, icons[0].sprite);
            Assert.Same(EmblemGrid.Off, icons[1].sprite);
            // Index 3 does not exist, so the selection stays on entry 0.
            grid.SelectEntry(3);
            Assert.Same(EmblemGrid.On, icons[0].sprite);
        }
}
}
