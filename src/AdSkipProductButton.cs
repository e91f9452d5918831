/*
 * Shop button for the ad-removal pack. UpdateUI disables the button and shows the dim overlay once
 * Data.AdSkip is set, and fills in the description and price. OnBuyButtonClicked starts a purchase
 * only while ads are not yet skipped. On success it records the pack, redraws the button and
 * notifies the listener.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// <para>광고제거 패키지 프로덕트 버튼</para>
/// <para>기본 프로덕트 버튼 클래스인 IAPProductButton을 상속한다.</para>
/// </summary>
public class AdSkipProductButton : IAPProductButton
{
    public override void UpdateUI()
    {
        // 광고제거 패키지 정가 가격
        int cost = Const.IAP.AdSkipPackage.price;
        // 광고제거 패키지 구매 시 지급되는 다이아 수량
        int rewardDiaAmount = Const.IAP.AdSkipPackage.bonusDiamond;
        // 광고제거 패키지 구매 시 지급되는 영혼석 수량
        int rewardSoulStoneAmount = Const.IAP.AdSkipPackage.bonusSoulstone;
        // 광고제거 상태가 아니면 버튼이 활성화되어야 한다.
        bool isInteractable = !Data.AdSkip;
        // 버튼을 활성화/비활성화 한다.
        _button.interactable = isInteractable;
        // Dimmed 오브젝트의 활성화 상태를 변경한다.
        _dim.SetActive(!isInteractable);

        // The localized pack text is followed by the gem and soul stone labels with their amounts,
        // here 120 and 30, joined by " + ".
        string description = string.Format
        (
            "{0} + {1} {2} + {3} {4}",
            Lang.Get("shop_product_adskip_description"),
            Lang.Get("wealth_dia"),
            rewardDiaAmount,
            Lang.Get("wealth_soulstone"),
            rewardSoulStoneAmount
        );
        Lang.SetString(_description, description);
        _price.text = Util.GetMoneyString(cost);
    }

    public override void OnBuyButtonClicked()
    {
        if (!Data.AdSkip)
        {
            IAPMng.BerserkProduct product = IAPMng.BerserkProduct.berserk_adskip;
            IAPUtil.BuyProduct
            (
                product,
                () =>
                {
                    // This runs only after a successful purchase. The pack is recorded first, then
                    // UpdateUI re-reads Data.AdSkip to refresh the button state.
                    Data.OnBuyAdSkipPackage();
                    UpdateUI();
                    if (m_OnBuySuccess != null)
                    {
                        m_OnBuySuccess();
                    }
                },
                m_OnBuySuccessPopupClosed
            );
        }
    }
}
