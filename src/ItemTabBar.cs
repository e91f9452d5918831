/*
 * A tab bar that builds one ItemTab for each ItemType value, in enum order. It forwards the
 * selected tab's item type to the callback given to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using JS;

[RequireComponent(typeof(ToggleGroup))]
public class ItemTabBar : TabGroup<ItemTab, ItemType> 
{
	private Action<ItemType> m_OnTabSelected;

	public void Init(Action<ItemType> onTabSelected)
	{
		m_OnTabSelected = onTabSelected;
		
		Array itemTypes = Enum.GetValues(typeof(ItemType));
		for (int i = 0; i < itemTypes.Length; i++) {
			ItemType itemType = (ItemType) itemTypes.GetValue(i);
			AddTab(itemType, true);
		}
	}
	
	protected override void OnTabSelected(ItemTab tab)
	{
		if (m_OnTabSelected != null) {
			m_OnTabSelected(tab.id);
		}
	}
}
