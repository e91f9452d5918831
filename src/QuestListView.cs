/*
 * A scrolling table of quest rows that passes the take-button callback from Init to every cell it
 * creates and replaces its rows on each UpdateTableView.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class QuestListView : JS.TableViewController<QuestItemInfo>
{
	Action<QuestItemView> m_OnTakeBtnClicked;

	public void Init(Action<QuestItemView> onTakeBtnClicked)
	{
		m_OnTakeBtnClicked = onTakeBtnClicked;
	}

	void OnTakeBtnClicked(QuestItemView view)
	{
		if(m_OnTakeBtnClicked != null) m_OnTakeBtnClicked(view);
	}

	/// <summary>
	/// Swaps in the whole list as the table data and then redraws, so the caller's list becomes the
	/// table's source.
	/// </summary>
	public void UpdateTableView(List<QuestItemInfo> itemInfos)
	{
		this.tableData = itemInfos;
		UpdateContents();
	}

	/// <summary>
	/// Each new cell receives the stored callback at creation, so Init has to run before the first
	/// cells are created or they get a null callback.
	/// </summary>
	protected override void OnCellCreated(JS.TableViewCell<QuestItemInfo> cell)
	{
		QuestItemView view = (QuestItemView)cell;
		view.Init(m_OnTakeBtnClicked);
	}
}
