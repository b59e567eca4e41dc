using System;
using System.Collections;
using CyreLor.Sound;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Progress of a tutorial. The farm runs none, so UIBase.DataTutorial is null there.
    /// </summary>
    public class DataTutorial
    {
        public bool IsCompleted { get; set; }
    }

    /// <summary>
    /// The base of every window and item: Awake initializes it, and it reaches the game's data and
    /// services.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
        }

        public IPayer Payer => ExtensionsBase.Profile;

        public SoundPlayer Sounds => SoundPlayer.Instance;

        public IUI UI => StaticType.UI.Instance<IUI>();

        public DataTutorial DataTutorial => null;

        public string Translate(string key) => key.Translate();

        public T GetData<T>(ReferenceType type, string id) where T : class => type.GetData<T>(id);

        public T GetDatas<T>(ReferenceType type) where T : class => type.GetDatas<T>();

        public T GetRef<T>(ReferenceType type, string id) where T : class => type.GetRef<T>(id);

        public T Instance<T>(StaticType type) => type.Instance<T>();

        public void Reaction(StaticType type, Message message, params object[] parameters) => type.Reaction(message, parameters);

        public void Event(Message message, params object[] parameters) => StaticType.UI.Event(message, parameters);

        public IUIItem Create(UIItemType type, Transform parent, params object[] parameters) => type.Create(parent, parameters);

        public string GetTimeString(int seconds, int parts, bool digital = false, bool upper = false, bool noSpaces = false, bool padded = false, bool keepZeros = false, bool fullNames = false)
        {
            return seconds.GetTimeString(parts, digital, upper, noSpaces, padded, keepZeros, fullNames);
        }

        public int GetRnd(int max, bool negative = false) => ExtensionMethods.GetRnd(max, negative);

        /// <summary>
        /// Runs the action after the seconds, even if this object is hidden by then.
        /// </summary>
        public void DelayedAction(float seconds, Action action)
        {
            StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, Delayed(seconds, action));
        }

        private static IEnumerator Delayed(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }

    /// <summary>
    /// A window: shown and hidden by the page manager, and a subscriber of the UI's messages.
    /// </summary>
    public class Window : UIBase, ISubscriber
    {
        public string Description { get; set; }

        protected override void Init()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        protected virtual void AfterShow(params object[] parameters)
        {
        }

        protected virtual void AfterHide(params object[] parameters)
        {
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        protected virtual void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        /// <summary>
        /// Goes back to the base page, after the delay where it is positive.
        /// </summary>
        public void Close(float delay = 0)
        {
            if (delay > 0)
            {
                DelayedAction(delay, () => StaticType.UI.Reaction(Message.RequestPage, Page.Base));
            }
            else
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            }
        }

        internal void Show(object[] parameters)
        {
            gameObject.SetActive(true);
            AfterShow(parameters);
        }

        internal void Hide()
        {
            AfterHide();
            gameObject.SetActive(false);
        }
    }
}
