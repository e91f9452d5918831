using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class TowerListView : JS.TableViewController<TowerFloorInfo>
{
	Action<TowerFloorView> m_OnRewardBtnClicked;

	public void Init(Action<TowerFloorView> onRewardBtnClicked)
	{
		m_OnRewardBtnClicked = onRewardBtnClicked;
	}

	// A null list keeps the floors already shown and only refreshes their states.
	public void UpdateTableView(List<TowerFloorInfo> infos)
	{
		if(infos != null) this.tableData = infos;
		UpdateContents();
	}

	// Scrolls so that the floor's cell sits in the middle of the view (as far as the content allows).
	public void ScrollToFloor(int floor)
	{
		int index = tableData.FindIndex(x => x.floor == floor);
		if(index < 0) return;

		float cellTop = 0f;
		for(int i = 0; i < index; i++)
		{
			cellTop += CellHeightAtIndex(i) + spacingHeight;
		}

		RectTransform content = CachedScrollRect.content;
		float viewHeight = CachedRectTransform.rect.height;
		float targetY = cellTop - (viewHeight - CellHeightAtIndex(index)) * 0.5f;
		float finalY = Mathf.Clamp(targetY, 0f, content.sizeDelta.y - viewHeight);

		content.anchoredPosition = new Vector2(content.anchoredPosition.x, finalY);
	}

	protected override void OnCellCreated(JS.TableViewCell<TowerFloorInfo> cell)
	{
		TowerFloorView view = (TowerFloorView)cell;
		view.Init(m_OnRewardBtnClicked);
	}
}
