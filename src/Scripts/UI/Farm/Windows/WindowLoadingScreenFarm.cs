/*
 * A farm loading screen that fills a progress bar and shows the translated loading caption with a
 * whole-number percentage, so 0.456 gives 45%. A SetStartPage message records which page to open
 * after loading. ToNext requests the privacy policy page if that flag exists and is false.
 * Otherwise it requests the base page and, if a different start page was set, requests that page
 * after a short coroutine delay.
 */
using CyreLor.COMMON;
using CyreLor.FARM;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
	public class WindowLoadingScreenFarm : WindowLoadingScreen
	{
		[SerializeField]
		private Image progressBar;

		private string localized = "";

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			// Translated once in Init and reused on every progress update.
			localized = ExtensionMethods.Translate("caption_loading");
		}

		protected override void LoadingProgress(float progress)
		{
			progressBar.fillAmount = progress;
			percentText.SetText(localized + (int)(progress * 100) + "%");
		}

		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);
			if (message == Message.SetStartPage)
				startPage = parameters.Get<Page>(0);
		}

		protected override void ToNext()
		{
			dataPrivacyPolicy = GetData<DataBool>(ReferenceType.Bools, dataPrivacyBoolId);
			if (dataPrivacyPolicy != null && dataPrivacyPolicy.Value == false)
			{
				Event(Message.RequestPage, Page.PrivatePolicy);
				return;
			}

			this.Event(Message.RequestPage, Page.Base);
			if (startPage != Page.Base)
				Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, NextPage());
		}

		private IEnumerator NextPage()
		{
			// The 0.01 s wait puts the start page request after the base page request, in a later
			// frame.
			yield return new WaitForSeconds(0.01f);
			this.Event(Message.RequestPage, startPage);
		}
	}
}
