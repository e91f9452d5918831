/*
 * Shows one box slot with an icon for an item type and a lock overlay. On click it reports its box
 * type and whether that box is unlocked. Wood boxes are always unlocked. Other boxes unlock once
 * the dungeon mapped to that box type has clear info.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ItemBox : MonoBehaviour 
{
	[SerializeField] private BoxType _boxType   = BoxType.wood;
	[SerializeField] private Image _itemIcon    = null;
	[SerializeField] private GameObject _lock   = null;
	
	private bool unlocked;
	private Action<BoxType, bool> m_OnBoxClicked;

	public void Init(Action<BoxType, bool> onBoxClicked) 
	{
		m_OnBoxClicked = onBoxClicked;
		// The lock state is computed once here, and UpdateView reuses it without checking again.
		unlocked = IsBoxUnlocked(this._boxType);
	}
	
	public void UpdateView(ItemType itemType) 
	{
		_itemIcon.sprite = GetItemIcon(itemType);
		_lock.SetActive(unlocked == false);
	}
	
	public void OnBoxClicked() 
	{
		if (m_OnBoxClicked != null) {
			m_OnBoxClicked(this._boxType, unlocked);
		}
	}

	private static Sprite GetItemIcon(ItemType itemType)
	{
		// The enum name goes into the sprite key, giving "tabicon_<ItemType>_mini".
		string name = string.Format("tabicon_{0}_mini", itemType);
		return Rsc.GetSprite(name);
	}
	
	private static bool IsBoxUnlocked(BoxType boxType)
	{
		if (boxType.Equals(BoxType.wood)) {
			return true;
		}
		
		int dungeonId = Const.GetBoxUnlockDungeonId(boxType);
		DungeonInfo cleared = Data.GetClearDungeonInfo(dungeonId);
		
		if (cleared != null) {
			return true;
		}
		
		return false;
	}
}
