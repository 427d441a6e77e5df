/*
 * Stand-in for Unity's assets and devices: Resources (text tables from Resources/<path>.txt beside
 * the assemblies; prefabs, art and sound as blank placeholders), TextAsset, Texture2D (PNG through
 * StbImageSharp / StbImageWriteSharp), Sprite, AudioClip, AudioSource, Cursor and PlayerPrefs (a
 * file in Application.persistentDataPath). Sound and cursor change nothing that is shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum CursorMode { Auto, ForceSoftware }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }

        /// <summary>Row by row from the bottom: [0] is the bottom-left pixel.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        /// <summary>
        /// This is empty here because pixels are read straight from the array. Unity's Apply
        /// uploads pending changes to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, height - 1 - y);
                    int o = (y * width + x) * 4;
                    data[o] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
                    data[o + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
                    data[o + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
                    data[o + 3] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255);
                }
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = (y * width + x) * 4;
                    SetPixel(x, height - 1 - y, new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f, image.Data[o + 2] / 255f, image.Data[o + 3] / 255f));
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// This stub plays nothing, unlike Unity, which plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class Cursor
    {
        /// <summary>
        /// The cursor is left unchanged here, unlike Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Resources
    {
        const int BlankSize = 64;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string FilePath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
        }

        public static Object Load(string path)
        {
            // This picks a TextAsset when a .txt file exists and a blank texture otherwise. Unity
            // loads whatever asset is at the path, or null when there is none.
            return File.Exists(FilePath(path)) ? Load<TextAsset>(path) : (Object)Load<Texture2D>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset)) return (T)asset;
            // Only .txt text under Resources beside the assemblies is read. Prefabs, textures,
            // sprites and clips come back as new blank objects for any path, where Unity gives
            // null for a missing asset.
            if (typeof(T) == typeof(TextAsset))
            {
                if (!File.Exists(FilePath(path))) return null;
                asset = new TextAsset { name = path, text = File.ReadAllText(FilePath(path)) };
            }
            else if (typeof(T) == typeof(GameObject)) asset = new GameObject(Path.GetFileName(path), true);
            else if (typeof(T) == typeof(Texture2D)) asset = new Texture2D(BlankSize, BlankSize) { name = path };
            else if (typeof(T) == typeof(Sprite)) asset = new Sprite { name = path, texture = new Texture2D(BlankSize, BlankSize) };
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip { name = path };
            else return null;
            cache[key] = asset;
            return (T)asset;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            // The whole file is rewritten on each Set, whereas Unity writes PlayerPrefs to disk on
            // Save or on quit.
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int result;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v;
            float result;
            return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }
}
