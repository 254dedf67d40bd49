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
            InGameControls(ui);

            cameras.SetActive(true);
            ui.SetActive(true);
            managers.SetActive(true);
            ui.transform.Find("InGame Canvas").gameObject.SetActive(true);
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

        // The in-game controls and HUD: the steering (arrow keys), the basic weapon button and the health bar.
        static void InGameControls(GameObject ui)
        {
            // Woken after the managers: its GUIs listen to the Event Manager as they wake.
            GameObject canvas = Node(ui, "InGame Canvas", typeof(Canvas));
            canvas.SetActive(false);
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
