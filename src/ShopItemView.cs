/*
 * Shows one shop entry. Init copies a ShopItemInfo's icon, count text, price text and their colors
 * into the widgets, and stores the item type and a callback. A button press then hands that type
 * and the icon centre's world position to the callback, so the owner can start an effect from the
 * icon.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView : MonoBehaviour
{
    [SerializeField] private Transform _itemIconCenterTr;
    [SerializeField] private Image _itemIcon;
    [SerializeField] private Text _itemCount;

    [SerializeField] private GameObject _diaIconObj;
    [SerializeField] private Text _priceLabel;

    private Action<ShopItemType, Vector3> m_OnBuyButtonClicked;


    public ShopItemType itemType { get; private set; }


    public void Init(ShopItemInfo info, Action<ShopItemType, Vector3> onBuyButtonClicked)
    {
        itemType = info.itemType;
        m_OnBuyButtonClicked = onBuyButtonClicked;

        _itemIcon.sprite = info.icon;
        _itemCount.text = info.CountString;
        _itemCount.color = info.itemFontColor;

        _diaIconObj.SetActive(info.PurchasedByDia);
        _priceLabel.text = info.PriceString;
        _priceLabel.color = info.priceFontColor;
    }

    public void OnBuyButtonClicked()
    {
        // Until Init has run, the callback is null and a click does nothing.
        if(m_OnBuyButtonClicked != null)
            m_OnBuyButtonClicked(itemType, _itemIconCenterTr.position);
    }
}
