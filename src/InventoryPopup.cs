/*
 * Runs the hero inventory popup, which has stat, equipment and skin tabs and a title bar showing
 * gold, diamond and soulstone balances. The first Open runs Init once to localize labels and wire
 * the child views. Every Open then refreshes the balances, the equipped items and the hero spec
 * summary. Child views report changes through the callbacks set in Init, and the popup answers by
 * redrawing the balances or the spec summary. The stat tab lives here too: each StatView's button
 * levels up a stat through Data and redraws gold, specs and that view.
 */
#pragma warning disable 0162

using DG.Tweening;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using JS;
using Debug = UnityEngine.Debug;

public class InventoryPopup : Popup 
{
	#region inspector fields
	#region tabs
	[SerializeField] private Toggle[] _mainTabs = null;
	[SerializeField] private Text     _statTabLabel      = null;
	[SerializeField] private Text     _equipmentTabLabel = null;
	[SerializeField] private Text     _skinTabLabel      = null;
	[SerializeField] private HeroStatTabContentView _statTabContentView = null;
	[SerializeField] private EquipmentsView         _equipmentsView     = null;
	[SerializeField] private SkinView _skinView = null;
	#endregion

	#region titlebar
	[SerializeField] private Text _title      = null;
	[SerializeField] private Text _goldText   = null;
	[SerializeField] private Text _diamondText   = null;
	[SerializeField] private Text _soulstoneText = null;
	[SerializeField] private Transform _diamondIconCenterTr = null;
	#endregion
	#endregion

	/// <summary>
	/// Makes Init run once, so callbacks are not registered again on later opens.
	/// </summary>
	private bool firstOpen    = true;
	
	public void Open()
	{
		if (firstOpen) {
			firstOpen = false;
			Init();
		}
		
		UpdateAllWealthText();
		// These refreshes run on every open, because data can change while the popup is closed.
		_equipments.UpdateEquipmentsView();
		UpdateSpecDetail();
		
		Controller.Open();

		// Called after Controller.Open so the equipment view reacts to a popup that is already
		// open.
		_equipmentsView.OnPopupOpened();
	}
	
	private void OnDisable() {
		// Turns the first tab back on whenever the popup is disabled, so each open starts on the
		// stat tab.
		for (int i = 0; i < _mainTabs.Length; i++) {
			_mainTabs[i].isOn = i == 0;
		}
	}

	private void Init()
	{
		Lang.Set(_title             , "hero_popup_title"            );
		Lang.Set(_statTabLabel      , "hero_popup_tab_stat"         );
		Lang.Set(_equipmentTabLabel , "hero_popup_tab_equipment"    );
		Lang.Set(_skinTabLabel      , "hero_popup_tab_skin"         );

		
		// The diamond tween runs from Data.Diamond minus the reward up to Data.Diamond, so the
		// reward must already be in the balance when this callback fires. For example, a balance
		// of 150 after a 50 reward animates from 100 to 150.
		_statTabContentView.Init(_diamondIconCenterTr.position, (rewardDiamond) => {
			
			Util.ShowWealthChangeAnimation(
				this._diamondText,
				((int) Data.Diamond) - rewardDiamond,
				(int) Data.Diamond,
				floatingDuration: 1f, 
				textGrowUpEffect: 1f);
		});

		InitStatsUI ();
		
		// The first callback redraws only the balances. The second also redraws the equipped items
		// and the spec summary.
		_equipmentsView.Init (() => {
			UpdateAllWealthText ();
		}, 
		() => {
			_equipments.UpdateEquipmentsView ();
			UpdateSpecDetail ();
		});
		
		_skinView.Init(() => {
			UpdateAllWealthText ();
		}, () => {
			UpdateSpecDetail ();
		});
	}

	
	private void UpdateAllWealthText()
	{
		UpdateGoldText ();
		UpdateDiamondText ();
		UpdateSoulstoneText ();
	}

	private void UpdateGoldText()
	{
		// Balances are cast to int before formatting.
		_goldText.text = Util.GetWealthString((int) Data.Gold);
	}

	private void UpdateDiamondText()
	{
		_diamondText.text = Util.GetWealthString((int) Data.Diamond);
	}

	private void UpdateSoulstoneText()
	{
		_soulstoneText.text = Util.GetWealthString((int) Data.Soulstone);
	}
	
	#region stat tab

