/*
 * Runs the equipment screen, which has a tab bar choosing an item type, the inventory grid for
 * that type, and item boxes that create new items. Init must run first: it wires the box clicks
 * and the tab callback, and the callback rebuilds the grid, scrolls to the equipped item and
 * refreshes the boxes. OnPopupOpened clears equipmentsViewWasEnabled, so the next OnEnable resets
 * to the weapon tab. Other re-enables keep the tab and restore the scroll offset saved in
 * OnDisable. Opening a box goes through a confirm popup, Data.OpenItemBox and a result popup,
 * whose callbacks either refresh the grid or scroll to and highlight the new item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipmentsView : MonoBehaviour
{
	[SerializeField] ItemTabBar _tabBar;
	[SerializeField] Inventory _inventory;
	[SerializeField] ItemBox[] _itemBoxes;
	[SerializeField] BoxOpenConfirmPopup _boxOpenConfirmPopup;
	[SerializeField] BoxOpenResultPopup _boxOpenResultPopup;
	[SerializeField] LockPopup _lockPopup;

	const ItemType initTabType = ItemType.weapon;

	System.Action m_OnWealthChanged;
	System.Action m_OnInventoryChanged;

	bool equipmentsViewWasEnabled = false;
	float lastScrollPosition = 0;

	//	---------------------------------

	public void Init(System.Action onWealthChanged, System.Action onInventoryChanged)
	{
		m_OnWealthChanged      = onWealthChanged;
		m_OnInventoryChanged   = onInventoryChanged;

		foreach (ItemBox itemBox in _itemBoxes)
			itemBox.Init(OnItemBoxClicked);

		// Runs whenever a tab is chosen, for the tab's item type.
		_tabBar.Init ((ItemType itemType) =>
		{
			UpdateInventory(itemType);

			int equippedItemID = Data.GetEquippedItem(itemType).id;
			_inventory.ScrollToItem(equippedItemID);

			UpdateItemBoxes(itemType);
		});

		_inventory.Init(onInventoryChanged);
	}

	//	---------------------------------

	public void OnPopupOpened()
	{
		equipmentsViewWasEnabled = false;
	}

	void OnEnable()
	{
		// True only on the first enable after OnPopupOpened, or on the very first enable.
		if (!equipmentsViewWasEnabled)
		{
			equipmentsViewWasEnabled = true;

			// 무기탭 선택
			if (_tabBar.SelectedTab == null)
			{
				_tabBar.SelectTab((ItemTab tab) => { return tab.id == ItemType.weapon; });
			}
			else if (_tabBar.SelectedTab.id == ItemType.weapon)
			{
				ItemType itemType = _tabBar.SelectedTab.id;
				UpdateInventory(itemType);

				// 무기목록 스크롤 위치
				int equippedItemID = Data.GetEquippedItem(itemType).id;
				_inventory.ScrollToItem(equippedItemID);
			}
			else
			{
				_tabBar.SelectTab((ItemTab tab) => { return tab.id == ItemType.weapon; });
			}
		}
		else
		{
			// The grid is rebuilt first, and then the offset saved in OnDisable is put back.
			UpdateInventory(_tabBar.SelectedTab.id);
			_inventory.SetScrollPosition(lastScrollPosition);
		}
	}

	void OnDisable()
	{
		lastScrollPosition = _inventory.GetScrollPosition();
	}

	//	=============================================================

	public void OnItemBoxClicked(BoxType boxType, bool unlocked)
	{
		if (unlocked)
		{
			int itemId;
			int level;

			ItemType itemType = _tabBar.SelectedTab.id;

			// CreateItem picks the item id and level for this box and type. A false result is
			// treated as no item being left to give, and a notice is shown instead.
			bool exist = Calc.Item.CreateItem(boxType, itemType, out itemId, out level);
			if (exist)
			{
				_boxOpenConfirmPopup.Open(boxType, itemType,
					(int diaCost) =>
					{
						// diaCost comes from the confirm popup. The wealth callback fires only
						// when diamonds were actually spent.
						bool success = Data.OpenItemBox(itemId, level, diaCost);
						if (success)
						{
							if (diaCost > 0 && m_OnWealthChanged != null)
								m_OnWealthChanged();

							// 만드는것까진 성공함
							_boxOpenResultPopup.Open(boxType, itemType, itemId,
								() => // 확인 버튼을 누르면
								{
									UpdateInventory(itemType);

									if (m_OnInventoryChanged != null)
										m_OnInventoryChanged();
								},
								() => // 장착 버튼을 누르면
								{
									_inventory.ScrollToItem(itemId, true);
									StartCoroutine(SetItemViewMarkingForASpace(itemId));
								});
						}
						else
						{
							FloatingText.ShowNoti("box open failed..");
							return;
						}
					});
			}
			else
			{
				FloatingText.ShowNoti(Lang.Get("hero_popup_floating_no_more_item"));
				return;
			}
		}
		else
		{
			_lockPopup.Open(boxType);
		}
	}

	/// <summary>
	/// Highlights the item for OpenedItemMarkingDuration seconds and then clears the highlight.
	/// </summary>
	IEnumerator SetItemViewMarkingForASpace(int itemId)
	{
		_inventory.SetItemMarked(itemId, true);

		yield return JS.YieldInstructionCache.WaitForSeconds(Const.Animation.OpenedItemMarkingDuration);

		_inventory.SetItemMarked(itemId, false);
	}

	//	---------------------------------

	void UpdateItemBoxes(ItemType itemType)
	{
		foreach (ItemBox itemBox in _itemBoxes)
		{
			itemBox.UpdateView(itemType);
		}
	}

	void UpdateInventory(ItemType type)
	{
		IList items = Data.GetItems(type);
		List<InventoryItemInfo> itemInfos = new List<InventoryItemInfo>();
		
		// A null list from Data still passes an empty list to the grid, which clears it.
		if(items != null)
		{
			foreach (BaseItemRecord item in items)
			{
				bool IsOwn = Data.IsOwnItem(type, item.id);
				bool IsEquip = Data.IsEquippedItem(type, item.id);

				InventoryItemInfo info = InventoryItemInfo.Create(item, IsOwn, IsEquip);
				itemInfos.Add(info);
			}
		}

		_inventory.UpdateInventory(itemInfos);
	}
}
