/*
 * Shows one equipment item in the inventory grid: its grade background, icon, localized grade and
 * name, and up to the number of spec text slots in the prefab. Init copies the item data and works
 * out the lock state, then calls UpdateView. UpdateView sets the owned or unowned look and can
 * later be called alone with new ownership, equip or level values. The equip button sends this
 * view and its lock state to the callback given to Init. SetMarked swaps the grade background for
 * its marked variant.
 */
#pragma warning disable 0162

using UnityEngine;
using System;
using UnityEngine.UI;

public class InventoryItemView : MonoBehaviour
{
	[SerializeField] private Image _gradeImage   = null;
	[SerializeField] private Image _icon         = null;
	[SerializeField] private GameObject _lock    = null;
	[SerializeField] private Text _title         = null;
	[SerializeField] private Text _gradeText     = null;
	[SerializeField] private Text _name          = null;
	[SerializeField] private Text _level         = null;
	[SerializeField] private Text[] _specList    = null;
	[SerializeField] private GameObject _unequippedIcon = null;
	[SerializeField] private GameObject _equippedIcon   = null;
	
	public ItemType itemType { get; private set; }
	public int      Id       { get; private set; }
	public GradeType   Grade     { get; private set; }


	/// <summary>
	/// Set once in Init from the item's grade and never updated after that, so clearing the
	/// unlocking dungeon has no effect until Init runs again.
	/// </summary>
	private bool unlocked;
	private Action<InventoryItemView, bool> m_OnEquipBtnClicked;
	/// <summary>
	/// Stored for UpdateView, which takes no item info but still has to know how many spec slots to
	/// show when the item is owned.
	/// </summary>
	private int specCount;
	private string mItemName;

	// 유물 정보 출력: id, 공격력, 체력...
	public void Init(InventoryItemInfo info, Action<InventoryItemView, bool> onEquipBtnClicked)
	{
		this.itemType = info.itemType;
		this.Id    = info.id;
		this.Grade = info.grade;
		// This must be set before UpdateView runs at the end of Init, because UpdateView uses it
		// to show or hide the lock overlay.
		unlocked = IsItemGradeUnlocked(info.grade);
		specCount = info.specList.Count;

		this.m_OnEquipBtnClicked = onEquipBtnClicked;
		
		// 유물 이미지 세팅
		{
			_gradeImage.sprite = GetGradeBg(info.grade);
		}

		// 유물 아이콘 세팅
		{
			_icon.sprite = info.icon;
			mItemName = info.name;
		}

		// 유물 등급 세팅
		{
			string stringId = Util.GetGradeStringId(info.grade);
			Lang.SetString(_gradeText, string.Format("[{0}]", Lang.Get(stringId)));
		}

		// 유물 이름 세팅
		{
			Lang.SetString(_name, info.name);
		}

		// 체력, 공격력, 피해감소... 값 세팅, 강화 수치에 따른 X 수준의 색상 세팅
		{
			_level.color = Const.CustomColor.enhanceItem;
			
			// Slots past info.specList.Count are hidden, and extra specs beyond _specList.Length
			// are never shown.
			for (int i = 0; i < _specList.Length; i++) 
			{
				if (i < info.specList.Count) {
					ItemSpecInfo si = info.specList[i];

					// 기본 수치 값 + 강화 수치 값 설정
					if (info.level > 0) {
						// For an enhanced item this gives text such as "name : total (base +
						// bonus)", with the bonus part in the enhance color.
						Lang.SetString(_specList[i], 
						             string.Format ("{0} : {1} ({2}<color=#{3}> + {4}</color>)", si.name, si.valueString, si.baseValueString, ColorUtility.ToHtmlStringRGB(Const.CustomColor.enhanceItem), si.enhancedValueString));
					} else {
						Lang.SetString(_specList[i], string.Format ("{0} : {1}", si.name, si.valueString));
					}
					
					// 설명 색상 : 등급별 색상 적용
					_specList[i].color = GetSpecGradeColor(si.grade);
					
					_specList[i].gameObject.SetActive(true);
				} else {
					_specList[i].gameObject.SetActive(false);
				}
			}
		}

		// This can override the visibility set above: an unowned item hides every spec slot.
		UpdateView(info.own, info.equip, info.level, info.grade);
	}
	
	public void OnEquipButtonClicked()
	{
		if (m_OnEquipBtnClicked != null) {
			m_OnEquipBtnClicked(this, unlocked);
		}
	}
	
	public void UpdateView(bool own, bool equip, int level, GradeType grade)
	{
		_lock.SetActive(!unlocked);
		// Both equip icons start hidden, and at most one is turned back on, only for an owned
		// item.
		_unequippedIcon.SetActive(false);
		_equippedIcon.SetActive(false);

		if (own) 
		{
			_icon.color = Color.white;
			// For example, level 3 below the grade's max gives "name +3" with the level in green,
			// and level 0 leaves only the name plus an empty colored tag.
			Lang.SetString(_title, mItemName + " <color=#00ff00>" + GetEnhanceLevelString(level, grade) + "</color>");
			for (int i = 0; i < _specList.Length; i++) {
				_specList[i].gameObject.SetActive(i < this.specCount);
			}

			if (equip) {
				_equippedIcon.SetActive(true);
			} else {
				_unequippedIcon.SetActive(true);
			}
		}
		else
		{
			_icon.color = Const.CustomColor.silhouette;
			Lang.SetString(_title, mItemName);
			
			foreach (Text text in _specList) {
				text.gameObject.SetActive(false);
			}
		}
	}
	
	public void SetMarked(bool marked)
	{
		_gradeImage.sprite = GetGradeBg(Grade, marked);
	}

	// 등급 이미지가 위치한 판떼기
	private static Sprite GetGradeBg(GradeType grade, bool marked = false)
	{
		string name = string.Empty;
		switch (grade) {
		case GradeType.Common:
			name = "equip_item_common";
			break;
		case GradeType.Rare:
			name = "equip_item_rare";
			break;
		case GradeType.Epic:
			name = "equip_item_epic";
			break;
		}
		
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		
		if (marked) {
			name += "_mark";
		}
		
		return Rsc.GetSprite(name);
	}

	private static string GetEnhanceLevelString(int level, GradeType grade)
	{
		// Returns "+MAX" for any level at or above the grade's max enhance level. If that max were
		// 10, level 10 or 12 would both give "+MAX".
		if (level <= 0) {
			return string.Empty;
		}
		
		if (level < Calc.Item.GetMaxEnhanceLevel(grade)) {
			return string.Format("+{0}", level);
		} else {
			return "+MAX";
		}
	}
	
	private static Color GetSpecGradeColor(GradeType grade)
	{

		switch (grade) {
		case GradeType.Common:
			return Const.CustomColor.CommonGrade;
		case GradeType.Rare:
			return Const.CustomColor.RareGrade;
		case GradeType.Epic:
			return Const.CustomColor.EpicGrade;
		}
		
		// Black is the fallback for grades that have no custom color.
		return Color.black;
	}

	/// <summary>
	/// Common items are always unlocked. Other grades unlock once the dungeon mapped to that grade
	/// has clear info.
	/// </summary>
	public static bool IsItemGradeUnlocked(GradeType itemGrade)
	{
		if (itemGrade.Equals (GradeType.Common)) {
			return true;
		}
		
		int dungeonId = Const.GetItemGradeUnlockDungeonId(itemGrade);
		DungeonInfo cleared = Data.GetClearDungeonInfo(dungeonId);
		
		if (cleared != null) {
			return true;
		}
		
		return false;
	}
}
