// Stand-in for Unity's Application (UnityEngine): platform facts the host sets, and scene loading that
// finishes at once: the scene's name is noted and every object of the old scene not kept by DontDestroyOnLoad
// goes at the end of the frame.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static RuntimePlatform platform { get { return EngineHost.platform; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.systemLanguage; } }
        public static NetworkReachability internetReachability { get { return EngineHost.internetReachability; } }
        public static string version { get { return typeof(Application).Assembly.GetName().Version.ToString(2); } }
        public static string bundleIdentifier { get { return "com.Company.ProductName"; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name)
        {
            foreach (GameObject g in EngineHost.objects.ToArray())
                if (g.transform.parent == null && !g.keptAcrossLoads) Object.Destroy(g);
            loadedLevelName = name;
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            LoadLevel(levelName);
            return new AsyncOperation();
        }

        public static void Quit() { Debug.Log("Application.Quit: the player would close now."); }
    }
}
