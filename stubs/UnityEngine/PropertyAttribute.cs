// Stand-in for Unity's PropertyAttribute (UnityEngine): base of attributes that change how the editor shows a field.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
