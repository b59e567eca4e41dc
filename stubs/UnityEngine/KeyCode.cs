// Stand-in for UnityEngine's KeyCode: the keys the game asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Mouse0, Mouse1,
    }
}
