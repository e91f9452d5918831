/*
 * Runs an in-app purchase from store to server. BuyProduct requires a server login, keeps both
 * callbacks in static fields and asks the store to buy by product name. The store reports the item
 * id and receipt, which are sent to the server purchase API. On success, a result popup opens and
 * onSuccess runs; onSuccessPopupClosed runs when that popup's OK is pressed. On failure, a support
 * message with the receipt's order id is shown. The callbacks live in static fields, so a second
 * purchase started before the first finishes replaces them. The skin helpers convert between skin
 * ids and product values with an offset of 100.
 */
using System;
using Newtonsoft.Json.Linq;

public static class IAPUtil
{
	private static Action s_OnSuccess;

	private static Action s_OnSuccessPopupClosed;

	public static void BuyProduct(IAPMng.BerserkProduct product, Action onSuccess, Action onSuccessPopupClosed)
	{
		if (NetworkMng.LoggedIn)
		{
			s_OnSuccess = onSuccess;
			s_OnSuccessPopupClosed = onSuccessPopupClosed;
			// The enum name is used as the store product id.
			IAPMng.instance.BuyProductID(product.ToString(), CallPurchaseItemApi);
			return;
		}
		// When not logged in, the callbacks are not stored, and a notice with a do-nothing OK
		// handler is shown.
		string message = Lang.Get("iap_login_needed_in_setting_popup_msg");
		string btnLabel = Lang.Get("common_ok");
		CommonPopup.Open(true, message, btnLabel, delegate
		{
		});
	}

	private static void CallPurchaseItemApi(int itemId, string receiptStr, string receiptSignature)
	{
		NetworkMng.CallPurchaseItemApi(itemId, receiptStr, receiptSignature, true, delegate
		{
			OnPurchaseItemApiSuccess(itemId);
		}, delegate
		{
			OnPurchaseItemApiFailed(receiptStr);
		});
	}

	private static void OnPurchaseItemApiSuccess(int itemId)
	{
		// The server item id is used directly as the product enum value.
		IAPMng.BerserkProduct product = (IAPMng.BerserkProduct)itemId;
		string text = Lang.Get("iap_purchase_success_msg");
		if (IsMailboxProduct(product))
		{
			text = Lang.Get("iap_go_to_mailbox_msg");
		}
		// The popup opens first; onSuccess runs right away, while onSuccessPopupClosed waits for
		// the OK press.
		OpenResultPopup(text, null, s_OnSuccessPopupClosed);
		if (s_OnSuccess != null)
		{
			s_OnSuccess();
		}
	}

	private static void OnPurchaseItemApiFailed(string receiptStr)
	{
		// A support contact, the Google Play id and the order id fill the localized message's
		// three placeholders.
		string supportEmail = "support@studio.example";
		string googlePlayId = SocialMng.instance.GetGooglePlayId();
		string orderId = string.Empty;
		try
		{
			// Any parse error, including a receipt without "orderId", is swallowed and leaves the
			// order id empty, so the message still shows.
			orderId = JObject.Parse(receiptStr)["orderId"].Value<string>();
		}
		catch (Exception)
		{
		}
		string msg = string.Format(Lang.Get("iap_capture_screen_shot_msg"), supportEmail, googlePlayId, orderId);
		OpenResultPopup(msg);
	}

	/// <summary>
	/// A missing label falls back to the localized "OK", and a missing handler to a do-nothing
	/// delegate.
	/// </summary>
	private static void OpenResultPopup(string msg, string btnLabel = null, Action onOkBtnClicked = null)
	{
		if (string.IsNullOrEmpty(btnLabel))
		{
			btnLabel = Lang.Get("common_ok");
		}
		Action callback = ((onOkBtnClicked != null) ? onOkBtnClicked : delegate
		{
		});
		CommonPopup.Open(false, msg, btnLabel, callback);
	}

	/// <summary>
	/// The six diamond products get the go-to-mailbox message instead of the plain success message.
	/// </summary>
	private static bool IsMailboxProduct(IAPMng.BerserkProduct product)
	{
		switch (product)
		{
		case IAPMng.BerserkProduct.berserk_dia_100:
		case IAPMng.BerserkProduct.berserk_dia_525:
		case IAPMng.BerserkProduct.berserk_dia_990:
		case IAPMng.BerserkProduct.berserk_dia_2500:
		case IAPMng.BerserkProduct.berserk_dia_4300:
		case IAPMng.BerserkProduct.berserk_dia_10000:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// True for the 19 skin products from 104 through 122.
	/// </summary>
	public static bool IsSkinLicenseInfo(InAppLicenseItemInfo licenseInfo)
	{
		switch ((IAPMng.BerserkProduct)licenseInfo.id_item)
		{
		case IAPMng.BerserkProduct.berserk_skin104:
		case IAPMng.BerserkProduct.berserk_skin105:
		case IAPMng.BerserkProduct.berserk_skin106:
		case IAPMng.BerserkProduct.berserk_skin107:
		case IAPMng.BerserkProduct.berserk_skin108:
		case IAPMng.BerserkProduct.berserk_skin109:
		case IAPMng.BerserkProduct.berserk_skin110:
		case IAPMng.BerserkProduct.berserk_skin111:
		case IAPMng.BerserkProduct.berserk_skin112:
		case IAPMng.BerserkProduct.berserk_skin113:
		case IAPMng.BerserkProduct.berserk_skin114:
		case IAPMng.BerserkProduct.berserk_skin115:
		case IAPMng.BerserkProduct.berserk_skin116:
		case IAPMng.BerserkProduct.berserk_skin117:
		case IAPMng.BerserkProduct.berserk_skin118:
		case IAPMng.BerserkProduct.berserk_skin119:
		case IAPMng.BerserkProduct.berserk_skin120:
		case IAPMng.BerserkProduct.berserk_skin121:
		case IAPMng.BerserkProduct.berserk_skin122:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Product values are skin ids plus 100, so skin 7 gives enum value 107. The method below
	/// undoes this by subtracting 100.
	/// </summary>
	public static IAPMng.BerserkProduct SkinId2BerserkProduct(int skinId)
	{
		return (IAPMng.BerserkProduct)(skinId + 100);
	}

	public static int InAppLicenseItemInfo2SkinId(InAppLicenseItemInfo licenseInfo)
	{
		return licenseInfo.id_item - 100;
	}
}
