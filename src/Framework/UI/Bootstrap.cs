using System.Collections;
using System.Collections.Generic;
using CyreLor.FARM;
using CyreLor.Sound;
using CyreLor.UI;
using Services;
using UnityEngine;

namespace CyreLor.COMMON
{
    /// <summary>
    /// The start of the game, on the root of the scene: registers the services, loads the
    /// references and the profile while the loading screen shows the progress, then lets the
    /// loading screen open the pages. Once loaded, it writes the profile when the application quits.
    /// </summary>
    public class Bootstrap : MonoBehaviour
    {
        [SerializeField] private WindowLoadingScreen loadingScreen;

        private ProfileFarm profile;
        private Localization localization;
        private bool loaded;

        private void Awake()
        {
            ExtensionsBase.Clear();
            new GameObject("Sounds").AddComponent<SoundPlayer>().transform.SetParent(transform, false);
            ExtensionsBase.Register(StaticType.Coroutines, gameObject.AddComponent<Coroutines>());
            ExtensionsBase.Register(StaticType.UI, new PageManager(GetComponentsInChildren<Window>(true), loadingScreen));
            ExtensionsBase.Register(StaticType.Localization, localization = new Localization());
            ExtensionsBase.Register(StaticType.RankSystem, new RankSystem());
            ExtensionsBase.Register(StaticType.SummaryInfo, new SummaryInfo());
            ExtensionsBase.Register(StaticType.ProfileCommon, profile = new ProfileFarm());
        }

        private void Start()
        {
            StartCoroutine(Load());
        }

        private IEnumerator Load()
        {
            loadingScreen.Progress(0);
            yield return null;
            References.Load();
            loadingScreen.Progress(0.3f);
            yield return null;
            Dictionary<string, object> saved = ProfileStorage.Read();
            loadingScreen.Progress(0.5f);
            yield return null;
            profile.Deserealize(saved ?? new Dictionary<string, object>());
            localization.Restore();
            DataString login = ReferenceType.Strings.GetData<DataString>("strings.login");
            if (string.IsNullOrEmpty(login.Value))
            {
                login.Set(SignIn.UserName);
            }
            loaded = true;
            loadingScreen.Progress(1);
            yield return null;
            loadingScreen.Loaded();
        }

        private void OnApplicationQuit()
        {
            if (loaded)
            {
                ProfileStorage.Write(profile);
            }
        }
    }
}
