/*
 * The game's link to its own server: login (mailbox list and backup state), backup save and load
 * (with the in-app licence list), taking a mailbox item and the in-app purchase check.
 * Each call posts a JSON object to <server url><api> with the player's Google Play id, and the
 * server answers a JSON object (status 200) or refuses (any other status).
 * The server url is the setting GAME_SERVER_URL (default http://127.0.0.1:5080/).
 * Callbacks run from a coroutine on a runner object kept across scenes, in a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class NetworkMng
{
	public enum ErrorType
	{
		NetworkError,	// no answer: no connection or the server is down
		ServerError,	// the server answered "no"
	}

	private const string DefaultServerUrl = "http://127.0.0.1:5080/";

	public static bool LoggedIn { get; private set; }

	public static bool waitingLoginResponse { get; private set; }

	public static bool ExistsBackupData { get; private set; }

	// UTC.
	public static DateTime BackupTime { get; private set; }

	public static List<MailboxItemInfo> MailboxItemList { get; private set; } = new List<MailboxItemInfo>();

	public static event Action OnServerLoggedIn;

	public static event Action OnPendingInAppItemPurchased;

	private static Runner s_Runner;

	public static void CallLoginApi(bool showLoading, Action onSuccess, Action<ErrorType> onFail)
	{
		waitingLoginResponse = true;
		Call("login", new JObject(), showLoading, answer =>
		{
			waitingLoginResponse = false;
			MailboxItemList = answer["mailbox"].ToObject<List<MailboxItemInfo>>();
			ExistsBackupData = answer["backup_exists"].Value<bool>();
			BackupTime = FromUnixSeconds(answer["backup_time"]);
			LoggedIn = true;

			if (OnServerLoggedIn != null)
				OnServerLoggedIn();

			if (onSuccess != null)
				onSuccess();
		}, errorType =>
		{
			waitingLoginResponse = false;
			onFail(errorType);
		});
	}

	public static void CallSaveApi(string userDataJson, Action onSuccess, Action<ErrorType> onFail)
	{
		JObject body = new JObject();
		body["data"] = userDataJson;
		Call("save", body, false, answer =>
		{
			ExistsBackupData = true;
			BackupTime = FromUnixSeconds(answer["backup_time"]);
			onSuccess();
		}, onFail);
	}

	public static void CallLoadApi(Action<JObject, List<InAppLicenseItemInfo>> onSuccess, Action<ErrorType> onFail)
	{
		Call("load", new JObject(), false, answer =>
		{
			JObject saveData = JObject.Parse(answer["data"].Value<string>());
			List<InAppLicenseItemInfo> licenses = answer["licenses"].ToObject<List<InAppLicenseItemInfo>>();
			onSuccess(saveData, licenses);
		}, onFail);
	}

	// The item leaves the server's mailbox; the caller removes it from MailboxItemList.
	public static void CallTakeItemApi(int itemIdx, Action<int> onSuccess, Action<ErrorType> onFail)
	{
		JObject body = new JObject();
		body["p_idx"] = itemIdx;
		Call("take_item", body, false, answer =>
		{
			onSuccess(answer["dia"].Value<int>());
		}, onFail);
	}

	// On success the server has put the purchased item into the mailbox, whose new list it returns.
	public static void CallPurchaseItemApi(int itemId, string receipt, string receiptSignature, bool showLoading, Action onSuccess, Action onFail)
	{
		JObject body = new JObject();
		body["item_id"] = itemId;
		body["receipt"] = receipt;
		body["signature"] = receiptSignature;
		Call("purchase", body, showLoading, answer =>
		{
			MailboxItemList = answer["mailbox"].ToObject<List<MailboxItemInfo>>();

			if (OnPendingInAppItemPurchased != null)
				OnPendingInAppItemPurchased();

			onSuccess();
		}, errorType =>
		{
			onFail();
		});
	}

	private static void Call(string api, JObject body, bool showLoading, Action<JObject> onAnswer, Action<ErrorType> onFail)
	{
		if (s_Runner == null)
		{
			GameObject go = new GameObject("NetworkMng");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<Runner>();
		}

		body["player_id"] = SocialMng.instance.GetGooglePlayId();
		s_Runner.StartCoroutine(CoCall(api, body, showLoading, onAnswer, onFail));
	}

	private static IEnumerator CoCall(string api, JObject body, bool showLoading, Action<JObject> onAnswer, Action<ErrorType> onFail)
	{
		LoadingPopup loadingPopup = showLoading ? LoadingPopup.Open() : null;

		using (UnityWebRequest request = UnityWebRequest.Post(GetServerUrl() + api, body.ToString(Formatting.None), "application/json"))
		{
			yield return request.SendWebRequest();

			if (loadingPopup != null)
				loadingPopup.Close();

			if (request.result == UnityWebRequest.Result.Success)
			{
				onAnswer(JObject.Parse(request.downloadHandler.text));
			}
			else
			{
				debug.Log(string.Format("NetworkMng {0} failed : {1} {2}", api, request.error, request.downloadHandler.text));

				if (request.result == UnityWebRequest.Result.ConnectionError)
					onFail(ErrorType.NetworkError);
				else
					onFail(ErrorType.ServerError);
			}
		}
	}

	private static string GetServerUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
			url = DefaultServerUrl;

		return url.EndsWith("/") ? url : url + "/";
	}

	private static DateTime FromUnixSeconds(JToken token)
	{
		return DateTimeOffset.FromUnixTimeSeconds(token.Value<long>()).UtcDateTime;
	}

	// Runs the calls' coroutines.
	private class Runner : MonoBehaviour
	{
	}
}
