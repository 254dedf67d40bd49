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

            Node(managers, "Event Manager", typeof(Common.EventManager));
            Node(managers, "Object Pool Manager", typeof(ObjectPoolManager));
            Node(managers, "Game Manager", typeof(GameManager));
            Node(managers, "World Manager", typeof(WorldManager));
            Node(managers, "Core Manager", typeof(CoreManager));
            Node(managers, "Resource Manager", typeof(ResourceManager));
            Node(managers, "IAP Manager", typeof(IAPManager));

            GameObject lobbyCamera = Node(cameras, "Lobby Camera", typeof(Camera), typeof(UnityStandardAssets.ImageEffects.Antialiasing),
                typeof(HighlightingSystem.HighlightingRenderer), typeof(LobbyCameraController));
            Pose(lobbyCamera, "Garage", new Vector3(0, 12, -20), new Vector3(20, 0, 0));
            Pose(lobbyCamera, "Studio", new Vector3(30, 12, -20), new Vector3(20, 30, 0));
            Pose(lobbyCamera, "Moving Mart", new Vector3(-30, 12, -20), new Vector3(20, -30, 0));
            Pose(lobbyCamera, "Vehicle Shop", new Vector3(0, 12, 30), new Vector3(20, 180, 0));
            Node(cameras, "Game Camera", typeof(Camera), typeof(UnityStandardAssets.ImageEffects.Antialiasing), typeof(OrthoFollowCamera));
            Node(cameras, "Game Camera - Photo");

            GameObject uiManager = Node(ui, "UI Manager");
            ModalDialogue(uiManager);
            uiManager.AddComponent<UIManager>();
            LobbyScreens(ui);

            cameras.SetActive(true);
            ui.SetActive(true);
            managers.SetActive(true);
        }

        static void ModalDialogue(GameObject parent)
        {
            GameObject dialogue = Node(parent, "Modal Dialogue");
            Node(dialogue, "Background", typeof(UnityEngine.UI.Image)).SetActive(false);
            GameObject box = Node(dialogue, "Dialogue");
            Node(box, "Question", typeof(TMPro.TextMeshProUGUI));
            GameObject yesNo = Node(box, "YesNo Panel");
            Node(yesNo, "YES", typeof(UnityEngine.UI.Button));
            Node(yesNo, "NO", typeof(UnityEngine.UI.Button));
            Node(Node(box, "OK Panel"), "OK", typeof(UnityEngine.UI.Button));
            box.SetActive(false);
            dialogue.AddComponent<GUIModalDialogue>();
        }

        // The loading screen, the intro and the options panel (its buttons call LobbyOption's methods).
        static void LobbyScreens(GameObject ui)
        {
            GameObject loading = Node(ui, "Loading Screen");
            GameObject progress = Node(loading, "Progress");
            Node(progress, "Gauge", typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
            Node(progress, "Text", typeof(TMPro.TextMeshProUGUI));
            Node(loading, "Version", typeof(TMPro.TextMeshProUGUI));
            loading.AddComponent<LoadingScreen>();

            GameObject intro = Node(ui, "Intro");
            GameObject scenes = Node(intro, "Scenes");
            for (int i = 1; i <= 3; i++) Node(scenes, i.ToString()).SetActive(false);
            GameObject next = Node(intro, "Button", typeof(UnityEngine.UI.Button));
            next.SetActive(false);
            next.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(intro.AddComponent<GUIIntro>().OnClickNext);

            GameObject option = Node(ui, "Lobby Option");
            GameObject options = Node(option, "Options");
            GameObject panel = Node(options, "Panel");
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
            options.SetActive(false);
            Node(option, "Language").SetActive(false);
            Node(option, "Staff").SetActive(false);
            option.AddComponent<LobbyOption>();
        }

        static GameObject Root(string name)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        // A child object named name under parent, carrying the given components.
        public static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        static void Pose(GameObject parent, string name, Vector3 position, Vector3 euler)
        {
            GameObject node = Node(parent, name);
            node.transform.position = position;
            node.transform.eulerAngles = euler;
        }
    }
}
