/*
 * Drives the in-game HUD, which covers the hero, shield and boss hp bars, gold, stage label, wave
 * gauges, action button dims, tutorial panel, auto-attack and speed-up toggles, scroll buttons and
 * the boss warning. Callers reach it through the singleton and push values in; no gameplay state
 * lives here beyond what the widgets show. SetGameMode picks which panels are visible, and in
 * SoulTower mode it fills the selected-card row whose counters UpdateSelectedBuffCardCount later
 * changes. Wave numbers passed to UpdateWaveGauge start at 1, while AddSelectedBuffCard takes a
 * 0-based gauge index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using JS;
using System.Collections;

public class GameUIMgr : JS.Singleton<GameUIMgr>
{
	[SerializeField]
	private HpBar _heroHpBar;
	[SerializeField]
	private HpBar _shieldHpBar;
	[SerializeField]
	private HpBar _bossHpBar;
	[SerializeField]
	private Text _stage;
	[SerializeField]
	private Text _goldText;
	[SerializeField]
	private Transform _goldTr;
	[SerializeField]
	private EquippedItemsViewController _equipments;
	/// <summary>
	/// Wave bar objects; SetWaveBarList shows only the first waveCount of them.
	/// </summary>
	[SerializeField]
	private GameObject[] _wavesBarList;
	/// <summary>
	/// Fill images for each wave, also used as parents for the small buff cards added by
	/// AddSelectedBuffCard.
	/// </summary>
	[SerializeField]
	private Image[] _waveGauges;
	[SerializeField]
	private GameObject _stageBars;
	[SerializeField]
	private GameObject _stageIcons;
	[SerializeField]
	private GameObject _selectedCardFrame;
	/// <summary>
	/// Slots for the SoulTower buff-card row, indexed in parallel with _selectedCardCounts, so both
	/// arrays need at least the same length.
	/// </summary>
	[SerializeField]
	private Card[] _selectedCards;
	[SerializeField]
	private Text[] _selectedCardCounts;
	[SerializeField]
	private Transform _skillCostTr;
    /// <summary>
    /// Dim overlays: an active dim marks its button as disabled; SetEnableButton only toggles the
    /// overlay and leaves the button itself alone.
    /// </summary>
    [SerializeField]
    private GameObject _attackDim;
    [SerializeField]
    private GameObject _pushDim;
    [SerializeField]
    private GameObject _skillDim;
    [SerializeField]
    private GameObject _pauseDim;
	[SerializeField]
	private GameObject _scrollHealDim;
	[SerializeField]
	private GameObject _scrollMeteorDim;
	[SerializeField]
	private Button _scrollHealBtn;
	[SerializeField]
	private Button _scrollMeteorBtn;
	[SerializeField]
	private Text _scrollHealLabel;
	[SerializeField]
	private Text _scrollMeteorLabel;
	[SerializeField]
	private Text _pushLabel;
	[SerializeField]
	private Text _skillLabel;
	[SerializeField]
	private Text _attackLabel;
	[SerializeField]
	private GameObject _tutorial;
	[SerializeField]
	private Image _tutorialImg;
	[SerializeField]
	private Text _tutorialText;
	[SerializeField]
	private Sprite[] _tutorialSprites;
	[SerializeField]
	private Toggle _autoAttackToggle;
	[SerializeField]
	private Text _autoAttackLabel;
	[SerializeField]
	private Toggle _speedUpToggle;
	[SerializeField]
	private Text _speedUpLabel;
	[SerializeField]
	private NotiPanel _notiPanel;
	[SerializeField]
	private GameObject _bossWarning;

	/// <summary>
	/// Localizes the fixed button and scroll labels once when the scene starts.
	/// </summary>
	private void Start()
	{
		Lang.Set(this._pushLabel, "game_push_btn");
		Lang.Set(this._skillLabel, "game_skill_btn");
		Lang.Set(this._attackLabel, "game_attack_btn");
		Lang.Set(this._autoAttackLabel, "game_auto_attack_btn");
        Lang.Set(this._scrollHealLabel, "scroll_name_heal");
        Lang.Set(this._scrollMeteorLabel, "scroll_name_meteor");
	}

	/// <summary>
	/// Only Ready does any work: it refreshes the equipped-items view and empties every wave gauge;
	/// the other states leave the HUD untouched.
	/// </summary>
	public void SetUI(GameController.GameState state)
	{
		switch ( state )
		{
		case GameController.GameState.Ready:
			this._equipments.UpdateEquipmentsView();
			// Runs from 1 to Length because UpdateWaveGauge takes 1-based wave numbers and
			// subtracts one itself.
			for (int i = 1; i <= this._waveGauges.Length; i++)
			{
				this.UpdateWaveGauge(i, 0f);
			}
			break;
		case GameController.GameState.Playing:
			break;
		case GameController.GameState.Pause:
			break;
		case GameController.GameState.GameOver:
			break;
		}
	}

	/// <summary>
	/// Modes other than Stage, Dungeon and SoulTower change nothing.
	/// </summary>
	public void SetGameMode(GameMode mode)
	{
		if (mode == GameMode.Stage)
		{
			this._stageBars.SetActive(true);
			this._stageIcons.SetActive(true);
			this._selectedCardFrame.SetActive(false);
		}
		else if (mode == GameMode.Dungeon)
		{
			this._stageBars.SetActive(false);
			this._stageIcons.SetActive(false);
			this._selectedCardFrame.SetActive(false);

			// Doubles the current width of the stage label, so with a width of 200 it becomes 400,
			// and a second Dungeon call would make it 800.
			this._stage.rectTransform.sizeDelta = new Vector2(this._stage.rectTransform.sizeDelta.x * 2f, this._stage.rectTransform.sizeDelta.y);
		}
		else if (mode == GameMode.SoulTower)
		{
			this._stageBars.SetActive(false);
			this._stageIcons.SetActive(false);
			this._selectedCardFrame.SetActive(true);
			this.InitSelectedBuffCardUIForSoulTowerMode();
		}
	}

	public void UpdateHealthBar(int hp, int maxHp)
	{
		this._heroHpBar.UpdateHpBar(hp, maxHp);
	}

	public void UpdateHealthBarWithAnimation(int prevHp, int hp, int maxHp, float duration)
	{
		this._heroHpBar.UpdateHpBarWithAnimation(prevHp, hp, maxHp, duration);
	}

	public void UpdateShieldHealthBar(int hp, int maxHp)
	{
		this._shieldHpBar.UpdateHpBar(hp, maxHp);
	}

	/// <summary>
	/// Shows shield recovery progress as a fraction plus a truncated percent: elapsed 1.5 over 3
	/// gives fill 0.5 and "50%", and 0.999 of the time gives "99%".
	/// </summary>
	public void UpdateShieldHealthBarForRestore(float elapsedTime, float restoreTime)
	{
		int percent = (int)(elapsedTime / restoreTime * 100f);
		this._shieldHpBar.UpdateGauge(elapsedTime / restoreTime, string.Format("{0} {1}%", Lang.Get("game_recovery"), percent));
	}

	public void SetShieldHpBarGaugeColor(Color color)
	{
		this._shieldHpBar.SetGaugeColor(color);
	}

	public void SetBossHealthBarActive(bool active)
	{
		this._bossHpBar.gameObject.SetActive(active);
	}

	public void UpdateBossHealthBar(int hp, int maxHp)
	{
		this._bossHpBar.UpdateHpBar(hp, maxHp);
	}

	public void SetShieldHealthBarActivated(bool activated)
	{
		_shieldHpBar.gameObject.SetActive(activated);
	}

	public void SetStageText(string text)
	{
		Lang.SetString(this._stage, text);
	}

	/// <summary>
	/// index is 0-based into _waveGauges, so the card sits above that wave's gauge.
	/// </summary>
	public void AddSelectedBuffCard(BuffType buffType, int index)
	{
		GameObject cardObj = PoolMgr.Get("Card_Small", 1);
		cardObj.name = string.Format("{0} Card", buffType);
		cardObj.transform.localPosition = new Vector2(0f, 25f);
		// Passing false keeps the local values set just before, so the card lands 25 units above
		// the gauge's origin.
		cardObj.transform.SetParent(this._waveGauges[index].transform, false);
		cardObj.GetComponent<Card>().Init(buffType, null);
	}

	/// <summary>
	/// Puts every BuffType except Gold into the slots, in the order Enum.GetValues returns them,
	/// resets each count to "0" and hides any slots left over.
	/// </summary>
	public void InitSelectedBuffCardUIForSoulTowerMode()
	{
		System.Array values = System.Enum.GetValues(typeof(BuffType));
		System.Collections.Generic.List<BuffType> list = new System.Collections.Generic.List<BuffType>();
		for (int i = 0; i < values.Length; i++)
		{
			list.Add((BuffType)values.GetValue(i));
		}
		list.Remove(BuffType.Gold);
		for (int j = 0; j < this._selectedCards.Length; j++)
		{
			if (j < list.Count)
			{
				this._selectedCards[j].gameObject.SetActive(true);
				this._selectedCards[j].Init(list[j], null);
				this._selectedCardCounts[j].gameObject.SetActive(true);
				this._selectedCardCounts[j].text = "0";
			}
			else
			{
				this._selectedCards[j].gameObject.SetActive(false);
				this._selectedCardCounts[j].gameObject.SetActive(false);
			}
		}
	}

	public void UpdateSelectedBuffCardCount(BuffType buffType, int count)
	{
		// Finds the slot by the buff its card was given in InitSelectedBuffCardUIForSoulTowerMode;
		// a buff with no slot, such as Gold, only logs an error.
		int index = System.Array.FindIndex<Card>(this._selectedCards, (Card x) => x.buff.Equals(buffType));
		if (index >= 0)
		{
			this._selectedCardCounts[index].text = count.ToString();
		}
		else
		{
			debug.LogError("invaid selected card index");
		}
	}

	public void UpdateGoldText(int gold)
	{
		this._goldText.text = Util.GetWealthString(gold);
	}

	public void ShowGoldFloatingText(int addedGold)
	{
		string text = Util.GetWealthString(addedGold);
		FloatingText.ShowOnUI(text, this._goldTr.position, FloatingText._Type.Gold);
	}

	public void ShowSkillCostFloatingText(int skillCost)
	{
		// A cost of 12 appears as "-12" next to the skill cost anchor.
		string text = string.Format("-{0}", skillCost);
		FloatingText.ShowOnUI(text, this._skillCostTr.position, FloatingText._Type.SkillCost);
	}

	/// <summary>
	/// With 5 bars and waveCount 3, bars 0 to 2 are shown and 3 and 4 hidden.
	/// </summary>
	public void SetWaveBarList(int waveCount)
	{
		for (int i = 0; i < this._wavesBarList.Length; i++)
		{
			this._wavesBarList[i].SetActive(i < waveCount);
		}
	}

	public void UpdateWaveGauge(int wave, float fillAmount)
	{
		// Converts the 1-based wave to an array index; out-of-range waves, including 0, are
		// ignored.
		int index = wave - 1;
		if (0 <= index && index < this._waveGauges.Length)
		{
			this._waveGauges[index].fillAmount = fillAmount;
		}
	}

	public void SetEnableAttackButton(bool enable)
	{
		this.SetEnableButton(this._attackDim, enable);
	}

	public void SetEnableSkillButton(bool enable)
	{
		this.SetEnableButton(this._skillDim, enable);
	}

	public void SetEnablePushButton(bool enable)
	{
		this.SetEnableButton(this._pushDim, enable);
	}

    public void SetEnablePauseButton(bool enable)
    {
        this.SetEnableButton(this._pauseDim, enable);
    }

	/// <summary>
	/// Enabled means the dim is hidden, so passing true hides the overlay.
	/// </summary>
	private void SetEnableButton(GameObject dim, bool enable)
	{
		dim.SetActive(!enable);
	}

	/// <summary>
	/// Steps 1 to 3 select sprites 0 to 2 and the keys tuto01 to tuto03; any other step, including
	/// 0 and negatives, hides the panel.
	/// </summary>
	public void SetTutorialStep(int step)
	{
		if (step > 0)
		{
			Sprite sprite = null;
			string key = null;
			switch (step)
			{
			case 1:
				sprite = this._tutorialSprites[0];
				key = "tuto01";
				break;

			case 2:
				sprite = this._tutorialSprites[1];
				key = "tuto02";
				break;

			case 3:
				sprite = this._tutorialSprites[2];
				key = "tuto03";
				break;

			default:
				sprite = null;
				key = null;
				break;
			}
			if (sprite != null && !string.IsNullOrEmpty(key))
			{
				this._tutorialImg.sprite = sprite;
				Lang.Set(this._tutorialText, key);
				this._tutorial.SetActive(true);
			}
			else
			{
				this._tutorial.SetActive(false);
			}
		}
		else
		{
			this._tutorial.SetActive(false);
		}
	}

	/// <summary>
	/// When forced, the toggle is set from code, and assigning isOn fires the toggle's
	/// onValueChanged listeners; the label color follows isOn either way.
	/// </summary>
	public void UpdateAutoAttackUI(bool isOn, bool forced)
	{
		if (forced)
		{
			this._autoAttackToggle.isOn = isOn;
		}
		this._autoAttackLabel.color = (isOn ? Const.CustomColor.gameSceneToggleOnFontColor : Const.CustomColor.gameSceneToggleOffFontColor);
	}

	public void SetEnableAutoAttackToggle(bool enable)
	{
		this._autoAttackToggle.interactable = enable;
	}

	public void UpdateSpeedUpUI(bool isOn, int remainTime, bool forced, bool infiniteSpeedUp)
	{
		if (forced)
		{
			this._speedUpToggle.isOn = isOn;
		}
		this._speedUpLabel.color = (isOn ? Const.CustomColor.gameSceneToggleOnFontColor : Const.CustomColor.gameSceneToggleOffFontColor);
		string text = string.Empty;
		if (infiniteSpeedUp)
		{
			text = "∞";
		}
		else
		{
			// Rounds remainTime up to whole units of 60: 61 gives 2m, 60 gives 1m, 1 gives 1m, and
			// 0 or less gives 0m.
			int minutes = (remainTime > 0) ? ((remainTime - 1) / 60 + 1) : 0;
			text = minutes + "m";
		}
		// Label reads ">>" and the speed-up setting on the first line, then the time left or "∞"
		// on the second.
		this._speedUpLabel.text = string.Format(">>{0}\n{1}", Const.Setting.SpeedUpGameSpeed, text);
	}

	public void SetEnableSpeedUpToggle(bool enable)
	{
		this._speedUpToggle.interactable = enable;
	}

	public void ShowQuestNoti(string msg)
	{
		this._notiPanel.Show(msg);
	}

	/// <summary>
	/// Runs as a coroutine on this object; if a second call comes while one is running, the warning
	/// is hidden when the first wait ends.
	/// </summary>
	public void ShowBossWarning()
	{
		this.StartCoroutine(CoShowBossWarning());
	}

	private IEnumerator CoShowBossWarning()
	{
		_bossWarning.SetActive(true);
		yield return YieldInstructionCache.WaitForSeconds(Const.Animation.BossWarningDuration);
		_bossWarning.SetActive(false);
	}

	/// <summary>
	/// Only Heal and Meteor have buttons here, and any other id is a no-op; active makes the button
	/// interactable and hides its dim.
	/// </summary>
	public void UpdateScrollButton(ScrollId scrollId, bool active)
	{
		Button scrollButton = null;
        GameObject scrollDim = null;

        if(scrollId.Equals(ScrollId.Heal))
		{
			scrollButton = this._scrollHealBtn;
			scrollDim = this._scrollHealDim;
		}
        else if(scrollId.Equals(ScrollId.Meteor))
		{
			scrollButton = this._scrollMeteorBtn;
			scrollDim = this._scrollMeteorDim;
        }

		if(scrollButton != null && scrollDim != null)
		{
			scrollButton.interactable = active;
		    scrollDim.SetActive(!active);
		}
	}
}
