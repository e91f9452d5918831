/*
 * QuestItemInfo is a read-only record of one quest's id, type, criteria, diamond reward and state.
 * QuestItemView is the table cell that draws it: a localized condition, the reward amount, and
 * either a state label or a take button. Clicking the button passes the cell itself to the
 * callback given in Init, and the listener reads QuestId and the reward start transform from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class QuestItemInfo
{
	public QuestItemInfo(int id, QuestType questType, int criteria, int rewardDia, QuestState questState)
	{
		this.id = id;
		this.questType = questType;
		this.criteria = criteria;
		this.rewardDia = rewardDia;
		this.questState = questState;
	}

	public int id { get; private set; }
	public QuestType questType { get; private set; }
	public int criteria { get; private set; }
	public int rewardDia { get; private set; }
	public QuestState questState { get; private set; }
}

public class QuestItemView : JS.TableViewCell<QuestItemInfo>
{
	[SerializeField] Text _conditionText;
	[SerializeField] Text _rewardText;
	[SerializeField] Button _takeBtn;
	[SerializeField] Text _takeBtnLabel;
	[SerializeField] Text _stateText;

	/// <summary>
	/// Public so the listener can read its world position as the starting point of the reward fly
	/// effect.
	/// </summary>
	[SerializeField] public Transform _rewardAniStartTr;

	/// <summary>
	/// Copied from the row's info in UpdateContent, so the click handler knows which quest the
	/// recycled cell currently shows.
	/// </summary>
	public int QuestId { get; private set; }

	Action<QuestItemView> m_OnTakeBtnClicked;

	public void Init(Action<QuestItemView> onTakeBtnClicked)
	{
		m_OnTakeBtnClicked = onTakeBtnClicked;
	}

	public override void UpdateContent(QuestItemInfo info)
	{
		this.QuestId = info.id;

		Lang.SetString(_conditionText, GetConditionText(info.questType, info.criteria));
		this._rewardText.text = Util.GetWealthString(info.rewardDia);
		UpdateStateUI(info.questState);
	}

	public void OnTakeButtonClicked()
	{
		if(m_OnTakeBtnClicked != null) m_OnTakeBtnClicked(this);
	}

	/// <summary>
	/// Both controls are hidden first, then at most one is shown for the state. A state not handled
	/// here leaves the row with neither label nor button.
	/// </summary>
	void UpdateStateUI(QuestState questState)
	{
		_takeBtn.gameObject.SetActive(false);
		_stateText.gameObject.SetActive(false);

		if(questState.Equals(QuestState.InProgress))
		{
			_stateText.gameObject.SetActive(true);
			Lang.Set(_stateText, "quest_state_inprogress");
			_stateText.color = Const.CustomColor.questInProgress;
		}
		else if(questState.Equals(QuestState.Complete))
		{
			// Only a completed, unclaimed quest shows the take button. The other states show
			// coloured text instead.
			_takeBtn.gameObject.SetActive(true);
			Lang.Set(_takeBtnLabel, "quest_state_complete");
		}
		else if(questState.Equals(QuestState.ReceivedReward))
		{
			_stateText.gameObject.SetActive(true);
			Lang.Set(_stateText, "quest_state_received_reward");
			_stateText.color = Const.CustomColor.questReceivedReward;
		}
	}

	/// <summary>
	/// For a stage-clear quest the criteria number is formatted straight into the condition text.
	/// For a dungeon-clear quest the criteria is used as the dungeon lookup key, and the boss name
	/// from that record is formatted in instead. Any other type, or a dungeon with no record, gives
	/// an empty string.
	/// </summary>
	public static string GetConditionText(QuestType questType, int criteria)
	{
		if(questType.Equals(QuestType.stageClear))
		{
			return string.Format(Lang.Get("quest_condition_stage_clear"), criteria);
		}
		else if(questType.Equals(QuestType.dungeonClear))
		{
			DungeonRecord dungeonRecord = Data.GetDungeonRecord(criteria, true);

			if(dungeonRecord != null)
			{
				string bossStringId = Data.GetBoss(dungeonRecord.bossId).stringId;
				string bossNameStr = Lang.Get(bossStringId);
				return string.Format(Lang.Get("quest_condition_dungeon_clear"), bossNameStr);
			}
		}

		return string.Empty;
	}
}
