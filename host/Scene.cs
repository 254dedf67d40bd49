/*
 * Builds the game's scene in code. Build creates four inactive roots (Managers, Cameras, UI,
 * BaseCamp) and fills them through the section builders with named child objects carrying the
 * game's components. It wires button onClick listeners to those components' methods, and only then
 * activates the roots. Node adds a child with components, Path creates any missing objects along a
 * slash path, Panel also sets an anchored position, and Root makes an inactive top-level object.
 * Later builders look up objects and components that earlier ones made, so the call order in Build
 * matters.
 */
using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene's root objects that the game looks up by name, with the game's components on them, as the
    /// game's scene holds them.
    /// </summary>
    public static class Scene
    {
        public static void Build()
        {
            // Roots are built inactive and woken together, as a scene loads.
            GameObject managers = Root("Managers");
            GameObject cameras = Root("Cameras");
            GameObject ui = Root("UI");

            // Each manager gets its own child under Managers carrying its component, created in
            // this order.
            Node(managers, "Event Manager", typeof(Common.EventManager));
            Node(managers, "Object Pool Manager", typeof(ObjectPoolManager));
            Node(managers, "Resource Manager", typeof(ResourceManager));
            Node(managers, "Game Manager", typeof(GameManager));
            Node(managers, "World Manager", typeof(WorldManager));
            Node(managers, "Core Manager", typeof(CoreManager));
            Node(managers, "IAP Manager", typeof(IAPManager));

            // The lobby camera carries four components. The four Pose children below are placed in
            // world space; for example, Studio sits at (30, 12, -20), turned 30 degrees about y.
            GameObject lobbyCamera = Node(cameras, "Lobby Camera", typeof(Camera), typeof(UnityStandardAssets.ImageEffects.Antialiasing),
                typeof(HighlightingSystem.HighlightingRenderer), typeof(LobbyCameraController));
            Pose(lobbyCamera, "Garage", new Vector3(0, 12, -20), new Vector3(20, 0, 0));
            Pose(lobbyCamera, "Studio", new Vector3(30, 12, -20), new Vector3(20, 30, 0));
            Pose(lobbyCamera, "Moving Mart", new Vector3(-30, 12, -20), new Vector3(20, -30, 0));
            Pose(lobbyCamera, "Vehicle Shop", new Vector3(0, 12, 30), new Vector3(20, 180, 0));
            // The game camera follows with OrthoFollowCamera and has no highlighting renderer.
            // Game Camera - Photo is a bare object with no components.
            Node(cameras, "Game Camera", typeof(Camera), typeof(UnityStandardAssets.ImageEffects.Antialiasing), typeof(OrthoFollowCamera));
            Node(cameras, "Game Camera - Photo");
            Node(cameras, "Audio Listener", typeof(AudioListener), typeof(TransformFollower), typeof(PlayerAudioListener));

            // The screens hang under UI Manager, with some exceptions. The loading screen, intro,
            // options panel and in-game canvas go directly under UI, and the rooms go under
            // BaseCamp.
            GameObject uiManager = Node(ui, "UI Manager");
            ModalDialogue(uiManager);
            LobbyScreens(uiManager);
            Shop(uiManager);
            Studio(uiManager);
            Platforms(uiManager);
            ResultScreen(uiManager);
            // UIManager is added after the six screens above exist under it and before PausePanel,
            // which reads it with GetComponent to bind ResumeGame.
            uiManager.AddComponent<UIManager>();
            // BaseCamp is created here so LobbyObjects, VehicleShop and Delivery can place objects
            // under it. Like the other roots, it starts inactive.
            GameObject baseCamp = Root("BaseCamp");
            LobbyObjects(baseCamp);
            ServiceScreens(ui);
            InGameControls(ui);
            // VehicleShop and Delivery both call Rooms. VehicleShop, running first, creates
            // BaseCamp's Rooms object, and Delivery reuses it.
            VehicleShop(uiManager, baseCamp);
            Delivery(uiManager, baseCamp);
            Canvas3D(uiManager);
            PausePanel(uiManager);

            // The managers wake first: the screens read them as they wake.
            cameras.SetActive(true);
            managers.SetActive(true);
            baseCamp.SetActive(true);
            // UI is activated last, after Cameras, Managers and BaseCamp.
            ui.SetActive(true);
        }

        static void ModalDialogue(GameObject parent)
        {
            // The Background starts inactive. The Dialogue box is deactivated only after its
            // Question text, YES/NO panel and OK button exist, and GUIModalDialogue is added once
            // the whole subtree is in place.
            GameObject dialogue = Node(parent, "Modal Dialogue");
            Node(dialogue, "Background", typeof(UnityEngine.UI.Image)).SetActive(false);
            GameObject box = Node(dialogue, "Dialogue");
            Node(box, "Question", typeof(TMPro.TextMeshProUGUI));
            GameObject yesNo = Node(box, "YesNo Panel");
            Node(yesNo, "YES", typeof(UnityEngine.UI.Button));
            Node(yesNo, "NO", typeof(UnityEngine.UI.Button));
            // The OK button sits in its own OK Panel, apart from the YES/NO panel.
            Node(Node(box, "OK Panel"), "OK", typeof(UnityEngine.UI.Button));
            box.SetActive(false);
            dialogue.AddComponent<GUIModalDialogue>();
        }

        // The lobby's main menu (its panels start slid out) and the garage's brand list.
        static void LobbyScreens(GameObject parent)
        {
            // Main Menu carries an EventController from creation, while LobbyMainMenu is added
            // only after all its children exist.
            GameObject menu = Node(parent, "Main Menu", typeof(EventController));
            GameObject panel = Node(menu, "Panel");
            Node(menu, "Block").SetActive(false);
            Node(menu, "Rarity Table").SetActive(false);
            // Panel places the three sub-panels by anchored position: money at (0, 80), menu at
            // (220, 65) and back at (150, 165).
            GameObject money = Panel(panel, "Money Panel", new Vector2(0, 80));
            GameObject mission = Node(money, "Daily Mission");
            Node(mission, "Notification").SetActive(false);
            Node(mission, "Back Light").SetActive(false);
            // These listeners look up LobbyMainMenu when clicked, because the component is only
            // added to the menu further down.
            Node(mission, "Reward Button", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => menu.GetComponent<LobbyMainMenu>().RequestDailyMissionReward());
            Node(mission, "Change Button", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => menu.GetComponent<LobbyMainMenu>().ChangeDailyMission());
            GameObject buttons = Panel(panel, "Menu Panel", new Vector2(220, 65));
            // The Broadcasting button holds a New marker with a Count text, and the Vehicle Shop
            // button holds a Free child.
            Node(Node(Node(buttons, "Broadcasting", typeof(UnityEngine.UI.Button)), "New"), "Count", typeof(TMPro.TextMeshProUGUI));
            Node(Node(buttons, "Vehicle Shop", typeof(UnityEngine.UI.Button)), "Free");
            // Delivery holds the Animator, and its Button child is the clickable part, reached
            // below as Menu Panel/Delivery/Button.
            GameObject delivery = Node(buttons, "Delivery", typeof(Animator));
            Node(delivery, "Button", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            Node(delivery, "Progress", typeof(TMPro.TextMeshProUGUI));
            Node(delivery, "New");
            Panel(panel, "Back Panel", new Vector2(150, 165)).AddComponent<UnityEngine.UI.Button>();
            menu.AddComponent<LobbyMainMenu>();
            // The menu buttons change the lobby's menu; Back returns to the garage.
            string[] paths = { "Menu Panel/Vehicle Shop", "Menu Panel/Broadcasting", "Menu Panel/Delivery/Button", "Back Panel" };
            // paths and menus are parallel arrays: the i-th button switches to the i-th menu type,
            // so Back Panel goes to Garage.
            Common.LobbyMenuType[] menus = { Common.LobbyMenuType.VehicleShop, Common.LobbyMenuType.Studio, Common.LobbyMenuType.Delivery, Common.LobbyMenuType.Garage };
            for (int i = 0; i < paths.Length; i++)
            {
                // Copying menus[i] into a local gives each lambda its own value. Capturing the
                // loop variable i instead would leave every listener reading its final value, 4,
                // which is out of range.
                Common.LobbyMenuType type = menus[i];
                // UIManager.Instance is read when the button is clicked, not while the scene is
                // being built.
                panel.transform.Find(paths[i]).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => UIManager.Instance.ChangeLobbyMenu(type));
            }

            // Brand Selection and its Selection/Contents each carry a RectTransform.
            // LobbyBrandSelection's padding and offset are set right after it is added.
            GameObject brands = Node(parent, "Brand Selection", typeof(RectTransform));
            Node(Node(brands, "Selection", typeof(RectTransform)), "Contents", typeof(RectTransform));
            LobbyBrandSelection selection = brands.AddComponent<LobbyBrandSelection>();
            selection.PaddingLT = new Vector2(10, 10);
            selection.PaddingRB = new Vector2(10, 10);
            selection.Offset = new Vector2(200, 120);
        }

        // The shop: background and panel start hidden; the tabs' and ad items' buttons are wired as the scene wires them.
        static void Shop(GameObject parent)
        {
            GameObject shop = Node(parent, "Shop");
            Node(shop, "Background", typeof(UnityEngine.UI.Image)).SetActive(false);
            Node(shop, "Wait Screen").SetActive(false);
            GameObject panel = Node(shop, "Panel", typeof(RectTransform));
            Node(Node(panel, "Selection", typeof(RectTransform)), "Contents", typeof(RectTransform));
            // Menu holds the category tabs and Ad Item holds the reward ad buttons, one of each
            // per entry in names.
            GameObject menu = Node(panel, "Menu"), ads = Node(panel, "Ad Item");
            LobbyShop lobbyShop = shop.AddComponent<LobbyShop>();
            // The two tab sprite fields get new empty Sprite objects.
            lobbyShop.ActiveTabSprite = new Sprite();
            lobbyShop.InactiveTabSprite = new Sprite();
            string[] names = { "Star", "Like" };
            UnityEngine.Events.UnityAction[] watchAd = { () => CoreManager.Instance.ShowIAPStarRewardAd(), () => CoreManager.Instance.ShowIAPLikeRewardAd() };
            for (int i = 0; i < names.Length; i++)
            {
                // category is a fresh copy per iteration, so Star's tab calls
                // OnClickCategoryTab(1) and Like's calls it with 2.
                int category = i + 1;
                Node(menu, names[i], typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button))
                    .GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => lobbyShop.OnClickCategoryTab(category));
                GameObject ad = Node(ads, names[i], typeof(UnityEngine.UI.Button));
                Node(ad, "Name", typeof(TMPro.TextMeshProUGUI));
                // watchAd[i] is read when the listener is added, so no loop variable is captured.
                // Star's ad calls ShowIAPStarRewardAd and Like's calls ShowIAPLikeRewardAd.
                ad.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(watchAd[i]);
            }
            // The panel is deactivated before LobbyShopSelection is added to it, and its padding
            // and offset are set afterwards.
            panel.SetActive(false);
            LobbyShopSelection selection = panel.AddComponent<LobbyShopSelection>();
            selection.PaddingLT = new Vector2(10, 10);
            selection.PaddingRB = new Vector2(10, 10);
            selection.Offset = new Vector2(220, 300);
        }

        // The studio: the strip of sets or categories with its sort buttons, the equipment grid and the comparison panel.
        static void Studio(GameObject parent)
        {
            // The studio is built under an object named Broadcasting, which Platforms later finds
            // by that name. Its Panel holds three parts: the SEQ Set Selection strip, the SEQ
            // Selection grid and SEQ Information.
            GameObject studio = Node(parent, "Broadcasting");
            GameObject panel = Node(studio, "Panel");
            GameObject strip = Node(panel, "SEQ Set Selection", typeof(RectTransform));
            // Path creates the intermediate Selection and Sorting objects. Components go only on
            // the last object of each path.
            Path(strip, "Selection/Contents", typeof(RectTransform));
            Path(strip, "Sorting/Set Button", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            Path(strip, "Sorting/Category Button", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            strip.AddComponent<SEQSetSelection>().Offset = new Vector2(0, 80);
            GameObject grid = Node(panel, "SEQ Selection", typeof(RectTransform));
            Path(grid, "Selection/Contents", typeof(RectTransform));
            Path(grid, "Navigation/Text", typeof(TMPro.TextMeshProUGUI));
            Node(grid, "Set Abilities");
            Path(grid, "Backgrounds/Selection", typeof(RectTransform));
            SEQSelection selection = grid.AddComponent<SEQSelection>();
            // The grid uses four columns, with heights of 480 for the set selection and 600 for
            // the category selection.
            selection.ColsCount = 4;
            selection.Offset = new Vector2(120, 120);
            selection.SetSelectionHeight = 480;
            selection.CategorySelectionHeight = 600;
            GameObject info = Node(panel, "SEQ Information");
            Path(info, "Navigation/Text", typeof(TMPro.TextMeshProUGUI));
            // Body is created with its Animator first, so the later paths under Body/ reuse it.
            // Arrow is added as its direct child.
            Path(info, "Body", typeof(Animator));
            Node(info.transform.Find("Body").gameObject, "Arrow");
            // Both sides, Current and Selected, get the same thumb, badge and three texts, so the
            // two subtrees use identical names.
            foreach (string side in new[] { "Current", "Selected" })
            {
                Path(info, "Body/" + side + "/Thumb/Icon", typeof(UnityEngine.UI.Image));
                Path(info, "Body/" + side + "/Thumb/Rarity", typeof(UnityEngine.UI.Image));
                Path(info, "Body/" + side + "/Thumb/Ability 1");
                Path(info, "Body/" + side + "/Thumb/Ability 2");
                Path(info, "Body/" + side + "/Rarity Badge", typeof(UnityEngine.UI.Image));
                foreach (string text in new[] { "Name", "Ability 1", "Ability 2" })
                    Path(info, "Body/" + side + "/" + text, typeof(TMPro.TextMeshProUGUI));
            }
            // Result gets four ability texts, Ability 1 to Ability 4.
            for (int i = 1; i <= 4; i++)
                Path(info, "Result/Ability " + i, typeof(TMPro.TextMeshProUGUI));
            Path(info, "Buttons/Purchase Button", typeof(UnityEngine.UI.Button));
            Path(info, "Buttons/Purchase Button/Price", typeof(TMPro.TextMeshProUGUI));
            Path(info, "Buttons/Equip Button", typeof(UnityEngine.UI.Button));
            // SEQInformation and LobbyBroadcasting are added after the whole studio exists. The
            // buttons are wired below because their listeners need these instances.
            SEQInformation information = info.AddComponent<SEQInformation>();
            LobbyBroadcasting broadcasting = studio.AddComponent<LobbyBroadcasting>();
            // Purchase and Equip bind SEQInformation's methods on this instance. The sort buttons
            // call ChangeSortMode with 0 for Set and 1 for Category.
            info.transform.Find("Buttons/Purchase Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(information.BuySelectedSEQ);
            info.transform.Find("Buttons/Equip Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(information.EquipSelectedSEQ);
            strip.transform.Find("Sorting/Set Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => broadcasting.ChangeSortMode(0));
            strip.transform.Find("Sorting/Category Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => broadcasting.ChangeSortMode(1));
        }

        // The studio's platform window: its regions are laid out under "Regions"; the studio's Platform Button opens it, Close closes it.
        static void Platforms(GameObject uiManager)
        {
            // Requires Studio to have run: Broadcasting must be a direct child of the UI manager
            // with LobbyBroadcasting on it. Otherwise Find returns null and reading its gameObject
            // throws.
            GameObject studio = uiManager.transform.Find("Broadcasting").gameObject;
            GameObject window = Node(studio, "Platform Window");
            Node(window, "Regions", typeof(RectTransform));
            LobbyBroadcasting broadcasting = studio.GetComponent<LobbyBroadcasting>();
            // Path reuses Studio's Panel and adds Platform Button there. That button opens the
            // window with true, and the window's Close calls the same method with false.
            Path(studio, "Panel/Platform Button", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => broadcasting.OpenPlatformWindow(true));
            Node(window, "Close", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => broadcasting.OpenPlatformWindow(false));
            // A region's info (a tap on the region opens it): its platforms' buildings and the player's ranking rows
            GameObject info = Node(window, "Region Info");
            Node(info, "Buildings", typeof(RectTransform));
            Node(info, "Ranking", typeof(RectTransform));
            // Region Info has its own Close, which calls CloseRegionInfo, separate from the
            // window's Close.
            Node(info, "Close", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(broadcasting.CloseRegionInfo);
        }

        static GameObject Panel(GameObject parent, string name, Vector2 position)
        {
            // The cast below relies on the RectTransform that Node adds here.
            GameObject panel = Node(parent, name, typeof(RectTransform));
            ((RectTransform)panel.transform).anchoredPosition = position;
            return panel;
        }

        // The base camp's objects: the garage's vehicle model with its skill effect.
        static void LobbyObjects(GameObject baseCamp)
        {
            // LobbyObjectManager sits on BaseCamp itself. The garage's Vehicle Model carries an
            // Animator and LobbyModel, with a Skill Effect particle child.
            baseCamp.AddComponent<LobbyObjectManager>();
            GameObject model = Node(Node(baseCamp, "Garage"), "Vehicle Model", typeof(Animator), typeof(LobbyModel));
            Node(model, "Skill Effect", typeof(ParticleSystem), typeof(LobbyModelEffect));
        }

        // The loading screen, the intro, the user name prompt and the options panel (its buttons call LobbyOption's methods).
        static void ServiceScreens(GameObject ui)
        {
            // The loading screen's Progress (with its 400 by 20 Gauge and Text) and the Version
            // text exist before LoadingScreen is added.
            GameObject loading = Node(ui, "Loading Screen");
            GameObject progress = Node(loading, "Progress");
            Node(progress, "Gauge", typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
            Node(progress, "Text", typeof(TMPro.TextMeshProUGUI));
            Node(loading, "Version", typeof(TMPro.TextMeshProUGUI));
            loading.AddComponent<LoadingScreen>();

            GameObject intro = Node(ui, "Intro");
            GameObject scenes = Node(intro, "Scenes");
            // Three intro scenes named 1, 2 and 3 start inactive, as does the intro's Button.
            for (int i = 1; i <= 3; i++) Node(scenes, i.ToString()).SetActive(false);
            GameObject next = Node(intro, "Button", typeof(UnityEngine.UI.Button));
            next.SetActive(false);
            // AddComponent runs inside the argument, so GUIIntro is added before its OnClickNext
            // is registered on the button.
            next.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(intro.AddComponent<GUIIntro>().OnClickNext);

            // The user name prompt (hidden until the first start's intro ends): the typed name and its OK.
            GameObject userName = Node(ui.transform.Find("UI Manager").gameObject, "User Name");
            // User Name goes under the UI Manager built earlier, found by name from the UI root.
            // Its OK button reads UIManager.Instance at click time.
            Node(userName, "Input Field", typeof(TMPro.TMP_InputField));
            Node(userName, "OK", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => UIManager.Instance.OnClickRegisterUserName());
            userName.SetActive(false);

            GameObject option = Node(ui, "Lobby Option");
            GameObject options = Node(option, "Options");
            GameObject panel = Node(options, "Panel");
            // Options/Panel holds a Graphic/Quality row, plus BGM and SFX rows under Sound, each
            // with a Text and an Icon.
            GameObject quality = Node(Node(panel, "Graphic"), "Quality");
            Node(quality, "Text", typeof(TMPro.TextMeshProUGUI));
            Node(quality, "Icon", typeof(UnityEngine.UI.Image));
            GameObject sound = Node(panel, "Sound");
            foreach (string name in new[] { "BGM", "SFX" })
            {
                GameObject s = Node(sound, name);
                Node(s, "Text", typeof(TMPro.TextMeshProUGUI));
                Node(s, "Icon", typeof(UnityEngine.UI.Image));
            }
            // Options, Language and Staff start inactive. LobbyOption is added on their parent
            // after they exist.
            options.SetActive(false);
            Node(option, "Language").SetActive(false);
            Node(option, "Staff").SetActive(false);
            option.AddComponent<LobbyOption>();
        }

        // The in-game controls and HUD: the steering (arrow keys), the basic weapon button and the health bar.
        static void InGameControls(GameObject ui)
        {
            // The in-game canvas goes directly under UI, not under the UI manager. The weapon
            // button and health bar get their components after their children exist.
            GameObject canvas = Node(ui, "InGame Canvas", typeof(Canvas));
            Node(canvas, "Steering", typeof(Steering));
            GameObject weapon = Node(canvas, "Basic Weapon");
            Node(Node(weapon, "Button", typeof(Animator)), "Icon", typeof(UnityEngine.UI.Image));
            weapon.AddComponent<BasicWeaponButton>();
            GameObject healthBar = Node(canvas, "Health Bar");
            Node(healthBar, "Current", typeof(UnityEngine.UI.Image));
            Node(healthBar, "Decrement", typeof(UnityEngine.UI.Image));
            Node(healthBar, "Text", typeof(TMPro.TextMeshProUGUI));
            healthBar.AddComponent<InGameHealthBar>();
        }

        // The vehicle shop: its menu under the UI manager, and the room's control panel, odds graph and scores.
        static void VehicleShop(GameObject uiManager, GameObject baseCamp)
        {
            // The room side lives at BaseCamp/Rooms/Vehicle Shop/Canvas, while the menu side is a
            // Vehicle Shop object under the UI manager. LobbyVehicleShop goes on the menu side.
            GameObject canvas = Node(Node(Rooms(baseCamp), "Vehicle Shop"), "Canvas");
            GameObject panel = Node(canvas, "Control Panel");
            Node(Node(panel, "Purchase Button"), "Text", typeof(TMPro.TextMeshProUGUI));
            Node(panel, "Proceed Button").SetActive(false);
            Node(panel, "Busy Message", typeof(TMPro.TextMeshProUGUI)).SetActive(false);
            // The graph's RectTransform is sized 500 by 20 on the next line.
            GameObject graph = Node(canvas, "Graph", typeof(RectTransform), typeof(Vectrosity.VectorObject2D));
            ((RectTransform)graph.transform).sizeDelta = new Vector2(500, 20);
            // The graph's line gets six points, each (0, 0), since a new Vector2 array holds
            // default values.
            graph.GetComponent<Vectrosity.VectorObject2D>().vectorLine.points2.AddRange(new Vector2[6]);
            GameObject texts = Node(canvas, "Texts");
            GameObject shop = Node(uiManager, "Vehicle Shop");
            GameObject variations = Node(Node(shop, "Menu"), "Variations");
            // Each of the five rarities gets a text under the room's Texts and an inactive entry
            // under the menu's Variations, both named after the rarity.
            foreach (string rarity in new[] { "Common", "Rare", "Epic", "Legendary", "Myth" })
            {
                Node(texts, rarity, typeof(TMPro.TextMeshProUGUI));
                Node(variations, rarity, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).SetActive(false);
            }
            // The menu is hidden after its variations exist and before LobbyVehicleShop is added.
            shop.transform.Find("Menu").gameObject.SetActive(false);
            shop.AddComponent<LobbyVehicleShop>();
        }

        // The delivery (moving mart): its menu under the UI manager with five reward slots, and the room's roll number.
        static void Delivery(GameObject uiManager, GameObject baseCamp)
        {
            // The room's Number is a TextMeshPro, the world-space text type, unlike the UGUI texts
            // used elsewhere.
            Node(Node(Rooms(baseCamp), "Delivery"), "Number", typeof(TMPro.TextMeshPro));
            GameObject delivery = Node(uiManager, "Delivery");
            GameObject panel = Node(delivery, "Panel");
            GameObject slots = Node(panel, "Slot Information");
            for (int i = 0; i < 5; i++)
            {
                // The five slots sit 120 units apart, centred on 0: Slot 1 at -240 + 120 * 0 =
                // -240, Slot 3 at 0 and Slot 5 at 240.
                GameObject slot = Panel(slots, "Slot " + (i + 1), new Vector2(-240 + 120 * i, 0));
                slot.AddComponent<UnityEngine.UI.Image>();
                slot.AddComponent<CanvasGroup>();
                // Each slot has a Number image holding its own Number text and a Picked marker, so
                // the name Number appears twice along Slot n/Number/Number.
                GameObject number = Node(slot, "Number", typeof(UnityEngine.UI.Image));
                Node(number, "Number", typeof(TMPro.TextMeshProUGUI));
                Node(number, "Picked");
                Node(slot, "Category", typeof(UnityEngine.UI.Image));
                Node(slot, "Name", typeof(TMPro.TextMeshProUGUI));
                Node(slot, "Detail");
            }
            // The price text sits at Buy Button/Price/Count.
            Node(Node(Node(panel, "Buy Button"), "Price"), "Count", typeof(TMPro.TextMeshProUGUI));
            Node(panel, "Proceed Button");
            GameObject detail = Panel(panel, "Detailed Information", new Vector2(0, 150));
            Node(detail, "Ability 1", typeof(TMPro.TextMeshProUGUI));
            Node(detail, "Ability 2", typeof(TMPro.TextMeshProUGUI));
            // The panel is hidden before LobbyDelivery is added on the Delivery object.
            panel.SetActive(false);
            delivery.AddComponent<LobbyDelivery>();
        }

        // The base camp's rooms (made by the first screen that needs them).
        static GameObject Rooms(GameObject baseCamp)
        {
            // Returns BaseCamp's direct child Rooms, creating it only when absent, so repeated
            // calls return one shared object.
            Transform rooms = baseCamp.transform.Find("Rooms");
            return rooms != null ? rooms.gameObject : Node(baseCamp, "Rooms");
        }

        // The canvas of the labels over world positions, with the invincible mark (hidden until the car is invincible).
        static void Canvas3D(GameObject uiManager)
        {
            // InGameInvincibleMark is added before the mark is set inactive. Its gauge fill is
            // Gauge/Current.
            GameObject canvas = Node(uiManager, "Canvas 3D", typeof(RectTransform), typeof(Canvas));
            GameObject mark = Node(canvas, "Invincible Mark");
            Node(Node(mark, "Gauge"), "Current", typeof(UnityEngine.UI.Image));
            mark.AddComponent<InGameInvincibleMark>();
            mark.SetActive(false);
        }

        // The pause panel (hidden until a run is paused), its Resume button sets the run going.
        static void PausePanel(GameObject uiManager)
        {
            GameObject pause = Node(uiManager, "Pause");
            // This GetComponent needs UIManager, which Build adds before calling this builder.
            // ResumeGame is bound to that instance here.
            UIManager manager = uiManager.GetComponent<UIManager>();
            Node(pause, "Resume", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(manager.ResumeGame);
            pause.SetActive(false);
        }

        // The result screen (inactive until the run ends): its texts, the Next, Ad and Return buttons, the reward
        // slots, the ranking and the notification. Its animation events are tapped as InGameResult.OnAnimationEvent.
        static void ResultScreen(GameObject parent)
        {
            // Result carries an Animator. Path builds each text's parent chain, reusing shared
            // parents such as Panel/Result/Body across the lists.
            GameObject result = Node(parent, "Result", typeof(Animator));
            foreach (string path in new[] { "Monitor/Offline", "Panel/Result/Body/Viewer/Count", "Panel/Result/Body/Money/Star/Count",
                "Panel/Result/Body/Money/Like/Count", "Panel/Reward/Body/Viewer/Count", "Panel/Reward/Body/Progress/Slider/Count/Count",
                "Panel/Reward/Body/Progress/Final Reward/Count", "Ranking/Ranking", "Ranking/Score", "Panel/Notification/Description" })
                Path(result, path, typeof(TMPro.TextMeshProUGUI));
            foreach (string name in new[] { "Action Category/Count", "Map/Count", "Viewer/Count", "New Record/Count", "Skill/Count",
                "Commission/Title", "Commission/Count", "Action Category/Icons/Attention/Level",
                "Action Category/Icons/Devastator/Level", "Action Category/Icons/Criminal/Level" })
                Path(result, "Panel/Result/Body/Star Detail/" + name, typeof(TMPro.TextMeshProUGUI));
            foreach (string name in new[] { "Basic/Count", "Bonus/Title", "Bonus/Count" })
                Path(result, "Panel/Result/Body/Like Detail/" + name, typeof(TMPro.TextMeshProUGUI));
            // Star Detail and Like Detail already exist from the paths above, so these calls only
            // add a CanvasGroup to each.
            Path(result, "Panel/Result/Body/Star Detail", typeof(CanvasGroup));
            Path(result, "Panel/Result/Body/Like Detail", typeof(CanvasGroup));
            Path(result, "Panel/Result/Body/Viewer/New Record");
            // Crime Meter gets six numbered children, 1 to 6, each with a Highlight.
            for (int i = 1; i <= 6; i++)
                Path(result, "Monitor/Crime Meter/" + i + "/Highlight");
            // Five reward slots, Slot 1 to Slot 5, each get the same named markers plus Icon,
            // Count and Threshold.
            for (int i = 1; i <= 5; i++)
            {
                GameObject slot = Path(result, "Panel/Reward/Body/Rewards/Slot " + i);
                foreach (string name in new[] { "Check", "Active", "Next", "Next Underline", "Achieved Effect" })
                    Node(slot, name);
                Node(slot, "Icon", typeof(UnityEngine.UI.Image));
                Node(slot, "Count", typeof(TMPro.TextMeshProUGUI));
                Node(slot, "Threshold", typeof(TMPro.TextMeshProUGUI));
            }
            Path(result, "Panel/Reward/Body/Progress/Final Reward/Icon", typeof(UnityEngine.UI.Image));
            Path(result, "Panel/Reward/Body/Progress/Final Reward/Check");
            Path(result, "Panel/Reward/Body/Progress/Final Reward/Achieved Back");
            // The progress bar's Current is sized 600 by 20.
            Path(result, "Panel/Reward/Body/Progress/Current", typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(600, 20);
            Path(result, "Panel/Notification/Icon", typeof(UnityEngine.UI.Image));
            Path(result, "Panel/Result/Ad Button", typeof(UnityEngine.UI.Button));
            GameObject next = Path(result, "Panel/Result/Next Button", typeof(UnityEngine.UI.Button));
            GameObject back = Path(result, "Panel/Reward/Return Button", typeof(UnityEngine.UI.Button));
            // Result is deactivated before InGameResult is added. Both button listeners are wired
            // to that instance afterwards.
            result.SetActive(false);
            InGameResult screen = result.AddComponent<InGameResult>();
            // CrimeStarSprite holds the On sprite at index 0 and the Off sprite at index 1.
            // Resources.Load gives null for a path it does not find.
            screen.CrimeStarSprite = new[] { Resources.Load<Sprite>("Icons/Crime_Star_On"), Resources.Load<Sprite>("Icons/Crime_Star_Off") };
            next.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(screen.OnClickResultNextButton);
            back.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(screen.OnClickReturnToLobbyButton);
        }

        // The object at the "a/b/c" path under root, made with its missing parents; the last gets the components.
        static GameObject Path(GameObject root, string path, params Type[] components)
        {
            // Each name is looked up as a direct child with Transform.Find and created when
            // absent. Calling Path twice on the same path reuses the objects but adds the
            // components again.
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
                t = t.Find(name) ?? Node(t.gameObject, name).transform;
            foreach (Type c in components)
                t.gameObject.AddComponent(c);
            return t.gameObject;
        }

        static GameObject Root(string name)
        {
            // New roots are set inactive at once, so nothing under them is active until Build
            // activates the root.
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        // A child object named name under parent, carrying the given components.
        public static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            // SetParent with worldPositionStays false keeps the new object's local values, so it
            // starts at its parent's local origin. Components are added in the order given.
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        static void Pose(GameObject parent, string name, Vector3 position, Vector3 euler)
        {
            // Position and rotation are set in world space, not relative to the parent.
            GameObject node = Node(parent, name);
            node.transform.position = position;
            node.transform.eulerAngles = euler;
        }
    }
}
