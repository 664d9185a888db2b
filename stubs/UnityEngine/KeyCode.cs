// Stand-in for Unity's KeyCode (UnityEngine): the keys the scripts ask about, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }
}
