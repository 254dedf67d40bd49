// Stand-in for UnityEngine's Resources: a TextAsset reads the file of that name under the game's Resources folder
// (copied next to the build); missing art is a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // The folder the game's Resources are read from; the build copies src/Resources next to the assemblies.
        public static string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(Folder, path);
                if (!File.Exists(file)) return null;
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            var placeholder = (T)Activator.CreateInstance(typeof(T), true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static void UnloadUnusedAssets() { }
    }
}
