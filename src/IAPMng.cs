/*
 * The game's handle on in-app purchases. The first IAPMng to wake survives scene loads; later
 * copies destroy their GameObject. BerserkProduct names are the store's product ids and their
 * values are the item ids the server knows: diamond packs 1..6 (ShopItemType dia01..dia06), the
 * infinite speed-up package 7 and the ad-skip package 8 (the licence ids Data.LoadLicenses reads),
 * money skins 104..122 (skin id + 100). BuyProductID calls back only for a paid purchase, with the
 * item id, the store's receipt and its signature; a failed purchase is only logged.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPMng : MonoBehaviour
{
    public enum BerserkProduct
    {
        berserk_dia_100 = 1,
        berserk_dia_525 = 2,
        berserk_dia_990 = 3,
        berserk_dia_2500 = 4,
        berserk_dia_4300 = 5,
        berserk_dia_10000 = 6,
        berserk_speedup = 7,
        berserk_adskip = 8,
        berserk_skin104 = 104,
        berserk_skin105 = 105,
        berserk_skin106 = 106,
        berserk_skin107 = 107,
        berserk_skin108 = 108,
        berserk_skin109 = 109,
        berserk_skin110 = 110,
        berserk_skin111 = 111,
        berserk_skin112 = 112,
        berserk_skin113 = 113,
        berserk_skin114 = 114,
        berserk_skin115 = 115,
        berserk_skin116 = 116,
        berserk_skin117 = 117,
        berserk_skin118 = 118,
        berserk_skin119 = 119,
        berserk_skin120 = 120,
        berserk_skin121 = 121,
        berserk_skin122 = 122,
    }

    public static IAPMng instance { get; private set; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void BuyProductID(string productId, Action<int, string, string> onPurchased)
    {
        BerserkProduct product = (BerserkProduct)Enum.Parse(typeof(BerserkProduct), productId);
        Store.Purchase(productId, (string receipt, string signature) =>
        {
            onPurchased((int)product, receipt, signature);
        }, () =>
        {
            debug.Log("Purchase failed: " + productId);
        });
    }
}
