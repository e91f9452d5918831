/*
 * A table cell for one soul tower floor. UpdateContent stores the floor and draws its label,
 * reward icon and amount, then UpdateStateUI reads the floor's state from Data to choose between
 * the reward button, the received label or neither. The click handler from Init receives this
 * cell, so it can read the floor and _rewardAniStartTr.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TowerFloorView : JS.TableViewCell<TowerFloorInfo>
{
	[SerializeField] Text _floorText;
	[SerializeField] Image _rewardIcon;
	[SerializeField] Text _rewardText;
	[SerializeField] Button _rewardBtn;
	[SerializeField] Text _stateText;

	[SerializeField] public Transform _rewardAniStartTr;

	public int floor { get; private set; }

	Action<TowerFloorView> m_OnRewardBtnClicked;

	public void Init(Action<TowerFloorView> onRewardBtnClicked)
	{
		m_OnRewardBtnClicked = onRewardBtnClicked;
	}

	public override void UpdateContent(TowerFloorInfo info)
	{
		// UpdateStateUI looks up the state by this stored floor, so it must be set before that
		// call, and a reused cell then shows the new floor's state.
		this.floor = info.floor;

		Lang.Set(_floorText, "soultower_popup_n_floor", info.floor);
		_rewardIcon.sprite = Util.GetWealthIcon(info.rewardType);
		_rewardText.text = Util.GetWealthString(info.rewardCount);
		UpdateStateUI();
	}

	public void OnRewardButtonClicked()
	{
		if(m_OnRewardBtnClicked != null) m_OnRewardBtnClicked(this);
	}

	// In progress: reward shown, nothing to take. Complete: the reward button. Received: a label,
	// with the floor and its reward greyed out.
	public void UpdateStateUI()
	{
		TowerFloorState state = Data.GetFloorState(floor);
		bool received = state.Equals(TowerFloorState.ReceivedReward);

		_rewardBtn.gameObject.SetActive(state.Equals(TowerFloorState.Complete));
		_stateText.gameObject.SetActive(received);
		if(received)
		{
			Lang.Set(_stateText, "soultower_popup_received_reward");
		}

		Color fontColor = received ? Const.CustomColor.RewardReceivedTowerFloorFont : Color.white;
		_floorText.color = fontColor;
		_rewardText.color = fontColor;
		_rewardIcon.color = received ? Const.CustomColor.RewardReceivedTowerFloorIcon : Color.white;
	}
}
