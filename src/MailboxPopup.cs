/*
 * Shows the mailbox popup: it fills the gold and diamond counters, opens through the base popup's
 * Controller and draws NetworkMng.MailboxItemList in the list view. Taking an item sends a request
 * through NetworkMng.CallTakeItemApi. On success it removes the entry from the shared list,
 * credits diamonds through Data, plays a fly effect and a counter animation, and redraws the list
 * half a second later. Server login and pending in-app purchase events also redraw the list while
 * the popup is enabled. Each call to Open replaces the on-take and on-close callbacks from the
 * previous call.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MailboxPopup : JS.Popup
{
	#region Variables

	[SerializeField] private Text _title;
	[SerializeField] private Text _goldText;
	[SerializeField] private Text _diamondText;

	[SerializeField] private Transform _diaIconCenterTr;
	[SerializeField] private MailboxListView _listView;

	private Action m_OnTakeItem;
	private Action m_OnClosed;

	/// <summary>
	/// Makes sure the title text and the list view's take-button callback are set up only once, on
	/// the first Open.
	/// </summary>
	private bool firstOpen = true;

	#endregion

	#region Runtime Methods

	public void Open(Action onTakeItem, Action onClosed)
	{
		m_OnTakeItem = onTakeItem;
		m_OnClosed = onClosed;

		if (firstOpen)
		{
			firstOpen = false;
			Init();
		}

		UpdateGoldText();
		UpdateDiamondText();
		// The list is redrawn after Controller.Open and, by default, scrolled back to the top.
		Controller.Open();

		UpdateListView();
	}

	#endregion

	#region Other Methods

	private void Init()
	{
		Lang.Set(_title, "mailbox_popup_title");

		_listView.Init(OnItemTakeBtnClicked);
	}

	public void OnClosed()
	{
		Controller.Close();

		if (m_OnClosed != null)
			m_OnClosed();
	}

	/// <summary>
	/// The subscriptions follow the enabled state, so network events redraw the list only while
	/// this object is active; OnDisable removes the same two handlers.
	/// </summary>
	private void OnEnable()
	{
		NetworkMng.OnServerLoggedIn += OnServerLoggedIn;
		NetworkMng.OnPendingInAppItemPurchased += OnPendingInAppItemPurchased;
	}

	private void OnDisable()
	{
		NetworkMng.OnServerLoggedIn -= OnServerLoggedIn;
		NetworkMng.OnPendingInAppItemPurchased -= OnPendingInAppItemPurchased;
	}

	private void OnServerLoggedIn()
	{
		UpdateListView();
	}

	private void OnPendingInAppItemPurchased()
	{
		UpdateListView();
	}

	private void OnItemTakeBtnClicked(MailboxItemView view)
	{
		int itemIdx = view.itemIdx;
		// The request is sent only if the item is still in the shared list, so a click on an entry
		// that is already gone does nothing.
		int index = NetworkMng.MailboxItemList.FindIndex(x => x.itemIdx.Equals(itemIdx));
		if (index >= 0)
		{
			NetworkMng.CallTakeItemApi(view.itemIdx, diaCount =>
			{
				// Removes every entry with this item index. The position found before the request
				// is not reused inside the callback.
				NetworkMng.MailboxItemList.RemoveAll(x => x.itemIdx.Equals(itemIdx));

				// When this returns true, the counter animates from Data.Diamond minus diaCount up
				// to Data.Diamond, so 120 now with 20 taken counts from 100 to 120, and the list
				// redraw waits 0.5 seconds without scrolling. When it returns false, the failure
				// message is shown instead and no effect plays.
				bool dirty = Data.TakeMailboxItem(diaCount);
				if (dirty)
				{
					// Reward effect.
					JS.Singleton<FlyEffectCreator>.Inst.ShowReward(WealthType.dia,
						view._rewardAniStartTr.position, _diaIconCenterTr.position, diaCount, 0.5f, 1.5f);

					// Diamond text.
					Util.ShowWealthChangeAnimation(_diamondText, (int)Data.Diamond - diaCount, (int)Data.Diamond, 1.0f, 0.5f, false, nextWhat: null);

					// Update list view.
					StartCoroutine(CoUpdateListViewAfterSeconds(0.5f));

					if (m_OnTakeItem != null)
						m_OnTakeItem();
				}
				else
				{
					OpenResultPopup(Lang.Get("mailbox_get_fail_msg"));
				}
			},
			errorType =>
			{
				// Only NetworkError shows the network message; any other error type shows the
				// generic take-failure message.
				if (errorType.Equals(NetworkMng.ErrorType.NetworkError))
					OpenResultPopup(Lang.Get("network_error_msg"));
				else
					OpenResultPopup(Lang.Get("mailbox_get_fail_msg"));
			});
		}
	}

	/// <summary>
	/// Waits through the cached yield instruction, then redraws with scrollToTop false so the list
	/// keeps its scroll position after a take.
	/// </summary>
	private IEnumerator CoUpdateListViewAfterSeconds(float delay)
	{
		yield return JS.YieldInstructionCache.WaitForSeconds(delay);

		UpdateListView(false);
	}

	private void UpdateListView(bool scrollToTop = true)
	{
		_listView.UpdateTableView(NetworkMng.MailboxItemList);

		// Scroll to top
		if (scrollToTop)
			_listView.ScrollToTop();
	}

	private void UpdateGoldText()
	{
		_goldText.text = Util.GetWealthString((int)Data.Gold);
	}

	private void UpdateDiamondText()
	{
		_diamondText.text = Util.GetWealthString((int)Data.Diamond);
	}

	/// <summary>
	/// A null or empty label falls back to the localized OK text, and a missing callback becomes an
	/// empty action, so CommonPopup always receives a non-null action.
	/// </summary>
	private void OpenResultPopup(string msg, string btnLabel = null, Action onOkBtnClicked = null)
	{
		if (string.IsNullOrEmpty(btnLabel))
			btnLabel = Lang.Get("common_ok");

		var onBtnOkClicked = onOkBtnClicked ?? (() => { });
		CommonPopup.Open(false, msg, btnLabel, onBtnOkClicked);
	}

	#endregion
}
