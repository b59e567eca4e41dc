/*
 * Shows the rain bonus offer and its running state. Init hooks the buttons and the bonus change
 * event. AfterShow and every bonus change call UpdateCloudBonus, which picks one of three text
 * sets: inactive, active, or expiring once the time left is at or below the Reduction setting.
 * While the bonus runs, Update rewrites the countdown every frame. Update also re-runs
 * UpdateCloudBonus once, when the time left crosses into the expiring range. The action buys the
 * bonus through Payer and then requests the base page on success or the ads error page on failure.
 */
using CyreLor;
using CyreLor.FARM;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
	public class WindowBonusCloud : Window
	{
		[SerializeField]
		private Button btnClose = null;
		[SerializeField]
		private Button btnAction = null;
		[SerializeField]
		private TextMeshProUGUI period = null;
		[SerializeField]
		private TextMeshProUGUI description = null;
		[SerializeField]
		private TextMeshProUGUI title = null;
		[SerializeField]
		private TextMeshProUGUI buttonText = null;

		private DataTimeBonus bonus;

		/// <summary>
		/// Set while the bonus is running, so that Update redraws the countdown.
		/// </summary>
		private bool dynamicTime;
		/// <summary>
		/// Set while showing the expiring texts, so that Update switches to them only once.
		/// </summary>
		private bool expiring;

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			btnClose.onClick.AddListener(() => Reaction(StaticType.UI, Message.RequestPage, Page.Base));
			btnAction.onClick.AddListener(Action);

			bonus = GetData<DataTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.rain");
			bonus.OnChangedItem += UpdateCloudBonus;
		}

		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow(parameters);
			UpdateCloudBonus();
		}

		private void UpdateCloudBonus()
		{
			if (bonus.Left.current > 0f)
			{
				// Above Reduction counts as active; at or below it counts as expiring. With
				// Reduction 60, for example, 61 s left shows the active texts and 60 s shows the
				// expiring ones.
				if (bonus.Left.current > (float)bonus.Reference.Settings[SettingName.Reduction])
				{
					expiring = false;
					title.SetText(ExtensionMethods.Translate("bonusCloud_title_active"));
					buttonText.SetText(ExtensionMethods.Translate("bonusCloud_button_active"));
					description.SetText(String.Format(ExtensionMethods.Translate("bonusCloud_description_active"), ExtensionMethods.ToTime(bonus.Reference.Settings[SettingName.Duration].current)));
				}
				else
				{
					expiring = true;
					title.SetText(ExtensionMethods.Translate("bonusCloud_title_expiring"));
					buttonText.SetText(ExtensionMethods.Translate("bonusCloud_button_expiring"));
					description.SetText(String.Format(ExtensionMethods.Translate("bonusCloud_description_expiring"),
						ExtensionMethods.ToTime(bonus.Reference.Settings[SettingName.Duration].current),
						ExtensionMethods.ToTime(bonus.Reference.Settings[SettingName.Duration].Max)
						));
				}
				dynamicTime = true;
			}
			else
			{
				dynamicTime = false;
				title.SetText(ExtensionMethods.Translate("bonusCloud_title"));
				buttonText.SetText(ExtensionMethods.Translate("bonusCloud_button"));
				description.SetText(ExtensionMethods.Translate("bonusCloud_description"));
				// While inactive, the period shows the full Duration setting instead of a
				// countdown.
				period.SetText(((int)bonus.Reference.Settings[SettingName.Duration].current).GetTimeString(1) + "!");
			}
		}

		private void Action()
		{
			bonus.Buy(Payer, true, OnAdsComplete);
		}

		private void OnAdsComplete(bool complete)
		{
			if (complete)
				Reaction(StaticType.UI, Message.RequestPage, Page.Base);
			else
				Reaction(StaticType.UI, Message.RequestPage, Page.AdsError);
		}

		private void Update()
		{
			if (dynamicTime)
			{
				// Catches the crossing into the expiring range between bonus change events.
				if (!expiring && bonus.Left.current <= (float)bonus.Reference.Settings[SettingName.Reduction])
					UpdateCloudBonus();
				period.SetText(((int)bonus.Left.current).GetTimeString(4, true));
			}
		}
	}
}
