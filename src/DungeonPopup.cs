/*
 * Shows a popup that pages through the dungeon list one entry at a time, with the boss name,
 * rewards and whether the dungeon can be entered. On the first Open only, Init localizes the
 * labels and loads the dungeon list. Every Open shows entry 0 and starts a coroutine that
 * refreshes the enter button once a second. UpdateUI stores mIndex before anything reads it.
 * Entering stores the chosen dungeon id in Data and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DungeonPopup : JS.Popup
{
	[SerializeField] Text _title;
	[SerializeField] Button _leftBtn;
	[SerializeField] Button _rightBtn;
	[SerializeField] Button _enterBtn;
	[SerializeField] Text _enterBtnLabel;
	[SerializeField] GameObject _enterBtnDim;
	[SerializeField] GameObject _lockIcon;
	[SerializeField] GameObject _cooltimeObject;
	[SerializeField] Text _cooltimeLabel;
	[SerializeField] Text _cancelBtnLabel;
	[SerializeField] Text _bossName;
	[SerializeField] Text _rewardLabel;
	[SerializeField] Text _rewardGold;
	[SerializeField] Text _rewardDiamond;

	int mIndex;
	List<DungeonInfo> mDungeonInfos = new List<DungeonInfo>();

	bool firstOpen = true;

    //
    //	Life Cycle
    //

    public void Open()
	{
		// The dungeon list is fetched only on the first open, and later opens reuse mDungeonInfos.
		if (firstOpen)
		{
			firstOpen = false;
			Init();
		}

		Controller.Open ();
		UpdateUI(0);
		// The coroutine's loop has no exit of its own, so the cooldown label keeps ticking for as
		// long as the coroutine runs.
		StartCoroutine(CoUpdateCooltime());
	}
		
	public void OnClosed()
	{
        OverlayParticles.HideAllDungeonBoss ();
		OverlayParticles.InitDisplayerFlashColor ();
		Controller.Close ();
	}

	void OnDisable()
	{
		// Passes true here, while the per-second refresh in UpdateEnterButton passes false.
		Data.UpdateDungeonCooltime (true);
	}

	void OnApplicationPause(bool paused)
	{
		// Refreshes the button on resume because the cooldown may have run down while the app was
		// paused.
		if (!paused)
			UpdateEnterButton ();
	}

	//
	//	Initialize
	//
	void Init()
	{
		Lang.Set(_title, "dungeon_popup_title");
		Lang.Set(_rewardLabel, "dungeon_popup_reward");
		Lang.Set(_enterBtnLabel, "dungeon_popup_enter_btn");
		Lang.Set(_cancelBtnLabel, "dungeon_popup_cancel_btn");

		mDungeonInfos = Util.GetDungeonInfos();
	}

	//
	//	View
	//

	void UpdateUI(int index)
	{
		// This must be set before UpdateEnterButton, which reads mDungeonInfos[mIndex].
		mIndex = index;
		UpdateEnterButton();

		DungeonInfo info = mDungeonInfos[index];
		Lang.SetString(_bossName, info.bossName);
		OverlayParticles.ShowDungeonBoss (index, !mDungeonInfos [index].unlocked);

		_rewardGold.text = Util.GetWealthString(info.rewardGold);
		_rewardDiamond.text = Util.GetWealthString(info.rewardDiamond);

		// Arrows hide at the ends of the list: with 3 dungeons, index 0 shows only the right arrow
		// and index 2 shows only the left.
		_leftBtn.gameObject.SetActive(index > 0);
		_rightBtn.gameObject.SetActive(index + 1 < mDungeonInfos.Count);
	}

	void UpdateEnterButton()
	{
		DungeonInfo info = mDungeonInfos[mIndex];

		// Only while a cooldown is pending does it ask Data to recompute and then copy the stored
		// record's cooltime into the cached info, so the label counts down and the button unlocks
		// at 0.
		if (info.cooltime > 0)
		{
			Data.UpdateDungeonCooltime(false);
            DungeonInfo record = Data.GetClearDungeonInfo(info.dungeonId);
			info.SetCooltime(record.cooltime);
		}
			
		bool unlocked = info.unlocked;
		int cooltime = info.cooltime;
		// A locked dungeon shows the lock icon and neither state, whatever its cooltime.
		bool enter = unlocked && cooltime <= 0;
		bool cd = unlocked && cooltime > 0;
		_enterBtn.interactable = enter;
		_enterBtnLabel.gameObject.SetActive(enter);
		_enterBtnDim.SetActive(!enter);
		_lockIcon.SetActive(!unlocked);
		_cooltimeObject.SetActive (cd);

		if (cd)
		{
			// For example, 125 seconds becomes 2 minutes and 5 seconds, shown as "02:05".
			int min = cooltime / 60;
			int sec = cooltime % 60;
			_cooltimeLabel.text = string.Format("{0:D2}:{1:D2}", min, sec);
		}
	}

	IEnumerator CoUpdateCooltime()
	{
		while (true)
		{
			yield return JS.YieldInstructionCache.WaitForSeconds(1f);

			UpdateEnterButton();
		}
	}

	//
	//	Events
	//

	public void OnLeftBtnClicked()
    {
		if (mIndex > 0)
			UpdateUI(mIndex - 1);
	}

	public void OnRightBtnClicked()
    {
		if (mIndex + 1 < mDungeonInfos.Count)
			UpdateUI(mIndex + 1);
	}

	public void OnEnterBtnClicked()
    {
		int dungeonId = mDungeonInfos[mIndex].dungeonId;
		Data.SetDungeonMode(dungeonId);
		Util.LoadScene(Util.SceneType.Game);
	}
}
