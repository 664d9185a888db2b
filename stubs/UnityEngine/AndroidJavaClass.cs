// Stand-in for Unity's AndroidJavaClass (UnityEngine): a Java class; constructing one throws (this is not Android).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
