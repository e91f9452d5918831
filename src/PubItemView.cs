/*
 * One pub grid cell. Init stores the info and three callbacks and sets the icon and name once.
 * UpdateView can run again with a new PubItemInfo to redraw the level, cost, currency and equip
 * marks. The public button methods pass this view to the grid's callbacks, whose handlers read the
 * current info through the read-only properties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PubItemView : MonoBehaviour
{
	#region Variables

	[SerializeField] private Image _icon;
	[SerializeField] private Text _name;
	[SerializeField] private GameObject _levelBg;
	[SerializeField] private Text _level;
	[SerializeField] private Text _costLabel;
	[SerializeField] private Image _wealthIcon;
	[SerializeField] private GameObject _equippedObj;
	[SerializeField] private GameObject _unEquippedObj;

	private Action<PubItemView> m_OnItemSelected;
	private Action<PubItemView> m_OnBuyButtonClicked;
	private Action<PubItemView> m_OnEquipButtonClicked;

	/// <summary>
	/// Set in Init and replaced on each UpdateView, so the properties always read the latest
	/// snapshot.
	/// </summary>
	private PubItemInfo mInfo;

	public PubItemType pubItemType { get { return mInfo.pubItemType; } }
	public int id { get { return mInfo.id; } }
	public Sprite icon { get { return mInfo.icon; } }
	public string costString { get { return mInfo.CostString; } }
	public string itemName { get { return mInfo.name; } }
	public int level { get { return mInfo.level; } }

	#endregion

	#region Runtime Methods

	public void Init(PubItemInfo info, Action<PubItemView> onItemSelected, Action<PubItemView> onBuyButtonClicked, Action<PubItemView> onEquipButtonClicked)
	{
		mInfo = info;

		m_OnItemSelected = onItemSelected;
		m_OnBuyButtonClicked = onBuyButtonClicked;
		m_OnEquipButtonClicked = onEquipButtonClicked;

		// The icon and name are set only here; UpdateView does not touch them.
		_icon.sprite = info.icon;
		Lang.SetString(_name, info.name);
		UpdateView(info);
	}

	public void UpdateView(PubItemInfo info)
	{
		mInfo = info;

		_levelBg.SetActive(info.LevelBgVisible);
		_level.text = info.LevelString;
		_costLabel.text = info.CostString;
		_costLabel.color = Util.GetWealthFontColor(info.costWealthType);
		_wealthIcon.sprite = Util.GetWealthIcon(info.costWealthType);

		// Both marks are hidden first, so a reused or updated cell never keeps an old mark; at
		// most one is shown again after that.
		_equippedObj.gameObject.SetActive(false);
		_unEquippedObj.gameObject.SetActive(false);
		if (info.showEquipObj)
		{
			if (info.equipOn)
				_equippedObj.SetActive(true);
			else
				_unEquippedObj.SetActive(true);
		}
	}

	#endregion

	#region Other Methods

	/// <summary>
	/// Each button method does nothing when its callback is null.
	/// </summary>
	public void OnItemSelected()
	{
		if (m_OnItemSelected != null)
			m_OnItemSelected(this);
	}

	public void OnBuyButtonClicked()
	{
		if (m_OnBuyButtonClicked != null)
			m_OnBuyButtonClicked(this);
	}

	public void OnEquipButtonClicked()
	{
		if (m_OnEquipButtonClicked != null)
			m_OnEquipButtonClicked(this);
	}

	#endregion
}
