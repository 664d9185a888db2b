// Stand-in for Unity's Screen (UnityEngine): the screen size the host sets (720x1280 by default).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return EngineHost.screenWidth; } }
        public static int height { get { return EngineHost.screenHeight; } }
        public static float dpi { get { return 320f; } }
    }
}
