/*
 * Offers the sun bonus. The period text is set once in Init from the bonus's Duration setting. The
 * action buys the bonus through Payer. On success the current slot income is doubled for a time
 * and the Sun page is requested; otherwise the ads error page is requested.
 */
using CyreLor;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
	public class WindowBonusSun : Window
	{
		[SerializeField]
		private Button btnClose = null;
		[SerializeField]
		private Button btnAction = null;
		[SerializeField]
		private TextMeshProUGUI period = null;

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			btnClose.onClick.AddListener(() => Reaction(StaticType.UI, Message.RequestPage, Page.Base));
			btnAction.onClick.AddListener(Action);

			// Set only in Init, so later changes to the Duration setting don't show here.
			period.SetText(String.Format(ExtensionMethods.Translate("bonusSun_period"), ((int)GetRef<ReferenceTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.sun").Settings[SettingName.Duration].current).GetDigitTimeString(4, false, true)));
		}


		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow(parameters);
		}

		private void Action()
		{
			GetData<DataTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.sun").Buy(Payer, true, OnAdsComplete);
		}

		private void OnAdsComplete(bool complete)
		{
			if (complete)
			{
				// The doubling is applied only after a completed purchase, before the Sun page
				// opens.
				GetDatas<CyreLor.FARM.DataSlotsFarm>(ReferenceType.Slots).MultiplyCurrentIncomeTemporarily(2d);
				Reaction(StaticType.UI, Message.RequestPage, Page.Sun);
			}
			else
				Reaction(StaticType.UI, Message.RequestPage, Page.AdsError);
		}
	}
}
