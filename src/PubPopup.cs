/*
 * Runs a popup that lists scroll, pet and artifact items in a grid under one tab per item type,
 * with gold, diamond and soulstone totals in the header and a detail panel for the current
 * selection. Init runs only on the first Open. It wires the tab bar, whose selection rebuilds the
 * grid and shows a category description, and the grid, whose item taps fill the detail panel and
 * whose second callback refreshes the totals. Every Open refreshes the totals and clears the
 * detail panel. OnEnable puts the scroll tab back in front, and it expects Init to have added the
 * tabs already.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

using PubItemInfoContainer = System.Collections.Generic.Dictionary<PubItemType, System.Collections.Generic.List<PubItemInfo>>;
using System;

public class PubPopup : JS.Popup
{
    [SerializeField] Text _title = null;

    [SerializeField] Text _goldText = null;
    [SerializeField] Text _diamondText = null;
    [SerializeField] Text _soulstoneText = null;

    [SerializeField] Image _icon = null;
    [SerializeField] Text _itemName = null;
    [SerializeField] Text _description = null;

    [SerializeField] PubTabBar _tabBar = null;
    const PubItemType initTabType = PubItemType.scroll;
    [SerializeField] PubGridView _gridView = null;

    /// <summary>
    /// Guards Init so the tabs are added and the callbacks registered only once. A second Init
    /// would call AddTab again for every item type.
    /// </summary>
    bool firstOpen = true;

    #region public method

    public void Open()
    {
    	if(firstOpen)
		{
			firstOpen = false;
			Init();
		}

        UpdateGoldText();
        UpdateDiamondText();
        UpdateSoulstoneText();

        // The soulstone colour is taken from Util on every Open, while the gold and diamond texts
        // keep their authored colours.
        _soulstoneText.color = Util.GetWealthFontColor(WealthType.soulstone);

        // With no arguments the icon is null, so it is hidden, and the name and description are
        // cleared until a tab or item is chosen.
        UpdateDescriptionUI();

        Controller.Open();
    }

    #endregion

    #region private method

    void Init()
    {
        Lang.Set(_title, "pub_popup_title");

        // The tab callback maps the tab type to a localization key for its category description. A
        // type not listed here keeps the empty key.
        _tabBar.Init((PubItemType tabType) => {

            string descriptionStrKey = string.Empty;

            if (tabType.Equals(PubItemType.scroll)) {
                descriptionStrKey = "scroll_description";
            }
            else if (tabType.Equals(PubItemType.pet)) {
                descriptionStrKey = "pet_description";
            }
            else if (tabType.Equals(PubItemType.artifact)) {
                descriptionStrKey = "artifact_description";
            }

            // Only the description is passed, so the icon and name fall back to their defaults and
            // the icon stays hidden.
            UpdateDescriptionUI(description: Lang.Get(descriptionStrKey));
            UpdateGridView(tabType);
        });

        // The first callback casts the item id to the enum that matches its type before asking for
        // a description. Pets and artifacts also pass their level, and scrolls do not. The second
        // callback redraws all three wealth totals whenever the grid invokes it.
        _gridView.Init((PubItemView itemView) => {

            string description = string.Empty;

            if (itemView.pubItemType.Equals(PubItemType.scroll)) {
                description = ScrollInfo.GetDescription((ScrollId)itemView.id);
            }
            else if (itemView.pubItemType.Equals(PubItemType.pet)) {
                description = PetInfo.GetDescription((PetId)itemView.id, itemView.level);
            }
            else if (itemView.pubItemType.Equals(PubItemType.artifact)) {
                description = ArtifactInfo.GetDescription((ArtifactId)itemView.id, itemView.level);
            }

            UpdateDescriptionUI(itemView.icon, itemView.itemName, description);
        }, () => {

            UpdateGoldText();
            UpdateDiamondText();
            UpdateSoulstoneText();
        });
    }

    void OnEnable()
    {
        // If no tab is selected or a different tab is, the scroll tab is selected by predicate.
        // Otherwise scroll is already current, so only the grid is rebuilt to pick up current
        // data.
        if(_tabBar.SelectedTab == null || !_tabBar.SelectedTab.id.Equals(PubItemType.scroll))
        {
            _tabBar.SelectTab((PubTab tab) => {

                return tab.id == PubItemType.scroll;
            });
        }
        else
        {
            UpdateGridView(_tabBar.SelectedTab.id);
        }
    }

    /// <summary>
    /// Builds a new list on every call with one PubItemInfo per entry of the matching Const list,
    /// in that list's order. A type without a case hands the grid an empty list.
    /// </summary>
    void UpdateGridView(PubItemType pubItemType)
    {
        List<PubItemInfo> itemInfos = new List<PubItemInfo>();

        switch (pubItemType)
        {
            case PubItemType.scroll:

                for (int i = 0; i < Const.scrollInfos.Count; i++)
                {
                    PubItemInfo itemInfo = PubItemInfo.CreateFromScroll(Const.scrollInfos[i]);
                    itemInfos.Add(itemInfo);
                }

                break;

            case PubItemType.pet:

                for (int i = 0; i < Const.petInfos.Count; i++)
                {
                    PubItemInfo itemInfo = PubItemInfo.CreateFromPet(Const.petInfos[i]);
                    itemInfos.Add(itemInfo);
                }

                break;

            case PubItemType.artifact:
                
                for (int i = 0; i < Const.artifactInfos.Count; i++)
                {
                    PubItemInfo itemInfo = PubItemInfo.CreateFromArtifact(Const.artifactInfos[i]);
                    itemInfos.Add(itemInfo);
                }

                break;
        }

        _gridView.UpdateGridView(itemInfos);
    }

    void UpdateGoldText()
    {
        _goldText.text = Util.GetWealthString(Data.Gold);
    }

    void UpdateDiamondText()
    {
        _diamondText.text = Util.GetWealthString(Data.Diamond);
    }

    void UpdateSoulstoneText()
    {
        _soulstoneText.text = Util.GetWealthString(Data.Soulstone);
    }

    /// <summary>
    /// The defaults clear the panel. The icon object is shown only when a sprite is given, so a
    /// null icon never leaves an empty image on screen.
    /// </summary>
    void UpdateDescriptionUI(Sprite icon = null, string itemName = "", string description = "")
    {
        _icon.sprite = icon;
        _icon.gameObject.SetActive(icon != null);

        Lang.SetString(_itemName, itemName);
        Lang.SetString(_description, description);
    }

    #endregion
}
