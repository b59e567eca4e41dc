// Stand-in for UnityEngine.Events' UnityEventBase: common base of UnityEvents.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
    }
}
