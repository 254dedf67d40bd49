/*
 * Drives the lobby Studio panel through its UI components in a freshly booted game and checks the
 * core's equipment state after each tap. Helpers find children under the Broadcasting panel by
 * path, click selection entries through their pointer handlers and invoke button onClick
 * listeners. Each helper then runs a fixed number of Game.Frames before anything is read. Each
 * test boots its own new data folder, so ownership, likes and equipped items start from that
 * folder's defaults.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StudioTests
    {
        /// <summary>
        /// Looked up again on every access, so each helper sees the panel as it stands after the
        /// latest frames rather than a cached reference.
        /// </summary>
        static Transform Studio { get { return GameObject.Find("/UI/UI Manager/Broadcasting").transform.Find("Panel"); } }

        static string Text(string path)
        {
            return Studio.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        static void TapItem(string seq_key)
        {
            // First throws if no entry carries the key, so a key missing from the current grid
            // fails the test here rather than at a later assertion.
            Studio.GetComponentsInChildren<SEQSelectionEntry>().First(e => e.SEQData.Key == seq_key)
                .OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Game.Frames(3);
        }

        static void Tap(string button)
        {
            Studio.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.Frames(5);
        }

        [Fact]
        public void StudioBySetListsOwnedSetsShowsAGridAndBuysOrEquipsTheComparedItem()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Game.Frames(3);
            SEQSetSelectionEntry[] sets = Studio.GetComponentsInChildren<SEQSetSelectionEntry>();
            // In a new data folder only the basic set starts active, and its 20 items fill the
            // grid.
            Assert.Equal(new[] { "seqset_basic", "seqset_space" }, sets.Select(s => s.DataKey));
            Assert.Equal(new[] { true, false }, sets.Select(s => s.Active));
            Assert.Equal(20, Studio.GetComponentsInChildren<SEQSelectionEntry>().Length);
            SEQSelection grid = Studio.Find("SEQ Selection").GetComponent<SEQSelection>();
            // The selection background's height must equal the grid's SetSelectionHeight while the
            // set view is shown.
            Assert.Equal(grid.SetSelectionHeight, ((RectTransform)grid.transform.Find("Backgrounds/Selection")).sizeDelta.y);

            TapItem("seq_basic_material_02");
            Assert.True(Studio.Find("SEQ Information").gameObject.activeSelf);
            Assert.Equal("+100 Common/us_viewer_initial_count", Text("SEQ Information/Result/Ability 1"));
            int like = core.CurrentLike;
            // With the starting likes the purchase does nothing: the item stays unowned and no
            // likes are taken.
            Tap("SEQ Information/Buttons/Purchase Button");
            Assert.False(core.IsOwnedSEQ(StudioEquipmentType.Material, "seq_basic_material_02"));
            Assert.Equal(like, core.CurrentLike);

            float viewers = core.GetUserAdditionalStatus(UserStatusType.Viewer_Initial_Count);
            // UpdateLike takes a difference, so adding 1000 - like sets the balance to exactly
            // 1000. The purchase that follows must leave zero, which pins the price at 1000 likes.
            core.UpdateLike(1000 - like);
            TapItem("seq_basic_material_02");
            Tap("SEQ Information/Buttons/Purchase Button");
            Assert.Equal(0, core.CurrentLike);
            Assert.Equal("seq_basic_material_02", core.GetActiveSingleSEQ(StudioEquipmentType.Material));
            // Buying also equips the item and adds its +100 initial-viewer ability to the user's
            // additional status.
            Assert.Equal(viewers + 100, core.GetUserAdditionalStatus(UserStatusType.Viewer_Initial_Count));

            TapItem("seq_basic_material_01");
            Tap("SEQ Information/Buttons/Equip Button");
            Assert.Equal("seq_basic_material_01", core.GetActiveSingleSEQ(StudioEquipmentType.Material));
        }

        [Fact]
        public void StudioByCategoryListsTheTypesAndTheOwnedItemsOfOne()
        {
            CoreManager core = Game.Boot(Game.NewDataFolder());
            Game.Frames(30);
            UIManager.Instance.ChangeLobbyMenu(LobbyMenuType.Studio);
            Game.Frames(3);
            // Category sorting lists ten type entries. Clicking the Camera entry fills the grid
            // with camera items only and sets the breadcrumb text.
            Tap("SEQ Set Selection/Sorting/Category Button");
            Assert.Equal(10, Studio.GetComponentsInChildren<SEQCategorySelectionEntry>().Length);
            Studio.GetComponentsInChildren<SEQCategorySelectionEntry>().First(e => e.SEQType == StudioEquipmentType.Camera)
                .OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Game.Frames(3);
            Assert.All(Studio.GetComponentsInChildren<SEQSelectionEntry>(), e => Assert.Equal(StudioEquipmentType.Camera,
                GameLogicUtility.ConvertToSEQType(e.SEQData.category)));
            Assert.Equal("Home > Common/seq_camera", Text("SEQ Selection/Navigation/Text"));
        }
    }
}
