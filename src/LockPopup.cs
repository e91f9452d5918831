/*
 * A popup explaining that a box or item grade is locked. Each Open overload turns its target into
 * an unlocking dungeon id and a localized target name. OpenSub then loads the dungeon list on
 * first use, shows that dungeon's boss overlay and formats the unlock message. OnClosed clears the
 * overlays before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JS;

public class LockPopup : Popup
{
	[SerializeField] private Text _title    = null;
	[SerializeField] private Text _msg      = null;
	[SerializeField] private Text _okBtnLabel = null;

	private List<DungeonInfo> mDungeonInfos;

	private bool firstOpened = true;
	
	public void Open(BoxType boxType)
	{
		string openTargetKey = Util.GetBoxStringId(boxType);
		string openTarget    = Lang.Get(openTargetKey);

		int dungeonId = Const.GetBoxUnlockDungeonId(boxType);
		OpenSub(dungeonId, openTarget);
	}

	public void Open(GradeType itemGrade)
	{
		int dungeonId = Const.GetItemGradeUnlockDungeonId(itemGrade);
		string openTarget = Lang.Get ( Util.GetGradeStringId (itemGrade) ) + " " + Lang.Get ("hero_popup_tab_equipment");
		OpenSub(dungeonId, openTarget);
	}

	private void OpenSub(int dungeonId, string openTarget)
	{
		if (firstOpened) {
			firstOpened = false;
			Init();
		}
		
		Lang.Set(this._title, "box_lock_popup_title");
		
		// The dungeon id must be in the list. The list index also selects which boss overlay
		// appears, and the second argument is true when that dungeon is still locked.
		int listIndex = mDungeonInfos.FindIndex(x => x.dungeonId.Equals(dungeonId));
		DungeonInfo dungeon = mDungeonInfos[listIndex];
		OverlayParticles.ShowDungeonBoss(listIndex, !dungeon.unlocked);
		Lang.SetString(this._msg,
		               string.Format(Lang.Get("box_lock_popup_unlock_condition"), dungeon.bossName, openTarget));
		
		Controller.Open();
	}
	
	private void Init()
	{
		mDungeonInfos = Util.GetDungeonInfos();
		Lang.Set(this._okBtnLabel, "common_ok");
 	}

	/// <summary>
	/// Overlays are hidden and their flash color reset before the popup closes, so no boss stays on
	/// screen.
	/// </summary>
	public void OnClosed(){
		OverlayParticles.HideAllDungeonBoss();
		OverlayParticles.InitDisplayerFlashColor();
		Controller.Close();
	}
}
