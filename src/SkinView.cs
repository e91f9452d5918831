/*
 * Runs the skin tab. It shows the total spec bonus from owned skins and the skin list. It handles
 * the list's equip, in-game-currency buy and real-money buy requests. Each handler looks the skin
 * up again by the cell's Id and checks ownership before acting. After a change it redraws the
 * list, and if the bonus changed it recalculates the bonus text. Callbacks from Init tell the
 * owner when wealth or the skin spec has changed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using JS;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinView : MonoBehaviour
{
    [SerializeField] private Text _specTitle;
    [SerializeField] private Text _specDetail;

    [SerializeField] private SkinListView _skinListView;
    [SerializeField] private BuyConfirmPopup _buyConfirmPopup;

    private Action m_OnWealthChanged;
    private Action m_OnSkinSpecChanged;


    /// <summary>
    /// Call this before the view is first enabled, so the list cells get their callbacks.
    /// </summary>
    public void Init(Action onWealthChanged, Action onSkinSpecChanged)
    {
        m_OnWealthChanged = onWealthChanged;
        m_OnSkinSpecChanged = onSkinSpecChanged;

        Lang.Set(_specTitle, "skin_total_holding_effect");
        Lang.Set(_specDetail, "skin_total_holding_effect");

        _skinListView.Init(OnUseButtonClicked, OnWealthBuyButtonClicked, OnMoneyBuyButtonClicked);
    }

    public void OnPopupLayoutChanged()
    {
        UpdateListView(false);
    }

    /// <summary>
    /// Each time the tab is shown, the bonus text is recalculated and the list scrolls to the skin
    /// in use.
    /// </summary>
    private void OnEnable()
    {
        UpdateSpecDetail();
        UpdateListView(true);
    }

    private void UpdateSpecDetail()
    {
        int dmgAmount;
        int hpAmount;
        float dmgRate;
        float hpRate;

        Util.GetSkinSpecValues(SkinSpec.Damage, out dmgAmount, out dmgRate);
        Util.GetSkinSpecValues(SkinSpec.Hp, out hpAmount, out hpRate);

        // One line per stat. For example, 20 and 0.05 become "+20, +5%".
        string strDetail = string.Format("{0} : +{1}, +{2:0.#%}\n{3} : +{4}, +{5:0.#%}",
            Lang.Get("stat_damage"), dmgAmount, dmgRate, Lang.Get("stat_hp"), hpAmount, hpRate);

        Lang.SetString(_specDetail, strDetail);
    }

    private void UpdateListView(bool scrollToInUseSkin)
    {
        List<SkinInfo> list = Const.skinInfos;
        _skinListView.UpdateTableView(list);

        if (scrollToInUseSkin)
        {
            int inUseSkinId = Data.InUseSkinId;
            // If no skin matches, this gives -1, and ScrollTo then clamps to the top.
            int idx = list.FindIndex((x) => { return x.id.Equals(inUseSkinId); });

            _skinListView.ScrollTo(idx);
        }
    }

    private void OnUseButtonClicked(SkinItemView view)
    {
        int skinId = view.Id;

        // Skins that are not owned are ignored. Only the list is redrawn, because equipping does
        // not change the total bonus text.
        if (Data.IsOwnSkin(skinId))
        {
            Data.SetInUseSkinId(skinId, true);
            UpdateListView(false);
        }
    }

    private void OnWealthBuyButtonClicked(SkinItemView view)
    {
        int skinId = view.Id;

        SkinInfo info = Const.FindSkinInfo(skinId);
        // The price and ownership are checked again, because the cell may show data that is out of
        // date.
        if (info != null &&
            info.wealthPrice > 0 && !Data.IsOwnSkin(skinId))
        {
            if (Util.HasEnoughWealth(info.wealthType, info.wealthPrice))
            {
                string question = Lang.Get("skin_buy_question");

                _buyConfirmPopup.Open(question, info.icon, info.name, info.WealthPriceString, info.wealthType, () =>
                {
                    // Only a successful purchase equips the skin, refreshes the views and raises
                    // both callbacks.
                    bool purchased = Data.BuySkinByWealth(skinId);

                    if (purchased)
                    {
                        Data.SetInUseSkinId(skinId, true);

                        UpdateSpecDetail();
                        UpdateListView(false);
                        FloatingText.ShowNoti(Lang.Get("common_floating_purchase_complete_long"));

                        // Main WealthChanged
                        if (m_OnWealthChanged != null)
                            m_OnWealthChanged();

                        // Main SpecChanged
                        if (m_OnSkinSpecChanged != null)
                            m_OnSkinSpecChanged();
                    }
                });
            }
            else
            {
                // The message depends on which wealth type is short.
                FloatingText.ShowNoti(Util.GetLackOfWealthString(info.wealthType));
            }
        }
    }

    private void OnMoneyBuyButtonClicked(SkinItemView view)
    {
        int skinId = view.Id;

        SkinInfo info = Const.FindSkinInfo(skinId);
        if (info != null &&
            info.moneyPrice > 0 && !Data.IsOwnSkin(skinId))
        {
            // The product is taken from the skin id, not from the cell.
            IAPMng.BerserkProduct productType = IAPUtil.SkinId2BerserkProduct(skinId);

            // The first callback records ownership and equips the skin. The second refreshes the
            // UI and raises only the spec callback, because no in-game wealth was spent.
            IAPUtil.BuyProduct(productType, () =>
            {
                Data.OnBuySkinByMoney(skinId);
                Data.SetInUseSkinId(skinId, true);

            },
            () =>
            {
                UpdateSpecDetail();
                UpdateListView(false);
                FloatingText.ShowNoti(Lang.Get("common_floating_purchase_complete_long"));

                // Main SpecChanged
                if (m_OnSkinSpecChanged != null)
                    m_OnSkinSpecChanged();
            });
        }
    }
}