	#region init
	[SerializeField] private EquippedItemsViewController _equipments = null;
	[SerializeField] private StatView[] _statViews = null;
	[SerializeField] private Text[] _spec = null;
	[SerializeField] private Text[] _spec2 = null;
	[SerializeField] private RectTransform _panel1 = null;
	[SerializeField] private RectTransform _panel2 = null;
	[SerializeField] private GameObject _specView1 = null;
	[SerializeField] private GameObject _specView2 = null;
	[SerializeField] private Toggle _collapseToggle = null;

	/// <summary>
	/// Every StatView gets the same click handler and is drawn once at init. After that, a view is
	/// redrawn only when its own stat levels up.
	/// </summary>
	private void InitStatsUI()
	{
		foreach (StatView view in _statViews) 
		{
			view.Init(OnStatButtonClicked);
			UpdateStatsUI(view);
		}
	}
	#endregion
	
	private void OnStatButtonClicked(StatView statView)
	{
		int curLevel = (int)Data.statLevels[statView.statType];

		// A stat at or above its max level only shows a notice and a click sound, and Data is left
		// unchanged.
		if (curLevel >= statView.maxLevel) {

			string msg = Lang.Get ("common_floating_max_level");
			FloatingText.ShowNoti (msg, null, false);
			SoundMng.instance.PlayEfx (SoundType.Efx_Click);

		} else {
			
			// A false result takes the not-enough-gold branch below.
			bool ok = Data.StatLevelUp(statView.statType);
			
			if (ok) {
				// Only the gold text is refreshed, since a stat level-up spends gold.
				UpdateGoldText();
				UpdateSpecDetail();
				UpdateStatsUI(statView);
				OverlayParticles.ShowUpgradeEffect(_collapseToggle.isOn);
				SoundMng.instance.PlayEfx (SoundType.Efx_Upgrade);

				// Reads the level back after the upgrade, so analytics logs the new level.
				int statLevelByUpgrade = (int) Data.statLevels [statView.statType];
				AnalyticsMgr.OnStatLevelUp (statView.statType, statLevelByUpgrade);
			} else {
				// 레벨업에 필요한 골드가 모자랄 경우의 로직이 여기. out of gold.
				string msg = Lang.Get ("common_floating_lack_of_gold");
				FloatingText.ShowNoti (msg, null, false);
				SoundMng.instance.PlayEfx (SoundType.Efx_Click);
			}
		}
	}
	
	private void UpdateStatsUI(StatView statView)
	{
		int level       = (int) Data.statLevels[statView.statType];
		int cost        = Calc.GetStatLevelUpCost(statView.statType);
		float value     = Calc.GetStatValue(statView.statType, level);
		// Next-level value is computed so the view can preview the gain from the next upgrade.
		float nextValue = Calc.GetStatValue(statView.statType, level + 1);
		
		statView.UpdateView(level, cost, value, nextValue);
	}

