/*
 * A tab group that builds one PubTab per PubItemType value and reports the selected tab's type to
 * the callback supplied to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class PubTabBar : JS.TabGroup<PubTab, PubItemType>
{
    /// <summary>
    /// Set by Init. It stays null until Init runs, and a null callback is skipped when a tab is
    /// selected.
    /// </summary>
    Action<PubItemType> m_OnTabSelected;

    public void Init(Action<PubItemType> onTabSelected)
    {
        m_OnTabSelected = onTabSelected;
        
        // Enum.GetValues returns the values ordered by their underlying numbers, so the tabs are
        // added in that order and a new enum member gets a tab automatically.
        Array itemTypes = Enum.GetValues(typeof(PubItemType));
        for (int i = 0; i < itemTypes.Length; i++)
        {
            PubItemType itemType = (PubItemType)itemTypes.GetValue(i);
            AddTab(itemType, true);
        }
    }

    protected override void OnTabSelected(PubTab tab)
    {
        if(m_OnTabSelected != null) m_OnTabSelected(tab.id);
    }
}
