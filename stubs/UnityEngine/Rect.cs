// Stand-in for UnityEngine's Rect: a rectangle's width.
namespace UnityEngine
{
    public struct Rect
    {
        public float width;
    }
}
