/*
 * Button for the infinite speed-up package. UpdateUI disables the button and shows the dim overlay
 * once Data.InfiniteSpeedUp is set, and fills in the description (with the bonus diamonds) and the
 * price. OnBuyButtonClicked starts a purchase only while the package is not owned. On success it
 * records the package, redraws the button and notifies the listener.
 */

public class SpeedUpProductButton : IAPProductButton
{
    public override void UpdateUI()
    {
        bool isInteractable = !Data.InfiniteSpeedUp;
        _button.interactable = isInteractable;
        _dim.SetActive(!isInteractable);

        string description = string.Format
        (
            "{0} + {1} {2}",
            Lang.Get("shop_product_speedup_description"),
            Lang.Get("wealth_dia"),
            Const.IAP.SpeedUpPackage.bonusDiamond
        );
        Lang.SetString(_description, description);
        _price.text = Util.GetMoneyString(Const.IAP.SpeedUpPackage.price);
    }

    public override void OnBuyButtonClicked()
    {
        if (!Data.InfiniteSpeedUp)
        {
            IAPUtil.BuyProduct
            (
                IAPMng.BerserkProduct.berserk_speedup,
                () =>
                {
                    Data.OnBuyInfiniteSpeedUpPackage();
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
