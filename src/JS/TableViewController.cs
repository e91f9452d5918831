using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JS
{
    // A vertical list over a ScrollRect: one cell per item of tableData, cloned from the cell
    // prefab into the ScrollRect's content and laid out from the top down.
    public abstract class TableViewController<T> : ViewController
    {
        // A GameObject carrying a TableViewCell<T> (a prefab, or a template inside the scene).
        [SerializeField] private GameObject cellBase;
        [SerializeField] protected float spacingHeight = 0f;

        protected List<T> tableData = new List<T>();

        private readonly List<TableViewCell<T>> cells = new List<TableViewCell<T>>();

        private ScrollRect cachedScrollRect;
        public ScrollRect CachedScrollRect
        {
            get
            {
                if (cachedScrollRect == null)
                {
                    cachedScrollRect = GetComponent<ScrollRect>();
                }
                return cachedScrollRect;
            }
        }

        protected virtual void Awake()
        {
            // The template itself is never shown; only its clones are.
            cellBase.SetActive(false);
        }

        protected virtual void Start()
        {
        }

        protected virtual float CellHeightAtIndex(int index)
        {
            return cellBase.GetComponent<RectTransform>().sizeDelta.y;
        }

        protected virtual void OnCellCreated(TableViewCell<T> cell)
        {
        }

        // Makes the missing cells, fills one cell per item, hides the rest and lays them out.
        public void UpdateContents()
        {
            while (cells.Count < tableData.Count)
            {
                GameObject obj = Instantiate(cellBase);
                obj.transform.SetParent(CachedScrollRect.content, false);
                obj.SetActive(true);

                TableViewCell<T> cell = obj.GetComponent<TableViewCell<T>>();
                cells.Add(cell);
                OnCellCreated(cell);
            }

            for (int i = 0; i < cells.Count; i++)
            {
                TableViewCell<T> cell = cells[i];
                if (i < tableData.Count)
                {
                    cell.gameObject.SetActive(true);
                    cell.DataIndex = i;
                    cell.UpdateContent(tableData[i]);
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }

            LayoutCells();
        }

        public void ScrollToTop()
        {
            RectTransform content = CachedScrollRect.content;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
        }

        // Every item has its own cell, so a new scroll position only needs the cells laid out again.
        public void OnScrollPosChanged(Vector2 scrollPos)
        {
            LayoutCells();
        }

        // Cell i starts below cells 0..i-1 and their spacing; the content is as tall as all of them.
        private void LayoutCells()
        {
            float y = 0f;
            int count = Mathf.Min(cells.Count, tableData.Count);
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    y += spacingHeight;
                }
                TableViewCell<T> cell = cells[i];
                cell.Height = CellHeightAtIndex(i);
                cell.Top = -y;
                y += cell.Height;
            }

            RectTransform content = CachedScrollRect.content;
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }
    }
}
