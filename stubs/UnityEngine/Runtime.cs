// Stand-in for UnityEngine's runtime services: Input, Application, Debug, SystemInfo, LayerMask, Camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, LeftArrow = 276, RightArrow = 275, UpArrow = 273 }

    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        // The host presses a key: GetKeyDown answers true until the end of the next frame.
        public static void PressKey(KeyCode key) { _down.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

        internal static void EndFrame() { _down.Clear(); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, LinuxPlayer = 13, IPhonePlayer = 8 }

    public static class Application
    {
        // Set by the host (its --data option) or a test: the folder the game writes its save to.
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static bool IsQuitting { get; private set; }
        public static event Action quitting;

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // No browser here: the address is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit()
        {
            IsQuitting = true;
            if (quitting != null) quitting();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class SystemInfo
    {
        // Stable for this machine, as a device's id is.
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName.GetHashCode().ToString("x8") + Environment.UserName.GetHashCode().ToString("x8"); }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // Layers past Unity's built-in ones are assigned in the order the game first names them.
        public static int NameToLayer(string name)
        {
            if (!_layers.Contains(name)) _layers.Add(name);
            return _layers.IndexOf(name);
        }

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (var n in names) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public float fieldOfView = 60f;

        internal const float ScreenWidth = 1280f, ScreenHeight = 720f;

        // Perspective projection onto a 1280x720 screen: x and y run 0..1 across the view, z is the depth.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * ScreenWidth / ScreenHeight;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }
    }
}
