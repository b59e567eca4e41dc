/*
 * Runs the farm background: it scales itself to fit the screen height, places and skins the silo
 * button, switches between the rain and ambient loops, plays cart and silo sounds in answer to UI
 * messages, and moves harvested plants into the cart. Init hooks the silo and rain bonus events,
 * then calls UpdateSiloIcon and CheckRainBonus once to set the starting state. Reaction counts
 * SlotHarvested messages since the last ToHarvest, so the departure sound plays when that count
 * reaches the farm's opened slots. Update refreshes the farm's non-idle time stamp and adds frame
 * time to the total time resource every frame.
 */
using CyreLor;
using CyreLor.COMMON;
using CyreLor.FARM;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI.FARM
{
	public class WindowBackground : Window
	{
		[SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
		private int cartReached = -1;
		[SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
		private int cartDeparture = -1;
		[SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
		private int cartArrival = -1;

		[SerializeField, SoundMixerSelector(SoundMixer.Engine)]
		private int soundRain = -1;

		[SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Engine)]
		private int soundAmbient = -1;

		[SerializeField, SoundMixerSelector(SoundMixer.UI)]
		private int soundSiloFall = -1;

		[SerializeField, SoundMixerSelector(SoundMixer.UI)]
		private int soundSiloBounce = -1;

		[SerializeField, SoundMixerSelector(SoundMixer.UI)]
		private int soundSiloBoxOpen = -1;
		[SerializeField]
		private RectTransform cartParent;
		[SerializeField]
		private RectTransform tractor;
		[SerializeField]
		private Button btnSilo;
		[SerializeField]
		private Image siloMoneyIcon;
		[SerializeField]
		private Image siloIcon;

		private DataSilos silos;
		/// <summary>
		/// Counts SlotHarvested messages since the last ToHarvest, which resets it to 0.
		/// </summary>
		private int harvestedSlots = 0;
		private DataTimeBonus bonusRain;
		private AudioSource sourceRain;
		private AudioSource sourceMain;

		private DataResource time;
		/// <summary>
		/// Looked up on first access and cached; Update reads it every frame.
		/// </summary>
		private DataResource TotalTime { get { if (time == null) time = GetData<DataResource>(ReferenceType.Resources, "resources.time"); return time; } }

		private DataFarm farm;
		private DataFarm Farm { get { if (farm == null) farm = GetDatas<DataFarm>(ReferenceType.Farm); return farm; } }

		protected override void Init()
		{
			if (!Application.isPlaying) return;
			base.Init();

			if ((UI.ReferencedResolution.x / UI.ReferencedResolution.y) / (Screen.width / Screen.height) > Mathf.Epsilon)
			{
				// Divides the screen height by the reference height plus the extra background
				// height, both converted to screen pixels through factor, and never scales below
				// 1. Example: reference 1080x1920, screen 1080x2400, background 2200 tall gives
				// factor 1, extend 280 and scale 2400/2200, about 1.09.
				float needScale = 1f;
				float factor = UI.ReferencedResolution.x / Screen.width;
				int extendFactor = (int)(GetDatas<DataFarm>(ReferenceType.Farm).Reference.BackgroundSize.y - UI.ReferencedResolution.y);
				needScale = Screen.height / (UI.ReferencedResolution.y / factor + extendFactor / factor);
				needScale = Mathf.Max(needScale, 1f);
				transform.localScale = new Vector3(needScale, needScale, 1);
			}

			// The button sits low at y -940 once the silo has been received, and at 200 before
			// that.
			btnSilo.GetComponent<RectTransform>().anchoredPosition = new Vector2(708f, Farm.Silos.SiloReceived ? -940 : 200);
			btnSilo.onClick.AddListener(SiloClicked);

			silos = GetDatas<DataSilos>(ReferenceType.Silos);
			// The money icon shows while the silo is idle and hides once it is collected.
			// SiloClicked reads its active state to choose the page.
			silos.OnIdle += () => siloMoneyIcon.gameObject.SetActive(true);
			silos.OnCollected += () => siloMoneyIcon.gameObject.SetActive(false);
			silos.OnLevelBought += UpdateSiloIcon;
			UpdateSiloIcon();

			bonusRain = GetData<DataTimeBonus>(ReferenceType.TimeBonuses, "timeBonuses.rain");
			bonusRain.OnChangedItem += CheckRainBonus;
			CheckRainBonus();
		}

		private void UpdateSiloIcon()
		{
			// The sprite name is the icon path, then "_", then grade+1 once the silo is received,
			// or 0 before that. The button grows by 0.04 per grade, so grade 5 gives a scale of
			// 0.8.
			siloIcon.sprite = ResourcesLoader.Load<Sprite>(silos.Reference.SiloIconsPath + "_" + (Farm.Silos.SiloReceived ? silos.CurrentGrade + 1 : 0));
			btnSilo.transform.localScale = new Vector3(0.6f + silos.CurrentGrade / 25f, 0.6f + silos.CurrentGrade / 25f, 1);
		}

		private void SiloClicked()
		{
			// Clicks are ignored unless the base page is current.
			if (Instance<IUI>(StaticType.UI).CurrentPage != Page.Base)
				return;

			// Checked in this order: not yet received, then money waiting to be collected, then
			// the plain silo page.
			if (!Farm.Silos.SiloReceived)
				Reaction(StaticType.UI, Message.RequestPage, Page.SiloReceived);
			else if (siloMoneyIcon.gameObject.activeSelf)
				Reaction(StaticType.UI, Message.RequestPage, Page.SiloCollect, btnSilo);
			else
				Reaction(StaticType.UI, Message.RequestPage, Page.Silo);
		}

		private void CheckRainBonus()
		{
			// Rain and ambient loops exclude each other. A source starts only if it is missing or
			// stopped, so repeated calls on each bonus change don't stack sources.
			if (bonusRain.Left.current > 0f)
			{
				if (sourceMain != null)
					sourceMain.Stop();

				if (sourceRain == null || !sourceRain.isPlaying)
					sourceRain = Sounds.Play(soundRain);
			}
			else
			{
				if (sourceRain != null)
					sourceRain.Stop();

				if (sourceMain == null || !sourceMain.isPlaying)
					sourceMain = Sounds.Play(soundAmbient);
			}
		}

		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);

			switch (message)
			{
				case Message.ToHarvest:
					Sounds.Play(cartArrival);
					harvestedSlots = 0;
					break;
				case Message.HarvestAnimation:
					HarvestAnimation(parameters.Get<PlantPair>(0));
					break;
				case Message.SlotHarvested:
					// The pre-increment compares the new count, so with 4 opened slots the
					// departure sound plays on the fourth message, and only on that one.
					if (++harvestedSlots == Farm.OpenedSlots)
						Sounds.Play(cartDeparture);
					break;
				case Message.SiloOffer:
					Sounds.Play(soundSiloFall);
					break;
				case Message.SiloReceived:
					// The box-open sound plays half a second after the message.
					DelayedAction(0.5f, () => Sounds.Play(soundSiloBoxOpen));
					break;
				case Message.SetPage:
					Page page = parameters.Get<Page>(0);
					// The base page shows the tractor and the market page hides it. Other pages
					// leave it as it is.
					switch (page)
					{
						case Page.Base:
							tractor.gameObject.SetActive(true);
							break;
						case Page.Market:
							tractor.gameObject.SetActive(false);
							break;
					}
					break;
				case Message.GardenPCMModeChanged:
					break;
			}
		}

		private void HarvestAnimation(PlantPair plant)
		{
			// Reparents the plant to the cart and keeps its world position, then makes it the
			// first sibling so it draws behind the cart's other children.
			plant.Rect.SetParent(cartParent, true);
			plant.Rect.SetAsFirstSibling();
			string tween = DOTween.To(() => plant.Rect.anchoredPosition,
				(x) => plant.Rect.anchoredPosition = x,
				new Vector2(80f, ExtensionMethods.GetRnd(100, false)), 0.3f + ExtensionMethods.GetRndF(0.3f, false));
			tween.SetEase(Ease.OutCubic);
			tween.OnComplete(() =>
			{
				Destroy(plant.gameObject);
				Sounds.Play(cartReached);
			});
		}

		private void Update()
		{
			if (!Application.isPlaying) return;

			Farm.UpdateNonIdleTimeStamp();
			TotalTime.Increment(Time.deltaTime);
		}
	}
}
