// Stand-in for Unity's Time (UnityEngine): frame time as the host steps it; deltaTime and time follow timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount;
        internal static float unscaledTime; // real time the host has stepped (audio runs on it)

        internal static void Reset()
        {
            deltaTime = time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float unscaledDelta)
        {
            deltaTime = unscaledDelta * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDelta;
            frameCount++;
        }
    }
}
