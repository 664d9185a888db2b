// Stand-in for Unity's AndroidJavaObject (UnityEngine): a Java object; this is not Android, so there is no Java VM
// and constructing one throws, as Unity does off-device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected AndroidJavaObject() { throw new Exception("AndroidJavaObject: there is no Java VM; this is not Android."); }

        public T Call<T>(string methodName, params object[] args) { throw new InvalidOperationException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new InvalidOperationException(); }
        public T GetStatic<T>(string fieldName) { throw new InvalidOperationException(); }
    }
}
