/*
 * Shows the confirmation step before opening a box: the box title, the item-type icon, a list of
 * possible grades and the diamond cost. Open stores the box type, item type and callback, fills
 * the labels and opens the popup. For wood boxes it also shows an ad button whose state a
 * coroutine refreshes every second while a cooldown runs. Whichever way the player confirms, the
 * popup closes and the callback receives the diamonds to spend: the box cost for diamonds, or 0
 * for an ad.
 */
using System;
using JS;
using UnityEngine;
using UnityEngine.UI;

public class BoxOpenConfirmPopup : Popup
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private Image _itemIcon;

	[SerializeField]
	private Text _message;

	[SerializeField]
	private Text _costLabel;

	[SerializeField]
	private GameObject _openByAdObj;

	[SerializeField]
	private Button _openByAdBtn;

	[SerializeField]
	private GameObject _openByAdIcon;

	[SerializeField]
	private GameObject _openByAdCooltimeObj;

	[SerializeField]
	private Text _openByAdCooltimeLabel;

	[SerializeField]
	private GameObject _openByAdDimObj;

	private Action<int> m_OnBoxOpen;

	private BoxType mBoxType;

	private ItemType mItemType;

	public void Open(BoxType boxType, ItemType itemType, Action<int> onBoxOpen)
	{
		mBoxType = boxType;
		mItemType = itemType;
		m_OnBoxOpen = onBoxOpen;
		string boxStringId = Util.GetBoxStringId(boxType);
		Lang.Set(_title, boxStringId);
		string sprite_name = $"tabicon_{itemType}_off";
		_itemIcon.sprite = Rsc.GetSprite(sprite_name);
		Lang.SetString(_message, GetMessage(boxType, itemType));
		_costLabel.text = Const.GetBoxCost(boxType, itemType).ToString();
		base.Controller.Open();
		// Only wood boxes offer the ad option. The once-a-second refresh starts only if a cooldown
		// is running when the popup opens.
		if (boxType.Equals(BoxType.wood))
		{
			_openByAdObj.SetActive(true);
			UpdateAdButton(out var cooltimeRemained);
			if (cooltimeRemained)
			{
				StartCoroutine(CoUpdateAdButton());
			}
		}
		else
		{
			_openByAdObj.SetActive(false);
		}
	}

	/// <summary>
	/// Every element is reset first, then exactly one of three states is shown. If the ad is ready
	/// and there is no cooldown, the button is clickable with its icon. If a cooldown remains, a
	/// dimmed mm:ss countdown is shown. Otherwise the ad is not ready, and a dimmed icon is shown
	/// on a disabled button. For example, 125 seconds left gives 125/60 = 2 and 125%60 = 5, shown
	/// as "02:05".
	/// </summary>
	private void UpdateAdButton(out bool cooltimeRemained)
	{
		_openByAdBtn.interactable = false;
		_openByAdIcon.SetActive(false);
		_openByAdCooltimeObj.SetActive(false);
		_openByAdDimObj.SetActive(false);
		// When the ad-skip flag is set, the ad counts as ready even if the ad service has none
		// loaded.
		bool flag = Data.AdSkip || UnityAdsMgr.IsReady("woodBox");
		long remainCooltime = Util.GetRemainCooltime(Data.LastWoodBoxAdWatchTime, Const.Ads.cooltime_woodBox);
		cooltimeRemained = remainCooltime > 0;
		if (flag && remainCooltime <= 0)
		{
			_openByAdBtn.interactable = true;
			_openByAdIcon.SetActive(true);
		}
		else if (remainCooltime > 0)
		{
			long min = remainCooltime / 60;
			long sec = remainCooltime % 60;
			_openByAdCooltimeLabel.text = $"{min:D2}:{sec:D2}";
			_openByAdCooltimeObj.SetActive(true);
			_openByAdDimObj.SetActive(true);
		}
		else
		{
			_openByAdIcon.SetActive(true);
			_openByAdDimObj.SetActive(true);
		}
	}

	/// <summary>
	/// Waits before the first refresh because Open has already drawn the current state. The loop
	/// stops on the first refresh that finds no cooldown left, and the button keeps that last
	/// state.
	/// </summary>
	private System.Collections.IEnumerator CoUpdateAdButton()
	{
		bool cooltimeRemained;
		do
		{
			yield return YieldInstructionCache.WaitForSeconds(1f);
			UpdateAdButton(out cooltimeRemained);
		}
		while (cooltimeRemained);
	}

	/// <summary>
	/// Lists every grade from the first entry's grade to the last entry's grade, joined with ", ",
	/// then the item name on a new line. An empty grade list would throw at the index.
	/// </summary>
	private string GetMessage(BoxType boxType, ItemType itemType)
	{
		System.Collections.Generic.List<BoxGradeInfo> boxGradeInfos = Const.GetBoxGradeInfos(boxType);
		GradeType lowestGrade = boxGradeInfos[0].gradeType;
		GradeType highestGrade = boxGradeInfos[boxGradeInfos.Count - 1].gradeType;
		string text = string.Empty;
		// Steps through the enum values in order, so any grade lying between the two ends is
		// listed even if the box has no entry for it.
		for (GradeType grade = lowestGrade; grade <= highestGrade; grade++)
		{
			if (!grade.Equals(lowestGrade))
			{
				text += ", ";
			}
			text += Lang.Get(Util.GetGradeStringId(grade));
		}
		string itemStringId = Util.GetItemStringId(itemType);
		return text + string.Format("\n{0}", Lang.Get(itemStringId));
	}

	/// <summary>
	/// Only the balance is checked here; the cost goes to the callback, which does the spending. If
	/// diamonds are short, a notice floats up and the popup stays open.
	/// </summary>
	public void OnOpenByDiaClicked()
	{
		int boxCost = Const.GetBoxCost(mBoxType, mItemType);
		if (Data.Diamond >= boxCost)
		{
			base.Controller.Close();
			if (m_OnBoxOpen != null)
			{
				m_OnBoxOpen(boxCost);
			}
		}
		else
		{
			FloatingText.ShowNoti(Lang.Get("common_floating_lack_of_diamond"));
		}
	}

	/// <summary>
	/// With ad skip, the reward is granted at once and no analytics event is sent. The event is
	/// sent only after a real ad.
	/// </summary>
	public void OnOpenByAdClicked()
	{
		if (Data.AdSkip)
		{
			OnAdFinished();
			return;
		}
		UnityAdsMgr.ShowAd("woodBox", delegate
		{
			AnalyticsMgr.OnAdFinished("woodBox", mItemType);
			OnAdFinished();
		});
	}

	/// <summary>
	/// Passes a cost of 0 because an ad opening spends no diamonds.
	/// </summary>
	private void OnAdFinished()
	{
		base.Controller.Close();
		if (m_OnBoxOpen != null)
		{
			m_OnBoxOpen(0);
		}
	}
}
