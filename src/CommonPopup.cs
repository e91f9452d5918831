/*
 * Shows a pooled message popup with up to two optional buttons under the scene's popup manager.
 * The static Open methods take an instance from the pool, parent it to the manager, fill in text
 * and callbacks, and open it through its controller. Each button, Close and the back key close the
 * controller and return the object to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CommonPopup : JS.Popup {
	[SerializeField]
	private Text _messgae;
	[SerializeField]
	private Button _btn1;
	[SerializeField]
	private Button _btn2;
	[SerializeField]
	private Text _btn1Label;
	[SerializeField]
	private Text _btn2Label;
	[SerializeField]
	private Image _btn1Icon;

	private Action m_OnBtn1Clicked;
	private Action m_OnBtn2Clicked;

	private static JS.PopupManager sManager;

	/// <summary>
	/// Found once by scene search and cached in a static field for all later popups.
	/// </summary>
	static JS.PopupManager manager {
		get {
			if (sManager == null) {
				sManager = GameObject.FindObjectOfType<JS.PopupManager>();
			}
			return sManager;
		}
	}

	public static CommonPopup OpenForDiamondAdReward(string message, string btnLabel, Action onBtnClicked){
		var popup = CreatePopup ();
		// The back key is disabled so the single reward button is the only way out. That button
		// shows the diamond icon and colour, and there is no second button.
		popup.Controller.backKeyPressable = false;
		popup.Open (message, btnLabel, onBtnClicked, null, null, true);

		return popup;
	}

	public static CommonPopup Open(bool backKeyPressable, string message,
		string btn1Label = null, Action onBtn1Clicked = null,
		string btn2Label = null, Action onBtn2Clicked = null
	) {
		var popup = CreatePopup();
		popup.Controller.backKeyPressable = backKeyPressable;
		popup.Open(message, btn1Label, onBtn1Clicked, btn2Label, onBtn2Clicked);
		return popup;
	}

	private static CommonPopup CreatePopup(){
		var go = PoolMgr.Get("CommonPopup", 1);
		var popup = go.GetComponent<CommonPopup>();
		// Passing false keeps the prefab's local layout instead of its world position.
		popup.transform.SetParent(manager.transform, false);
		popup.Controller.manager = manager;
		return popup;
	}

	private void Open(string message, string btn1Label, Action onBtn1Clicked, string btn2Label, Action onBtn2Clicked, bool forDiamondAdReward = false) {
		Lang.SetString(_messgae, message);

		Lang.SetString(_btn1Label, btn1Label);
		m_OnBtn1Clicked = onBtn1Clicked;
		// A button shows only when both a label and a callback are given.
		_btn1.gameObject.SetActive(btn1Label != null && onBtn1Clicked != null);
		_btn1Label.color = forDiamondAdReward ? Const.CustomColor.diaFontColor : Const.CustomColor.commonPopupBtnFontColor;
		_btn1Icon.gameObject.SetActive (forDiamondAdReward);

		Lang.SetString(_btn2Label, btn2Label);
		m_OnBtn2Clicked = onBtn2Clicked;
		_btn2.gameObject.SetActive(btn2Label != null && onBtn2Clicked != null);

		Controller.Open();
	}

	public void Close() {
		Controller.Close();
		Dismiss();
	}


	public void OnBtn1Clicked() {
		// The controller closes before the callback runs, and the object returns to the pool after
		// it, so the callback may open another popup.
		Controller.Close();

		if (m_OnBtn1Clicked != null) {
			m_OnBtn1Clicked();
		}
		Dismiss();
	}

	public void OnBtn2Clicked() {
		Controller.Close();

		if (m_OnBtn2Clicked != null) {
			m_OnBtn2Clicked();
		}
		Dismiss();
	}

	public void OnBackKeyPressed() {
		Controller.Close();
		Dismiss();
	}

	private void Dismiss() {
		// Detached from the manager before going back to the pool.
		this.transform.SetParent(null, false);
		Util.DestroyPooledObject(gameObject);
	}
}
