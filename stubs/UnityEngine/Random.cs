// Stand-in for Unity's Random (UnityEngine): Range with Unity's rules (int max exclusive, float max inclusive).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
        }

        public static float RandomRange(float min, float max) { return Range(min, max); }
    }
}
