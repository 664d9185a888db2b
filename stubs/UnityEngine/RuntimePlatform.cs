// Stand-in for Unity's RuntimePlatform (UnityEngine), with Unity's values.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
}
