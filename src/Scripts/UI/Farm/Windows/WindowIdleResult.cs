/*
 * Shows the income gathered while idle and offers to double it once the daily double timer has run
 * out. While actuateVal is set, Update shows the farm's current ready income every frame. A
 * completed purchase stops that and tweens the shown number from the current income to twice that
 * value, playing a sound each time the formatted text changes. UpdateUI sets the button colour and
 * label from the same timer. Action either closes the window or pays the daily double price, and
 * it treats a failed price check as an ads error.
 */
using CyreLor.FARM;
using CyreLor;
using System;
using UnityEngine;
using CyreLor.COMMON;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI.FARM
{
	public class WindowIdleResult : Window
	{
		[SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
		private int soundScoreUp = -1;

		[SerializeField]
		private Button btnClose;
		[SerializeField]
		private Button btnAction;
		[SerializeField]
		private Image buttonBgr;
		[SerializeField]
		private TextMeshProUGUI val;
		[SerializeField]
		private TextMeshProUGUI buttonText;

		private bool canDouble;
		private bool actuateVal = true;

		private DataSlotsFarm slots;
		private DataFarm farm;
		private DataSlotsFarm Slots { get { if (slots == null) slots = GetDatas<DataSlotsFarm>(ReferenceType.Slots); return slots; } }
		private DataFarm Farm { get { if (farm == null) farm = GetDatas<DataFarm>(ReferenceType.Farm); return farm; } }

		private double percent;
		/// <summary>
		/// Plays the score sound only when the 3-digit formatted text changes, so tween steps that
		/// round to the same string stay silent.
		/// </summary>
		private double Percent
		{
			get { return percent; }
			set
			{
				var newStr = value.ToFormatNumberFarm(digits: 3);
				if (newStr != resString)
                    Sounds.Play(soundScoreUp);
				percent = value;
				resString = newStr;
				val.SetText(resString);
			}
		}

		private string resString = "";

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			btnAction.onClick.AddListener(Action);
		}

		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow(parameters);

			// Showing the window again turns the live income display back on after an earlier
			// doubling tween.
			actuateVal = true;
			val.SetText(Farm.CurrentTotalReadyIncome.ToFormatNumberFarm(digits: 3));
			UpdateUI();
		}
		
		private void UpdateUI()
		{
			buttonBgr.sprite = ResourcesLoader.Load<Sprite>("UI/Icons/Elements/button_square_"
				+ (Farm.Reference.TimeDailyDouble.Left <= 0 ? "yellow" : "green"));
			canDouble = Farm.Reference.TimeDailyDouble.Left <= 0;
			buttonText.SetText(ExtensionMethods.Translate(canDouble ? "idleResult_double" : "idleResult_collect"));
		}

		private void Update()
		{
			if (!Application.isPlaying) return;
			if (actuateVal)
				val.SetText(Farm.CurrentTotalReadyIncome.ToFormatNumberFarm(digits: 3));
		}

		private void Action()
		{
			if (!canDouble)
			{
				Close();
				return;
			}
			// A failed price check goes straight to the failure branch without paying.
			if (Farm.Reference.DailyDoublePrice.Check(Payer))
				Farm.Reference.DailyDoublePrice.Pay(Payer, OnAdsComplete);
			else
				OnAdsComplete(false);
		}

		private void OnAdsComplete(bool complete)
		{
			if (complete)
			{
				actuateVal = false;
				// The target is taken before the timer reset and DailyDoubleIncome run, so the
				// tween ends at twice the income before doubling, for example from 500 to 1000.
				double totalCurrentIncome = Farm.CurrentTotalReadyIncome * 2f;
				Farm.Reference.TimeDailyDouble.Update();
				Percent = Farm.CurrentTotalReadyIncome;
				string tween = DOTween.To(()=>Percent,
					(x)=> Percent = x,
					totalCurrentIncome, 2.5f);
				tween.SetEase(Ease.OutCubic);
				tween.OnComplete(() => UpdateUI());

				GetDatas<DataSlotsFarm>(ReferenceType.Slots).DailyDoubleIncome();
				// Refreshes the button at once after the timer reset; the tween's completion
				// refreshes it again.
				UpdateUI();
			}
			else
				Reaction(StaticType.UI, Message.RequestPage, Page.AdsError);
		}
	}
}
