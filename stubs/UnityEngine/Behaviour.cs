// Stand-in for UnityEngine's Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.inScene) Lifecycle.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => isEnabled && Lifecycle.IsLive(this);

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            isEnabled = ((Behaviour)source).isEnabled;
        }
    }
}
