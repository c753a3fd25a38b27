// Stand-in for Unity's engine (UnityEngine): resource loading and assets. Plain replacement; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // name.txt -> TextAsset, name.png -> blank Texture2D; missing -> null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string dir in Folders())
            {
                string file = Path.Combine(dir, path);
                string name = Path.GetFileName(path);
                if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
                {
                    return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
                }
                if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
                {
                    // A .png file yields a blank 1x1 Texture2D and the image is never read, unlike
                    // Unity, which returns the imported texture at its real size.
                    return new Texture2D(1, 1) { name = name };
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Finishes at once and frees nothing, unlike Unity, whose operation completes on later
            // frames.
            return new AsyncOperation { isDone = true };
        }

        static string[] Folders()
        {
            string game = null;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name == "Game" && !string.IsNullOrEmpty(a.Location))
                {
                    game = Path.Combine(Path.GetDirectoryName(a.Location), "Resources");
                }
            }
            string here = Path.Combine(AppContext.BaseDirectory, "Resources");
            return game == null ? new[] { here } : new[] { here, game };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        // Nothing is rendered here, so the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class Font : Object
    {
    }
}
