// Stand-in for UnityEngine's KeyCode: the keys the game asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape, Return, Space, Backspace, Tab,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Mouse0, Mouse1,
    }
}
