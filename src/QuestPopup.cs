/*
 * A quest popup that shows gold and diamond totals over a list of quests. Taking a completed
 * quest's reward plays a diamond fly-and-count animation and redraws the list in place. Open
 * stores the reward and close callbacks, runs Init once to wire the list, refreshes the totals,
 * opens, and reloads the list scrolled to the top.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using JS;
using System;

public class QuestPopup : Popup
{
	[SerializeField] Text _title;

	[SerializeField] Text _goldText;
	[SerializeField] Text _diamondText;
	[SerializeField] Transform _diaIconCenterTr;

	[SerializeField] QuestListView _listView;

    bool firstOpen = true;

	Action m_OnTakeReward;
	Action m_OnClosed;

    #region public method

    /// <summary>
    /// Both callbacks are replaced on every Open, so only the most recent caller is notified.
    /// </summary>
    public void Open(Action onTakeReward, Action onClosed)
    {		
		m_OnTakeReward = onTakeReward;
		m_OnClosed = onClosed;

        if(firstOpen)
		{
			firstOpen = false;
			Init();
		}

		UpdateGoldText();
		UpdateDiamondText();

        Controller.Open();
		UpdateListView();
    }

    #endregion

    #region private method

    void Init()
    {
		Lang.Set(_title, "quest_popup_title");

		_listView.Init(OnQuestRewardTakeBtnClicked);
    }

	public void OnClosed()
	{
		Controller.Close();

		if(m_OnClosed != null) m_OnClosed();
	}

	/// <summary>
	/// TakeQuestReward reports success and the diamond amount, and nothing happens on failure. The
	/// count animation starts at Data.Diamond minus the reward, so the balance already includes it.
	/// For example, a reward of 50 on a balance of 1050 counts up from 1000 to 1050.
	/// </summary>
	void OnQuestRewardTakeBtnClicked(QuestItemView view)
	{
		int diamondReward;
		bool success = Data.TakeQuestReward(view.QuestId, out diamondReward);

		if(success)
		{
			Singleton<FlyEffectCreator>.Inst.ShowReward(WealthType.dia, view._rewardAniStartTr.position, _diaIconCenterTr.position, diamondReward, 0.5f, 1.5f, 0f);
			Util.ShowWealthChangeAnimation(_diamondText, Data.Diamond - diamondReward, Data.Diamond, 1f, 0.5f);
			// Redraws without scrolling so the list keeps its position after a claim.
			UpdateListView(false);

			if(m_OnTakeReward != null) m_OnTakeReward();
		}
	}

	void UpdateListView(bool scrollToTop = true)
	{
		List<QuestItemInfo> questItemInfos = Data.GetQuestItemInfos();
		_listView.UpdateTableView(questItemInfos);
		
		if(scrollToTop) _listView.ScrollToTop();
	}

    void UpdateGoldText()
    {
        _goldText.text = Util.GetWealthString(Data.Gold);
    }

    void UpdateDiamondText()
    {
        _diamondText.text = Util.GetWealthString(Data.Diamond);
    }

    #endregion
}
