/*
 * Lists the skins in a table view from the JS library. When the base creates each cell, it gives
 * the cell the three button callbacks set by Init. UpdateTableView replaces the data and redraws.
 * ScrollTo centres a given row in the viewport.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class SkinListView : JS.TableViewController<SkinInfo>
{
    [SerializeField] private RectTransform _viewportRectTr;
    [SerializeField] private RectTransform _contentRectTr;

    private Action<SkinItemView> m_OnUseButtonClicked;
    private Action<SkinItemView> m_OnWealthBuyButtonClicked;
    private Action<SkinItemView> m_OnMoneyBuyButtonClicked;


    /// <summary>
    /// Call this before the first UpdateTableView, because cells created earlier would get null
    /// callbacks.
    /// </summary>
    public void Init(Action<SkinItemView> onUseButtonClicked, Action<SkinItemView> onWealthBuyButtonClicked, Action<SkinItemView> onMoneyBuyButtonClicked)
    {
        m_OnUseButtonClicked = onUseButtonClicked;
        m_OnWealthBuyButtonClicked = onWealthBuyButtonClicked;
        m_OnMoneyBuyButtonClicked = onMoneyBuyButtonClicked;
    }

    public void UpdateTableView(List<SkinInfo> itemInfos)
    {
        this.tableData = itemInfos;
        UpdateContents();
    }

    protected override void OnCellCreated(JS.TableViewCell<SkinInfo> cell)
    {
        SkinItemView view = (SkinItemView)cell;
        view.Init(m_OnUseButtonClicked, m_OnWealthBuyButtonClicked, m_OnMoneyBuyButtonClicked);
    }

    public void ScrollTo(int idx)
    {
        // Row 0's height is used for every row, so the result is only right when all rows are the
        // same height.
        float cellHeight = CellHeightAtIndex(0);
        float contentHeight = _contentRectTr.sizeDelta.y;
        float viewPortHeight = _viewportRectTr.rect.height;

        // This centres row idx. With a cell height of 100, spacing of 10, a viewport of 500 and
        // idx 5, it gives 550 - 200 = 350.
        float targetY = (idx * (cellHeight + spacingHeight)) - ((viewPortHeight - cellHeight) * 0.5f);
        // An idx of -1 gives a negative target, which clamps to 0, the top.
        float finalY = Mathf.Clamp(targetY, 0, contentHeight - viewPortHeight);

        CachedScrollRect.content.anchoredPosition = new Vector2(
            CachedScrollRect.content.anchoredPosition.x, finalY);

        // The content is moved directly. The base's scroll handler is then called by hand, first
        // with (0,1) and then with (0,0).
        OnScrollPosChanged(Vector2.up);
        OnScrollPosChanged(Vector2.zero);
    }
}
