// Stand-in for Unity's SerializeField (UnityEngine): a private field that is serialized (and cloned by Instantiate).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
