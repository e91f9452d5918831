/*
 * Describes one shop entry. The constructor derives the icon and both font colours from the item
 * type and keeps count and price as ObscuredInt. Diamond packs are priced in money and gold packs
 * are priced in diamonds. PurchasedByDia, PriceString and the colour choices all follow that
 * split, and types outside both groups get white colours, a null icon and an empty price string.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopItemInfo
{
    public ShopItemInfo(ShopItemType itemType, int price, int count)
    {
        this.itemType = itemType;
        // The sprite is loaded by a name chosen from the item type, and an unmapped type gives a
        // null icon.
        icon = GetItemIconSprite(itemType);
        this.count = count;
        itemFontColor = GetItemFontColor(itemType);
        priceFontColor = GetPriceFontColor(itemType);
        this.price = price;

        RandomizeObscuredVars();
    }

    public ShopItemType itemType { get; private set; }
    public Sprite icon { get; private set; }
    public ObscuredInt count { get; private set; }
    public Color itemFontColor { get; private set; }
    public Color priceFontColor { get; private set; }
    public ObscuredInt price { get; private set; }

    void RandomizeObscuredVars()
    {
        count.RandomizeCryptoKey();
        price.RandomizeCryptoKey();
    }

    /// <summary>
    /// Maps each known type to its sprite name. A type without a case leaves the name empty, and
    /// then null is returned without calling Rsc.
    /// </summary>
    static Sprite GetItemIconSprite(ShopItemType itemType)
    {
        string spriteFileName = string.Empty;

        switch (itemType)
        {
            case ShopItemType.dia01: spriteFileName = "shop_dia01"; break;
            case ShopItemType.dia02: spriteFileName = "shop_dia02"; break;
            case ShopItemType.dia03: spriteFileName = "shop_dia03"; break;
            case ShopItemType.dia04: spriteFileName = "shop_dia04"; break;
            case ShopItemType.dia05: spriteFileName = "shop_dia05"; break;
            case ShopItemType.dia06: spriteFileName = "shop_dia06"; break;
            case ShopItemType.gold01: spriteFileName = "shop_gold01"; break;
            case ShopItemType.gold02: spriteFileName = "shop_gold02"; break;
            case ShopItemType.gold03: spriteFileName = "shop_gold03"; break;
            default: break;
        }

        if (!string.IsNullOrEmpty(spriteFileName)) return Rsc.GetSprite(spriteFileName);

        return null;
    }

    /// <summary>
    /// The item-name colour follows the currency the item grants: diamond colour for dia01–dia06,
    /// gold colour for gold01–gold03, and white otherwise.
    /// </summary>
    static Color GetItemFontColor(ShopItemType itemType)
    {
        switch (itemType)
        {
            case ShopItemType.dia01:
            case ShopItemType.dia02:
            case ShopItemType.dia03:
            case ShopItemType.dia04:
            case ShopItemType.dia05:
            case ShopItemType.dia06:
                return Const.CustomColor.diaFontColor;

            case ShopItemType.gold01:
            case ShopItemType.gold02:
            case ShopItemType.gold03:
                return Const.CustomColor.goldFontColor;

            default:
                return Color.white;
        }
    }

    /// <summary>
    /// The price colour follows the currency paid: the money colour for diamond packs and the
    /// diamond colour for gold packs, which are bought with diamonds.
    /// </summary>
    static Color GetPriceFontColor(ShopItemType itemType)
    {
        switch (itemType)
        {
            case ShopItemType.dia01:
            case ShopItemType.dia02:
            case ShopItemType.dia03:
            case ShopItemType.dia04:
            case ShopItemType.dia05:
            case ShopItemType.dia06:
				return Const.CustomColor.moneyFontColor;

            case ShopItemType.gold01:
            case ShopItemType.gold02:
            case ShopItemType.gold03:
                return Const.CustomColor.diaFontColor;

            default:
                return Color.white;
        }
    }

    /// <summary>
    /// True only for the three gold packs. Diamond packs and unmapped types return false.
    /// </summary>
    public bool PurchasedByDia
    {
        get
        {
            switch (itemType)
            {
                case ShopItemType.gold01:
                case ShopItemType.gold02:
                case ShopItemType.gold03:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Diamond packs format the price with Util.GetMoneyString and gold packs with
    /// Util.GetWealthString. Unmapped types return an empty string.
    /// </summary>
    public string PriceString
    {
        get
        {
            switch (itemType)
            {
                case ShopItemType.dia01:
                case ShopItemType.dia02:
                case ShopItemType.dia03:
                case ShopItemType.dia04:
                case ShopItemType.dia05:
                case ShopItemType.dia06:
                    return Util.GetMoneyString(price);

                case ShopItemType.gold01:
                case ShopItemType.gold02:
                case ShopItemType.gold03:
                    return Util.GetWealthString(price);

                default:
                    return string.Empty;
            }
        }
    }

    public string CountString
    {
        get
        {
            // The explicit cast turns the ObscuredInt into a plain int for the shared wealth
            // formatter.
            return Util.GetWealthString((int)count);
        }
    }
}