	/// <summary>
	/// Builds a fresh HeroSpec from current data and writes each stat twice: into _spec with a
	/// localized label, and into _spec2 as value only. Both arrays need at least 11 entries. Crit
	/// chance and shield recovery are split into separate slots (3 and 7) that close the
	/// parenthesis opened in slots 2 and 6.
	/// </summary>
	private void UpdateSpecDetail()
	{
		HeroSpec heroSpec = new HeroSpec();
		heroSpec.CalcBaseValues();

		_spec[0].text = string.Format("{0} {1}", Lang.Get("spec_damage"), withValColorHtml (heroSpec.damages[ (int)SpecDamageType.hit ], "{0}"));
		_spec2[0].text = string.Format("{0}"   , withValColorHtml (heroSpec.damages[ (int)SpecDamageType.hit ], "{0}"));
			
		_spec[1].text = string.Format("{0} {1}", Lang.Get("spec_skill")   , withValColorHtml (heroSpec.damages[ (int)SpecDamageType.skill ], "{0}"));
		_spec2[1].text = string.Format("{0}" , withValColorHtml (heroSpec.damages[ (int)SpecDamageType.skill ], "{0}"));
			
		_spec[2].text = string.Format("{0} {1} (", Lang.Get("spec_critical") , withValColorHtml (heroSpec.criticalDamage , "{0}"));
		_spec2[2].text = string.Format("{0} (", withValColorHtml (heroSpec.criticalDamage , "{0}"));
			
		// Ratios are multiplied by 100 for display, so a crit chance of 0.125 becomes "12.5%".
		_spec[3].text = string.Format("{0})" , withValColorHtml ((heroSpec.criticalProbability * 100), 3) );
		_spec2[3].text = string.Format("{0})" , withValColorHtml ((heroSpec.criticalProbability * 100), 3) );
			
		_spec[4].text = string.Format("{0} {1}", Lang.Get("spec_hp")      , withValColorHtml (heroSpec.hp          , "{0}"));
		_spec2[4].text = string.Format("{0}"   , withValColorHtml (heroSpec.hp          , "{0}"));
			
		_spec[5].text = string.Format("{0} {1}", Lang.Get("spec_defense") , withValColorHtml (heroSpec.defense     , "{0}"));
		_spec2[5].text = string.Format("{0}"   , withValColorHtml (heroSpec.defense     , "{0}"));
			
		_spec[6].text = string.Format("{0} {1} (", Lang.Get("spec_shield") , withValColorHtml (heroSpec.shieldHp                   , "{0}"));
		_spec2[6].text = string.Format("{0} (", withValColorHtml (heroSpec.shieldHp                   , "{0}"));
			
		_spec[7].text = string.Format("{0})" , withValColorHtml ((heroSpec.shieldRecoveryPerSec * 100), "{0:0.###}%/s"));
		_spec2[7].text = string.Format("{0})" , withValColorHtml ((heroSpec.shieldRecoveryPerSec * 100), "{0:0.###}%/s"));
			
		_spec[8].text = string.Format("{0} {1}", Lang.Get("spec_dodge")   , withValColorHtml (((heroSpec.dodge * 100)), 1));
		_spec2[8].text = string.Format("{0}", withValColorHtml (((heroSpec.dodge * 100)), 1));
			
		_spec[9].text = string.Format("{0} {1}", Lang.Get("spec_bloodsucking"), withValColorHtml ((heroSpec.bloodsucking * 100) , 3));
		_spec2[9].text = string.Format("{0}"   , withValColorHtml ((heroSpec.bloodsucking * 100) , 3));
			
		_spec[10].text = string.Format("{0} {1}", Lang.Get("spec_gold")    , withValColorHtml ((heroSpec.gold * 100) , 3));
		_spec2[10].text = string.Format("{0}", withValColorHtml ((heroSpec.gold * 100) , 3));
		
		// Only the labeled _spec texts get the font reset here. _spec2 keeps its current font.
		for (int i = 0; i <= 10; i++) {
			Lang.SetFont (_spec[i] , SystemLanguage.Unknown);
		}
	}
	
	/// <summary>
	/// Wraps the formatted value in a rich-text color tag using the hero spec value color.
	/// </summary>
	private string withValColorHtml(object value, string format = "{0}")
	{
		string colorString = ColorUtility.ToHtmlStringRGB(Const.CustomColor.heroSpecValue);
		string valueString = string.Format(format, value);
		return string.Format("<color=#{0}>{1}</color>", colorString, valueString);
	}
	
	/// <summary>
	/// Precisions 1 to 3 drop trailing zeros, so 12.50 with precision 2 gives "12.5%". Any other
	/// precision uses a fixed format, so 4 gives "{0:F4}%".
	/// </summary>
	private string withValColorHtml(object value, int precision)
	{
		if (precision.Equals (3)) {
			return withValColorHtml (value, "{0:0.###}%");
		} else if (precision.Equals (2)) {
			return withValColorHtml (value, "{0:0.##}%");
		} else if (precision.Equals (1)) {
			return withValColorHtml (value, "{0:0.#}%");
		} else {
			return withValColorHtml (value, "{0:F" + precision + "}%");
		}
	}
	#endregion

	public void OnCollapseToggleClicked()
	{
		bool on = _collapseToggle.isOn;

		// Toggle on sets panel1 height to 240 and panel2's top offset to -372. Off sets 340 and
		// -472. Both numbers move by 100 together, so the two panels stay lined up.
		_panel1.sizeDelta = new Vector2 (_panel1.sizeDelta.x, on ? 240 : 340);
		_panel2.offsetMax = new Vector2 (_panel2.offsetMax.x, on ? -372 : -472);

		_specView1.SetActive (!on);
		_specView2.SetActive (on);
		
		// Only the skin tab, at index 2, is told to re-layout, and only while it is the active
		// tab.
		if (_mainTabs [2].isOn) {
			_skinView.OnPopupLayoutChanged();
		}

		SoundMng.instance.PlayEfx (SoundType.Efx_Click);
	}
}
