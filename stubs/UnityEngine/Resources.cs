// Stand-in for Unity's Resources (UnityEngine): Load reads the file under Resources/ beside the build output;
// .xml, .txt and .bytes give a TextAsset; a prefab the host set in EngineHost.prefabs is given as it is; anything
// else (prefabs, art, missing files) gives null.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".xml", ".txt", ".bytes" };

        public static Object Load(string path)
        {
            if (EngineHost.prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
                .FirstOrDefault(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
    }
}
