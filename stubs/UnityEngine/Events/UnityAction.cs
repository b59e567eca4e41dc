// Stand-in for UnityEngine.Events' UnityAction delegates: listener callbacks.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
