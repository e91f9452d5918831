using UnityEngine;
using UnityEngine.UI;
using System;

public class StatView : MonoBehaviour
{
	public StatType statType;
	public int maxLevel;

	[SerializeField] Text _nameText;
	[SerializeField] Text _levelText;
	[SerializeField] Text _valueText;
	[SerializeField] Text _costText;
	[SerializeField] Text _buttonLabel;
	[SerializeField] Button _button;
	[SerializeField] GameObject _maxLabel;

	Action<StatView> m_OnButtonClicked;

	public void Init(Action<StatView> onButtonClicked)
	{
		m_OnButtonClicked = onButtonClicked;
		_button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked()
	{
		if(m_OnButtonClicked != null) m_OnButtonClicked(this);
	}

	// Shows "value > next value" and the gold cost of the next level; at the max level only the
	// value and the max label. The button stays clickable there: the caller answers a click at
	// the max level with its own "max level" notice.
	public void UpdateView(int level, int cost, float value, float nextValue)
	{
		string nameId = GetStringId(statType);
		bool isMax = level >= maxLevel;

		Lang.Set(_nameText, nameId);
		_levelText.text = string.Format("Lv.{0}", level);
		Lang.SetString(_buttonLabel, string.Format("{0} {1}", Lang.Get(nameId), Lang.Get("stat_upgrade_postfix")));

		if(isMax)
		{
			_valueText.text = FormatValue(value);
		}
		else
		{
			_valueText.text = string.Format("{0} > {1}", FormatValue(value), FormatValue(nextValue));
			_costText.text = Util.GetWealthString(cost);
		}
		_costText.gameObject.SetActive(!isMax);
		_maxLabel.SetActive(isMax);
	}

	static string GetStringId(StatType statType)
	{
		switch(statType)
		{
		case StatType.Damage:
			return "stat_damage";
		case StatType.Hp:
			return "stat_hp";
		case StatType.Dodge:
			return "stat_dodge";
		case StatType.Gold:
			return "stat_gold";
		default:
			return string.Empty;
		}
	}

	// Damage and Hp are whole numbers; Dodge and Gold are fractions shown as percentages.
	string FormatValue(float value)
	{
		if(statType.Equals(StatType.Dodge) || statType.Equals(StatType.Gold))
		{
			return string.Format("{0:0.#}%", value * 100f);
		}
		return string.Format("{0:0}", value);
	}
}
