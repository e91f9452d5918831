/*
 * A tab in the item type tab bar. OnInit stores its item type and loads the on and off icons named
 * "tabicon_<type>_on" and "tabicon_<type>_off".
 */
using UnityEngine;
using UnityEngine.UI;
using JS;

[RequireComponent(typeof(Toggle))]
public class ItemTab : Tab<ItemTab, ItemType> 
{
	[SerializeField] private Image _tabIconOn  = null;
	[SerializeField] private Image _tabIconOff = null;
	
	public ItemType id { get; private set; }
	
	protected override void OnInit(ItemType itemType)
	{
		this.id = itemType;
		_tabIconOn.sprite  = GetTabIcon(itemType, true);
		_tabIconOff.sprite = GetTabIcon(itemType, false);
	}
	
	private Sprite GetTabIcon(ItemType itemType, bool on)
	{
		string status = on ? "on" : "off";
		string path = string.Format("tabicon_{0}_{1}", itemType, status);
		Sprite sprite = Rsc.GetSprite(path);
		return sprite;
	}
	
	protected override void OnSelectionChanged(bool isSelected)
	{
		// The click sound plays only when a tab is deselected.
		if (isSelected == false) {
			SoundMng.instance.PlayEfx (SoundType.Efx_Click);
		}
	}
}
