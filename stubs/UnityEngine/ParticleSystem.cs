// Stand-in for UnityEngine's ParticleSystem: draws nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }
}
