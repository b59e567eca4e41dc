// Stand-in for UnityEngine's Sprite: a blank placeholder named after the path it was loaded from.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }
}
