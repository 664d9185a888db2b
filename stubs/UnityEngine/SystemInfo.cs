// Stand-in for Unity's SystemInfo (UnityEngine): this machine's processors; there is no graphics device here.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
