/*
 * A purchase confirmation filled by the caller: message, item icon, name, and a cost tinted with
 * an icon for the currency type. Pressing buy closes the popup and then runs the stored callback;
 * no callback is stored for dismissing it any other way.
 */
using System;
using JS;
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmPopup : Popup
{
	[SerializeField]
	private Text _message;

	[SerializeField]
	private Image _itemIcon;

	[SerializeField]
	private Text _itemName;

	[SerializeField]
	private Text _costText;

	[SerializeField]
	private Image _wealthIcon;

	private Action m_OnBuyButtonClicked;

	public void Open(string message, Sprite itemIcon, string itemName, string costText, WealthType wealthType, Action onBuyButtonClicked)
	{
		m_OnBuyButtonClicked = onBuyButtonClicked;
		Lang.SetString(_message, message);
		_itemIcon.sprite = itemIcon;
		Lang.SetString(_itemName, itemName);
		_costText.text = costText;
		_costText.color = Util.GetWealthFontColor(wealthType);
		_wealthIcon.sprite = Util.GetWealthIcon(wealthType);
		base.Controller.Open();
	}

	/// <summary>
	/// Closes before invoking, so the callback can open another popup on top.
	/// </summary>
	public void OnBuyButtonClicked()
	{
		base.Controller.Close();
		if (m_OnBuyButtonClicked != null)
		{
			m_OnBuyButtonClicked();
		}
	}
}
