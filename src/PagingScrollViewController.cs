/*
 * Turns a ScrollRect whose content has a GridLayoutGroup into a paged view. Pages are built from a
 * prefab, and after each drag the content snaps to a page. ScrollTo sets a 0.2-second curve
 * starting at Time.time, and LateUpdate moves the content along it, ending exactly on the target.
 * Page width is cell width plus spacing, and a page's content x is minus that width times its
 * index. prevPageIndex, shared by OnEndDrag and ScrollTo, holds the last page requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using JS;

[RequireComponent(typeof(ScrollRect))]
public abstract class PagingScrollViewController<PAGE, DATA> : ViewController, IBeginDragHandler, IEndDragHandler where PAGE : Page<PAGE, DATA>
{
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
	private GridLayoutGroup grid;
	public GridLayoutGroup Grid
	{
		get
		{
			if (grid == null)
			{
				// Page width below comes from this layout's cell size and spacing.
				grid = CachedScrollRect.content.GetComponent<GridLayoutGroup>();
			}
			return grid;
		}
	}

	[SerializeField] private PageControl<PAGE, DATA> pageControl;
	[SerializeField] private GameObject pagePrefab;
	[SerializeField] private Transform pageParent;

	private List<PAGE> pages = new List<PAGE>();

	public void CreatePages(List<DATA> pageInfos)
	{
		foreach (DATA pageInfo in pageInfos)
		{
			AddPage(pageInfo);
		}
	}

	/// <summary>
	/// With setParent false or no pageParent, the page stays at the scene root; parenting passes
	/// false so the page keeps its prefab's local layout. Init runs after parenting.
	/// </summary>
	public PAGE AddPage(DATA data, bool setParent = true)
	{
		GameObject pageObject = Instantiate(pagePrefab);
		PAGE page = pageObject.GetComponent<PAGE>();
		pages.Add(page);
		if (setParent && pageParent != null)
		{
            pageObject.transform.SetParent(pageParent, false);
		}
		page.Init(data);
		return page;
	}

	public void SetCurrentPage(int index)
	{
		// Jumps with no animation. Example: cell 300 and spacing 20 at index 2 give x = -640.
		CachedScrollRect.content.anchoredPosition = -Vector2.right * index * (Grid.cellSize.x + Grid.spacing.x);
	}

    bool isAnimating = false;
	public void OnBeginDrag(PointerEventData eventData)
	{
        // Starting a drag halts a running snap, so LateUpdate stops moving the content under the
        // finger.
        isAnimating = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		CachedScrollRect.StopMovement();

		float pageWidth = -(Grid.cellSize.x + Grid.spacing.x);
        // Dividing x by the negative width gives a page index. Example: x = -500 with width 320
        // rounds 1.5625 to 2.
        int currentPageIndex = Mathf.RoundToInt(CachedScrollRect.content.anchoredPosition.x / pageWidth);

        // 처음 시작한 페이지에서 다른 페이지로 넘어가지 않았고, 한번에 4픽셀 이상 드래그했다면
        if (currentPageIndex == prevPageIndex)
        {
            // If rounding lands on the starting page, a last-frame move of at least 4 pixels turns
            // one page against the drag direction. A delta of -10 goes to the next page.
            if (Mathf.Abs(eventData.delta.x) >= 4f)
            {
                CachedScrollRect.content.anchoredPosition += new Vector2(eventData.delta.x, 0f);
                currentPageIndex += (int)Mathf.Sign(-eventData.delta.x);
            }
        }

        // 범위 체크
		if (currentPageIndex < 0)
            currentPageIndex = 0;
        else if (currentPageIndex > Grid.transform.childCount - 1)
            currentPageIndex = Grid.transform.childCount - 1;
		// The index is clamped to the grid's child range first.
		ScrollTo(currentPageIndex);
	}

	public void ScrollTo(int pageIndex)
	{
        // A repeat request for the page already animating is ignored, so the curve isn't
        // restarted.
        if (isAnimating && pageIndex == prevPageIndex)
            return;
        
        CachedScrollRect.StopMovement();
        prevPageIndex = pageIndex;

		float pageWidth = -(Grid.cellSize.x + Grid.spacing.x);
		float xPosition = pageIndex * pageWidth;
		destPosition = new Vector2(xPosition, CachedScrollRect.content.anchoredPosition.y);
		initialPosition = CachedScrollRect.content.anchoredPosition;
        
        // Keys use absolute Time.time, so the curve spans now to now plus 0.2 seconds, rising from
        // 0 to 1.
        Keyframe first = new Keyframe(Time.time, 0);
        first.outTangent = 1f;
        Keyframe last = new Keyframe(Time.time + 0.2f, 1f);
        animationCurve = new AnimationCurve(first, last);

		isAnimating = true;
	}

    private Vector2 destPosition;
    private Vector2 initialPosition;
    private AnimationCurve animationCurve;
    private int prevPageIndex;
    
    private void LateUpdate()
    {
        if (isAnimating)
        {
            // At the last key's time the content is set exactly to destPosition and the animation
            // ends.
            if (Time.time >= animationCurve.keys[animationCurve.length - 1].time)
            {
                CachedScrollRect.content.anchoredPosition = destPosition;
                isAnimating = false;
                return;
            }
            // Moves from start to target by the curve's current fraction.
            Vector2 curPosition = initialPosition + (destPosition - initialPosition) * animationCurve.Evaluate(Time.time);
            CachedScrollRect.content.anchoredPosition = curPosition;
        }
    }
}
