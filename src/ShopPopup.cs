/*
 * Runs the shop popup: it shows gold, diamond and soulstone totals, builds one ShopItemView per
 * entry in Const.Shop.items, and sets up two in-app package buttons. Item clicks come back through
 * OnBuyButtonClicked, which looks the item up again by type. Diamond-priced items buy gold after a
 * confirm popup. Other items go to the in-app purchase path. After a successful purchase, icons
 * fly to the wallet and the matching label counts up to the new total.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using JS;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : Popup
{
    [SerializeField] private Text _title;
    [SerializeField] private Transform _goldIconCenterTr;
    [SerializeField] private Transform _diaIconCenterTr;
    [SerializeField] private Transform _soulstoneIconCenterTr;

    [SerializeField] private Text _goldLabel;
    [SerializeField] private Text _diaLabel;
    [SerializeField] private Text _soulstoneLabel;

    [SerializeField] private Transform _itemsParent;

    [SerializeField] private SpeedUpProductButton _speedUpProductButton;
    [SerializeField] private AdSkipProductButton _adSkipProductButton;
    [SerializeField] private BuyGoldConfirmPopup _buyGoldConfirmPopup;

    private Action m_OnBuyInAppItem;
    /// <summary>
    /// Makes sure items are created and the package buttons set up only on the first Open, so
    /// reopening does not add duplicate item views.
    /// </summary>
    private bool firstOpen = true;


    public void Open(Action onBuyInAppItem)
    {
        // The package buttons get the callback that was passed on the first Open. BuyDiaUsingMoney
        // reads this field when it is clicked, so it uses the latest one.
        m_OnBuyInAppItem = onBuyInAppItem;

        Controller.Open();

        if (firstOpen)
        {
            firstOpen = false;
            Init();
        }

        // Labels are refreshed on every Open, because totals may have changed while the popup was
        // closed.
        _goldLabel.text = Util.GetWealthString(Data.Gold);
        _diaLabel.text = Util.GetWealthString(Data.Diamond);
        _soulstoneLabel.text = Util.GetWealthString(Data.Soulstone);

        _speedUpProductButton.UpdateUI();
        _adSkipProductButton.UpdateUI();
    }

    private void Init()
    {
        Lang.Set(_title, "shop_popup_title");
        CreateItems(Const.Shop.items);

        _speedUpProductButton.Init(m_OnBuyInAppItem, OnSpeedUpPackagePurchaseSuccess);
        _adSkipProductButton.Init(m_OnBuyInAppItem, OnAdSkipPackagePurchaseSuccess);
    }

    private void OnSpeedUpPackagePurchaseSuccess()
    {
        // This package's diamond amount is fixed here. It is used only for the fly effect and the
        // count-up, not to change Data.
        int diaAmount = 50;
        ShowPackageWealthGetAnimation(
            WealthType.dia, diaAmount, _speedUpProductButton.CenterPos, _diaIconCenterTr.position,
            _diaLabel, Data.Diamond);
    }

    private void OnAdSkipPackagePurchaseSuccess()
    {
        // Both rewards start from the same button centre and fly to different wallet icons.
        int diaAmount = 120;
        int soulstoneAmount = 30;

        ShowPackageWealthGetAnimation(
            WealthType.dia, diaAmount, _adSkipProductButton.CenterPos, _diaIconCenterTr.position,
            _diaLabel, Data.Diamond);

        ShowPackageWealthGetAnimation(
            WealthType.soulstone, soulstoneAmount, _adSkipProductButton.CenterPos, _soulstoneIconCenterTr.position,
            _soulstoneLabel, Data.Soulstone);
    }

    /// <summary>
    /// startPos and finishPos are Vector2, so the Vector3 positions passed in lose their z value.
    /// </summary>
    private void ShowPackageWealthGetAnimation(
        WealthType wealthType, int wealthAmount, Vector2 startPos, Vector2 finishPos,
        Text wealthLabel, int finalWealthCount)
    {
        FlyEffectCreator.Inst.ShowReward(wealthType, startPos, finishPos, wealthAmount, 0.5f, 1.5f);
        // Counts up from final minus amount to final. For example, a final total of 170 and an
        // amount of 120 animate from 50 to 170.
        Util.ShowWealthChangeAnimation(wealthLabel, finalWealthCount - wealthAmount, finalWealthCount);
    }

    private void CreateItems(List<ShopItemInfo> itemInfos)
    {
        List<ShopItemView> list = new List<ShopItemView>();

        for (int idx = 0; idx < itemInfos.Count; idx++)
        {
            ShopItemInfo itemInfo = itemInfos[idx];

            // Object 생성
            GameObject go = PoolMgr.Get("ShopItemView");
            // worldPositionStays is false, so the pooled object takes the parent's layout.
            // SetAsLastSibling then keeps the views in list order.
            go.transform.SetParent(_itemsParent, false);
            go.name = itemInfo.itemType.ToString();
            go.transform.SetAsLastSibling();

            ShopItemView itemView = go.GetComponent<ShopItemView>();
            itemView.Init(itemInfo, OnBuyButtonClicked);
        }
    }

    // From ShopItemView.cs
    private void OnBuyButtonClicked(ShopItemType itemType, Vector3 itemIconPos)
    {
        // The click carries only the type, so the price and count are read fresh from the shop
        // table. An unknown type is ignored.
        ShopItemInfo info = Const.Shop.GetShopItemInfo(itemType);

        if (info != null)
        {
            if (info.PurchasedByDia)
            {
                // Use Diamond
                BuyGoldUsingDia(info, itemIconPos);
            }
            else
            {
                // Use Cash
                BuyDiaUsingMoney(itemType);
            }
        }
    }

    // From OnBuyButtonClicked()
    private void BuyGoldUsingDia(ShopItemInfo info, Vector3 itemIconPos)
    {
        // Price and count are truncated to int for the Data purchase call and the animation.
        int diaPrice = (int)info.price;
        int gold = (int)info.count;

        if (Data.Diamond >= diaPrice)
        {
            // The confirm popup opens only while gold plus the count would stay at or under one
            // billion.
            if (Data.Gold + info.count <= 1000000000) // gold max치 10억 이하인 경우
            {
                _buyGoldConfirmPopup.Open(info.icon, info.CountString, info.PriceString, () =>
                {
                    // Diamonds are spent only when the player confirms. The labels and effects
                    // update only if Data reports success.
                    bool purchased = Data.BuyGoldByDiamond(diaPrice, gold);

                    if (purchased)
                    {
                        _diaLabel.text = Util.GetWealthString(Data.Diamond);

                        // Fly Gold Icon
                        FlyEffectCreator.Inst.ShowReward(WealthType.gold, itemIconPos, _goldIconCenterTr.position, gold, 0.5f, 1.5f, 0.1f);
                        // Gold counts up from the new total minus the purchased gold to the new
                        // total.
                        Util.ShowWealthChangeAnimation(_goldLabel, (int)Data.Gold - gold, (int)Data.Gold, 1f, 0.6f);

                        // GA - 골드 구매량..
                        AnalyticsMgr.OnBuyGold(info.itemType);
                    }
                });
            }
            else
            {
                // The notice shows the same one-billion cap, formatted as a wealth string.
                string message = string.Format(Lang.Get("shop_popup_floating_max_gold"), Util.GetWealthString(1000000000));
                FloatingText.ShowNoti(message);
            }
        }
        else
        {
            FloatingText.ShowNoti(Lang.Get("common_floating_lack_of_diamond"));
        }
    }

    // From OnBuyButtonClicked()
    private void BuyDiaUsingMoney(ShopItemType itemType)
    {
        // This cast maps the shop type to a product by its underlying integer value, so the two
        // enums must keep matching numbers.
        IAPMng.BerserkProduct itemProduct = (IAPMng.BerserkProduct)itemType;

        // On success, only the popup owner's callback is invoked. The third argument is passed as
        // null.
        IAPUtil.BuyProduct(itemProduct, () =>
        {
            if (m_OnBuyInAppItem != null)
            {
                m_OnBuyInAppItem();
            }
        }, null);
    }
}
