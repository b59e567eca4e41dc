// Stand-in for UnityEngine's SerializeField attribute: marks a non-public field as saved with the object.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }
}
