/*
 * A gold-purchase confirmation with a fixed localized message plus caller-supplied icon, count and
 * price. Pressing buy closes it and then runs the stored callback.
 */
using System;
using JS;
using UnityEngine;
using UnityEngine.UI;

public class BuyGoldConfirmPopup : Popup
{
	[SerializeField]
	private Text _messageLabel;

	[SerializeField]
	private Image _itemIcon;

	[SerializeField]
	private Text _countLabel;

	[SerializeField]
	private Text _priceLabel;

	private Action m_OnBuyButtonClicked;

	public void Open(Sprite iconSprite, string countText, string priceText, Action onBuyButtonClicked)
	{
		m_OnBuyButtonClicked = onBuyButtonClicked;
		// Unlike the other fields, the message comes from a fixed string id.
		Lang.Set(_messageLabel, "shop_gold_buy_confirm_popup_msg");
		_itemIcon.sprite = iconSprite;
		_countLabel.text = countText;
		_priceLabel.text = priceText;
		base.Controller.Open();
	}

	public void OnBuyButtonClicked()
	{
		base.Controller.Close();
		if (m_OnBuyButtonClicked != null)
		{
			m_OnBuyButtonClicked();
		}
	}
}
