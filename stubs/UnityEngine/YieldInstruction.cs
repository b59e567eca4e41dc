// Stand-in for UnityEngine's YieldInstruction: base of things a coroutine can yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
