// Stand-in for UnityEngine's SystemLanguage: the device language list.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Belarusian, English, Russian, Ukrainian, Unknown,
    }
}
