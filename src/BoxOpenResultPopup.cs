/*
 * Plays the reveal of a box's item and then shows the item's details. Open fills both windows and
 * starts a coroutine on the first window. The coroutine shows the box, then the item as it was
 * before, then the new item growing and rising with its new enchant label. About 3.5 seconds later
 * it switches to the second window, sets the finished flag and fires onBoxOpened. onClosed fires
 * when the popup is dismissed, by the OK button or by the back key, and the back key works only
 * after the animation ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using JS;
using UnityEngine;
using UnityEngine.UI;

public class BoxOpenResultPopup : Popup
{
	[SerializeField]
	private GameObject _window1;

	[SerializeField]
	private GameObject _window2;

	/// <summary>
	/// Set to false in Open and true at the end of the reveal; it keeps the back key from closing
	/// the popup mid-animation.
	/// </summary>
	private bool mAnimationFinished;

	private BoxType mBoxType;

	private ItemType mItemType;

	private GradeType mItemGrade;

	private Action m_OnBoxOpened;

	private Action m_OnClosed;

	[SerializeField]
	private GameObject WoodBox;

	[SerializeField]
	private GameObject SilverBox;

	[SerializeField]
	private GameObject GoldBox;

	[SerializeField]
	private Image HaveEquipmentImg;

	[SerializeField]
	private Image EquipmentImg;

	[SerializeField]
	private Text HaveEnchantTxt;

	[SerializeField]
	private Text EnchantTxt;

	[SerializeField]
	private Text TitleTxt;

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Image _itemBg;

	[SerializeField]
	private Image _itemIcon;

	[SerializeField]
	private Text _enchant;

	[SerializeField]
	private Text _message;

	[SerializeField]
	private Text _okBtnLabel;

	public void Open(BoxType boxType, ItemType itemType, int itemId, Action onBoxOpened, Action onClosed)
	{
		mAnimationFinished = false;
		mBoxType = boxType;
		mItemType = itemType;
		m_OnBoxOpened = onBoxOpened;
		m_OnClosed = onClosed;
		int itemLevel = Data.GetItemLevel(itemType, itemId);
		// The grade is kept in a field so the coroutine can size its enchant labels against that
		// grade's max level.
		GradeType grade = (mItemGrade = Data.GetItem(itemType, itemId).grade);
		_window1.SetActive(true);
		_window2.SetActive(false);
		base.Controller.Open();
		AnalyticsMgr.OnBoxOpened(boxType, itemType, grade);
		SoundMng.instance.PlayEfx(SoundType.Efx_Lootbox);
		BaseItemRecord item = Data.GetItem(itemType, itemId);
		bool isOwned = Data.IsOwnItem(itemType, itemId);
		bool isEquipped = Data.IsEquippedItem(itemType, itemId);
		InventoryItemInfo itemInfo = InventoryItemInfo.Create(item, isOwned, isEquipped);
		Lang.Set(TitleTxt, Util.GetBoxStringId(boxType));
		OpenRandomBox(boxType, itemId, itemInfo);
		Lang.Set(_title, Util.GetBoxStringId(boxType));
		_itemBg.sprite = Util.GetItemBgSprite(grade);
		_itemIcon.sprite = Util.GetItemSprite(mItemType, itemId);
		_enchant.text = GetEnchantString(itemInfo.level, grade, true);
		// Builds "[Grade] name", then one line per spec. When the item's level is above 0, each
		// spec line also gets the gain over the previous level, colored with rich-text tags.
		string text = $"[{Lang.Get(Util.GetGradeStringId(grade))}] {itemInfo.name}\n";
		for (int i = 0; i < itemInfo.specList.Count; i++)
		{
			ItemSpecInfo itemSpecInfo = itemInfo.specList[i];
			text += $"\n{itemSpecInfo.name} : {itemSpecInfo.valueString}";
			if (itemInfo.level > 0)
			{
				text += $" (<color=#{ColorUtility.ToHtmlStringRGB(Const.CustomColor.enhanceItem)}>▲{itemSpecInfo.besidePrevLvEnhancedValueString}</color>)";
			}
		}
		Lang.SetString(_message, text);
		Lang.Set(_okBtnLabel, "common_ok");
	}

	/// <summary>
	/// Closes without checking the animation flag.
	/// </summary>
	public void OnOkBtnClicked()
	{
		base.Controller.Close();
		if (m_OnClosed != null)
		{
			m_OnClosed();
		}
	}

	/// <summary>
	/// Ignored until the reveal has finished, so the back key cannot skip the animation.
	/// </summary>
	public void OnBackKeyPressed()
	{
		if (mAnimationFinished)
		{
			base.Controller.Close();
			if (m_OnClosed != null)
			{
				m_OnClosed();
			}
		}
	}

	private void OpenRandomBox(BoxType boxType, int itemId, InventoryItemInfo itemInfo)
	{
		StartCoroutine(openBox(boxType, itemId, itemInfo));
	}

	/// <summary>
	/// Timeline: show only the matching box, wait 1.5 s, show the previously owned item, then grow
	/// and raise the new item and wait 1 s. Next, swap the old enchant text for the new one and
	/// wait 1 s before switching windows. For level 3: the old icon shows "+2" and the new label
	/// shows "+3". For level 0 there is no old icon and no new label.
	/// </summary>
	private IEnumerator openBox(BoxType boxType, int itemId, InventoryItemInfo itemInfo)
	{
		WoodBox.SetActive(false);
		SilverBox.SetActive(false);
		GoldBox.SetActive(false);
		if (boxType.Equals(BoxType.wood))
		{
			WoodBox.SetActive(true);
		}
		else if (boxType.Equals(BoxType.silver))
		{
			SilverBox.SetActive(true);
		}
		else if (boxType.Equals(BoxType.gold))
		{
			GoldBox.SetActive(true);
		}
		Sprite equipmentSprite = Util.GetItemSprite(mItemType, itemId);
		// The level before this opening is one lower; -1 means the item was not owned before.
		int oldLv = itemInfo.level - 1;
		int newLv = itemInfo.level;
		HaveEquipmentImg.gameObject.SetActive(false);
		HaveEnchantTxt.gameObject.SetActive(false);
		EquipmentImg.gameObject.SetActive(false);
		EquipmentImg.sprite = equipmentSprite;
		// Starts at 20% scale, 50 units below center; the tweens then grow it to full size in 0.5
		// s and move it to y=160 over 1 s.
		EquipmentImg.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		EquipmentImg.transform.localPosition = new Vector2(0f, -50f);
		EnchantTxt.gameObject.SetActive(false);
		yield return YieldInstructionCache.WaitForSeconds(1.5f);
		if (oldLv >= 0)
		{
			HaveEquipmentImg.sprite = equipmentSprite;
			HaveEquipmentImg.gameObject.SetActive(true);
			// A level-0 old item gets no label, since its enchant string would be empty.
			if (oldLv >= 1)
			{
				HaveEnchantTxt.text = GetEnchantString(oldLv, mItemGrade);
				HaveEnchantTxt.gameObject.SetActive(true);
			}
		}
		EquipmentImg.gameObject.SetActive(true);
		EquipmentImg.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
		EquipmentImg.transform.DOLocalMove(new Vector3(0f, 160f, 0f), 1f);
		yield return YieldInstructionCache.WaitForSeconds(1f);
		HaveEnchantTxt.gameObject.SetActive(false);
		if (newLv > 0)
		{
			EnchantTxt.text = GetEnchantString(newLv, mItemGrade);
			EnchantTxt.gameObject.SetActive(true);
		}
		yield return YieldInstructionCache.WaitForSeconds(1f);
		_window1.SetActive(false);
		_window2.SetActive(true);
		mAnimationFinished = true;
		if (m_OnBoxOpened != null)
		{
			m_OnBoxOpened();
		}
	}

	/// <summary>
	/// Negative levels give an empty string. Level 0 gives "NEW" only for the final display. Levels
	/// below the grade's max give "+N", and the max or higher gives "+MAX". With a max of 10: 4
	/// gives "+4" and 10 gives "+MAX".
	/// </summary>
	private string GetEnchantString(int level, GradeType grade, bool isFinal = false)
	{
		string result;
		if (level < 0)
		{
			result = string.Empty;
		}
		else if (level == 0)
		{
			result = isFinal ? "NEW" : string.Empty;
		}
		else if (level < Calc.Item.GetMaxEnhanceLevel(grade))
		{
			result = $"+{level}";
		}
		else
		{
			result = "+MAX";
		}
		return result;
	}
}
