/*
 * Draws one cell of the skin table. UpdateContent fills the icon, name and spec line. It then
 * shows either the owned state (in use or not) or the buy buttons for each price above zero. Init
 * stores three callbacks. Each button handler passes this cell back to them, and the owner reads
 * Id to act on the matching skin.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using JS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinItemView : TableViewCell<SkinInfo>
{
    [SerializeField] private Image _icon;
    [SerializeField] private Text _name;
    [SerializeField] private Text _spec;

    [SerializeField] private GameObject _buyButtonsObj;

    [SerializeField] private Button _wealthBuyButton;
    [SerializeField] private Image _wealthIcon;
    [SerializeField] private Text _wealthPriceLabel;

    [SerializeField] private Button _moneyBuyButton;
    [SerializeField] private Text _moneyPriceLabel;

    [SerializeField] private GameObject _stateObj;
    [SerializeField] private GameObject _usedObj;
    [SerializeField] private GameObject _unusedObj;

    private Action<SkinItemView> m_OnUseButtonClicked;
    private Action<SkinItemView> m_OnWealthBuyButtonClicked;
    private Action<SkinItemView> m_OnMoneyBuyButtonClicked;


    public int Id { get; private set; }

    /// <summary>
    /// This runs once per created cell, from the list view. The callbacks stay the same while the
    /// cell is reused for other skins.
    /// </summary>
    public void Init(Action<SkinItemView> onUseButtonClicked, Action<SkinItemView> onWealthBuyButtonClicked, Action<SkinItemView> onMoneyBuyButtonClicked)
    {
        m_OnUseButtonClicked = onUseButtonClicked;
        m_OnWealthBuyButtonClicked = onWealthBuyButtonClicked;
        m_OnMoneyBuyButtonClicked = onMoneyBuyButtonClicked;
    }


    public override void UpdateContent(SkinInfo info)
    {
        // Id is updated on every reuse, so the button callbacks always refer to the skin currently
        // shown.
        Id = info.id;

        _icon.sprite = info.icon;
        Lang.SetString(_name, info.name);
        Lang.SetString(_spec, GetSkinSpecString(info));

        bool isOwnSkin = Data.IsOwnSkin(info.id);
        bool inUseSkin = Data.InUseSkinId.Equals(info.id);

        // Every state object is switched off first, so a recycled cell keeps nothing from the skin
        // it showed before.
        _buyButtonsObj.SetActive(false);
        _wealthBuyButton.gameObject.SetActive(false);
        _moneyBuyButton.gameObject.SetActive(false);

        _stateObj.SetActive(false);
        _usedObj.SetActive(false);
        _unusedObj.SetActive(false);

        // An owned skin shows no buy buttons at all, whatever its prices are.
        if (isOwnSkin)
        {
            _stateObj.SetActive(true); //buy에서 usedView로 변경
            if (inUseSkin)
            {
                _usedObj.gameObject.SetActive(true); //used
            }
            else
            {
                _unusedObj.gameObject.SetActive(true); //unused
            }
        }
        else
        {
            _buyButtonsObj.SetActive(true);

            // Both buttons can show together. A price of zero or less hides that button. If both
            // prices are zero, the buy area is shown empty.
            if (info.wealthPrice > 0)
            {
                _wealthBuyButton.gameObject.SetActive(true);

                _wealthIcon.sprite = Util.GetWealthIcon(info.wealthType);
                _wealthPriceLabel.text = info.WealthPriceString;
                _wealthPriceLabel.color = Util.GetWealthFontColor(info.wealthType);
            }

            if (info.moneyPrice > 0)
            {
                _moneyBuyButton.gameObject.SetActive(true);

                _moneyPriceLabel.text = info.MoneyPriceString;
                _moneyPriceLabel.color = Const.CustomColor.moneyFontColor;
            }
        }
    }

    private static string GetSkinSpecString(SkinInfo skinInfo)
    {
        string strSpec;
        SkinSpec specType = skinInfo.specType;

        if (specType.Equals(SkinSpec.Damage) || specType.Equals(SkinSpec.Hp))
        {
            // The "0.#%" format multiplies by 100. With a Damage spec of 10 and 0.125, this gives
            // "name : +10, +12.5%".
            strSpec = string.Format("{0} : +{1}, +{2:0.#%}", GetSkinSpecName(specType), skinInfo.specVal1, skinInfo.specVal2);
        }
        else
        {
            // Other spec types get an empty line.
            strSpec = string.Empty;
        }

        return strSpec;
    }

    private static string GetSkinSpecName(SkinSpec specType)
    {
        if (specType.Equals(SkinSpec.Damage))
            return Lang.Get("stat_damage");
        else if (specType.Equals(SkinSpec.Hp))
            return Lang.Get("stat_hp");
        else
            return string.Empty;
    }

    #region Button Event Functions
    /// <summary>
    /// These public handlers are meant for UI buttons. Each does nothing if Init has not given it a
    /// callback.
    /// </summary>
    public void OnUseButtonClicked()
    {
        if (m_OnUseButtonClicked != null)
            m_OnUseButtonClicked(this);
    }

    public void OnWealthBuyButtonClicked()
    {
        if (m_OnWealthBuyButtonClicked != null)
            m_OnWealthBuyButtonClicked(this);
    }

    public void OnMoneyBuyButtonClicked()
    {
        if (m_OnMoneyBuyButtonClicked != null)
            m_OnMoneyBuyButtonClicked(this);
    }
    #endregion
}
