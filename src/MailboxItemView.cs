/*
 * A reusable table cell for one mailbox entry. Init wires the take button once per cell.
 * UpdateContent redraws the cell for whichever entry it shows now and stores that entry's index,
 * so the take callback can identify the mail from the view.
 */
using UnityEngine;
using System;
using JS;
using UnityEngine.UI;

public class MailboxItemView : TableViewCell<MailboxItemInfo>
{
	[SerializeField] private Image _icon   = null;
	[SerializeField] private Text _itemText    = null;
	[SerializeField] private Text _categoryText    = null;
	[SerializeField] private Text _takeBtnLabel    = null;
	[SerializeField] public Transform _rewardAniStartTr  = null;
	private Action<MailboxItemView> m_OnTakeBtnClicked;

	public int itemIdx { get; private set; }

	public void Init(Action<MailboxItemView> onTakeBtnClicked)
	{
		this.m_OnTakeBtnClicked = onTakeBtnClicked;
	}

	public override void UpdateContent(MailboxItemInfo info)
	{
		// Refreshed on every reuse, so the take handler always gets the index of the entry now
		// shown.
		this.itemIdx  = info.itemIdx;
		_icon.sprite         = GetIcon(info.itemCategory, info.itemId);
		// The text always shows the diamond count, whatever the category.
		Lang.SetString(this._itemText,    GetItemText(info.diaCount));
		Lang.SetString(this._categoryText, GetCategoryText(info.itemCategory));
		Lang.Set      (this._takeBtnLabel, "mailbox_popup_get_btn");
	}

	public void OnTakeButtonClicked()
	{
		if (this.m_OnTakeBtnClicked != null) {
			m_OnTakeBtnClicked(this);
		}
	}

	private static Sprite GetIcon(MailboxItemCategory category, int itemId)
	{
		string name = string.Empty;

		// In-app mail with item id 1 to 6 uses the matching numbered icon, so id 3 gives
		// "shop_dia_m03". In-app mail with another id gets a null sprite. Every other category
		// uses "shop_dia_m00".
		if (category.Equals(MailboxItemCategory.mail_inapp)) {
			if (1 <= itemId && itemId <= 6){
				name = string.Format("shop_dia_m{0:D2}", itemId);
			}
		} else {
			name = "shop_dia_m00";
		}

		if (!string.IsNullOrEmpty(name)) {
			return Rsc.GetSprite (name);
		}
		return null;
	}

	private static string GetItemText(int diaCount)
	{
		return string.Format("{0} {1}", Lang.Get("wealth_dia") , Util.GetWealthString(diaCount));
	}

	private static string GetCategoryText(MailboxItemCategory category)
	{
		if (category.Equals(MailboxItemCategory.mail_inapp)) {
			return Lang.Get("mailbox_type_inapp");
		}
		
		if (category.Equals(MailboxItemCategory.mail_event)) {
			return Lang.Get("mailbox_type_event");
		}

		if (category.Equals(MailboxItemCategory.mail_bugreward)) {
			return Lang.Get("mailbox_type_bug");
		}

		// Unrecognized categories get an empty label.
		return string.Empty;
	}
}
