// Stand-in for UnityEngine.Resources, TextAsset, WWW and AssetBundle: assets read from local files (and host-registered assets).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object asset;
            if (Engine.assets.TryGetValue(path, out asset) && asset) return type.IsInstanceOfType(asset) ? asset : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
            // A request for Texture or Texture2D yields a 2x2 Texture2D even when no image file
            // exists, and a found image is never read; Unity returns null for a missing asset and
            // loads the real image.
            bool texture = typeof(Texture).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(Texture2D));
            if (texture || (type.IsAssignableFrom(typeof(Texture2D)) && Array.Exists(imageExtensions, e => File.Exists(file + e))))
                return new Texture2D(2, 2) { name = Path.GetFileName(path) };
            return null;
        }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Decode(data); } }
        internal static string Decode(byte[] b)
        {
            using (StreamReader r = new StreamReader(new MemoryStream(b), Encoding.UTF8, true)) return r.ReadToEnd();
        }
    }

    // A request over file: URLs or local paths (relative ones against the working folder, then the program's folder); done one frame later.
    public class WWW : IDisposable
    {
        readonly int startFrame = Time.frameCount;
        readonly string path;
        readonly byte[] data;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
            { error = "Could not resolve host: no network in this player"; return; }
            path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? FilePath(url) : url;
            if (!Path.IsPathRooted(path) && !File.Exists(path)) path = Path.Combine(AppContext.BaseDirectory, path);
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
        static string FilePath(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url.Substring(5).TrimStart('/');
        }
        /// <summary>
        /// The version is ignored and nothing is cached; Unity keeps downloaded bundles in its
        /// cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Time.frameCount > startFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : TextAsset.Decode(data); } }
        public Texture2D texture { get { return data == null ? null : new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) }; } }
        public AssetBundle assetBundle
        {
            get { return data == null ? null : bundle ?? (bundle = new AssetBundle(data) { name = Path.GetFileNameWithoutExtension(path) }); }
        }
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        internal readonly byte[] data;
        internal AssetBundle(byte[] data) { this.data = data; }
        /// <summary>
        /// The flag is ignored; Unity's Unload(true) also destroys objects loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }
}
