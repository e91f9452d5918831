/*
 * A toggle-based tab that keeps the item type it was created for and shows a localized label for
 * that type.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class PubTab : JS.Tab<PubTab, PubItemType>
{
    public PubItemType id { get; private set; }

    [SerializeField] Text _tabLabel;

    /// <summary>
    /// Stores the type as the tab's id, which the tab bar forwards and PubPopup compares against,
    /// then sets the label from the type's key.
    /// </summary>
    protected override void OnInit(PubItemType pubItemType)
    {
        id = pubItemType;
        Lang.Set(_tabLabel, GetTabLabelStringId(pubItemType));
    }

    string GetTabLabelStringId(PubItemType pubItemType)
    {
        if (pubItemType.Equals(PubItemType.scroll)) { return "pub_popup_tab_scroll"; }
        else if (pubItemType.Equals(PubItemType.pet)) { return "pub_popup_tab_pet"; }
        else if (pubItemType.Equals(PubItemType.artifact)) { return "pub_popup_tab_artifact"; }

        // A type with no label key returns an empty key.
        return string.Empty;
    }

    /// <summary>
    /// The click sound plays only when this tab loses its selection, never when it gains it.
    /// </summary>
    protected override void OnSelectionChanged(bool isSelected)
    {
        if (!isSelected)
        {
            SoundMng.instance.PlayEfx(SoundType.Efx_Click);
        }
    }
}
