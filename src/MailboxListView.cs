/*
 * A scrolling table of mailbox entries. UpdateTableView replaces the data and redraws the table.
 * Each new cell gets the take callback when it is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using JS;
using UnityEngine;

[RequireComponent(typeof(ScrollRect))]
public class MailboxListView : TableViewController<MailboxItemInfo>
{
	private Action<MailboxItemView> m_OnTakeBtnClicked;

	/// <summary>
	/// Must run before any cells are created, because each cell stores the delegate held at its
	/// creation.
	/// </summary>
	public void Init(Action<MailboxItemView> onTakeBtnClicked)
	{
		this.m_OnTakeBtnClicked = onTakeBtnClicked;
	}
	
	private void OnTakeBtnClicked(MailboxItemView view)
	{
		if (m_OnTakeBtnClicked != null) {
			m_OnTakeBtnClicked(view);
		}
	}

	public void UpdateTableView(List<MailboxItemInfo> itemInfos)
	{
		tableData = itemInfos;
		UpdateContents();
	}
	
	protected override void OnCellCreated(TableViewCell<MailboxItemInfo> cell)
	{
		((MailboxItemView)cell).Init(m_OnTakeBtnClicked);
	}
}
