// Stand-in for Unity's HideInInspector (UnityEngine): the field is still serialized, only not shown in the editor.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
