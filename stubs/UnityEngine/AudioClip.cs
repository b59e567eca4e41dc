// Stand-in for UnityEngine's AudioClip: a silent placeholder named after the path it was loaded from.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
