/*
 * Fills a grid of pooled item views inside a ScrollRect and can scroll it to a given item, either
 * at once or eased over time. Init must run before the other methods: it caches the cell height,
 * row spacing, viewport height and column count that the scroll math and content sizing use.
 * UpdateInventory stops any scroll motion or animation, returns the old views to the pool and
 * builds new ones, growing the content height one row at a time. Equip clicks on items that are
 * owned but not equipped go to Data.EquipItem and then refresh every view; clicks on locked items
 * open the lock popup.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UnityEngine.UI.GridLayoutGroup), typeof(RectTransform))]
public class Inventory : MonoBehaviour
{
	[SerializeField] LockPopup _lockPopup;

	List<InventoryItemView> mItems = new List<InventoryItemView>();

	System.Action m_OnInventoryChanged;

	UnityEngine.UI.ScrollRect cachedScrollRect;
	UnityEngine.UI.ScrollRect CachedScrollRect
	{
		get
		{
			if (cachedScrollRect == null)
				cachedScrollRect = transform.parent.parent.GetComponent<UnityEngine.UI.ScrollRect>();

			return cachedScrollRect;
		}
	}

	UnityEngine.UI.GridLayoutGroup cachedGridLayoutGroup;
	UnityEngine.UI.GridLayoutGroup CachedGridLayoutGroup
	{
		get
		{
			if (cachedGridLayoutGroup == null)
				cachedGridLayoutGroup = GetComponent<UnityEngine.UI.GridLayoutGroup>();

			return cachedGridLayoutGroup;
		}
	}

	RectTransform cachedRectTransform;
	RectTransform CachedRectTransform
	{
		get
		{
			if (cachedRectTransform == null)
				cachedRectTransform = GetComponent<RectTransform>();

			return cachedRectTransform;
		}
	}

	float ItemHeight;
	float VerticalSpacing;
	float ViewportHeight;

	int ColumnConstrainCount;

	bool isAnimating = false;
	Vector2 initialPosition;
	Vector2 destPosition;
	AnimationCurve animationCurve;

	//	========================================

	public void Init(System.Action onInventoryChanged)
	{
		m_OnInventoryChanged = onInventoryChanged;

		// 아이템 1개의 높이, 줄 간격, 스크롤 뷰의 높이, 열 개수 파악
		ItemHeight = CachedGridLayoutGroup.cellSize.y;
		VerticalSpacing = CachedGridLayoutGroup.spacing.y;
		// The parent's height is taken as the visible viewport height.
		ViewportHeight = transform.parent.GetComponent<RectTransform>().rect.height;
		ColumnConstrainCount = CachedGridLayoutGroup.constraintCount;

		CachedScrollRect.StopMovement();
		isAnimating = false;
	}

	public void UpdateInventory(List<InventoryItemInfo> itemInfos)
	{
		CachedScrollRect.StopMovement();
		isAnimating = false;

		ClearInventory();
		CreateItems(itemInfos);
	}

	public void ScrollToItem(int itemId, bool animation = false)
	{
		// An index of -1 means the item is not in the grid, and nothing scrolls.
		int index = mItems.FindIndex(x => x.Id.Equals(itemId));

		if (index >= 0)
		{
			float contentHeight = CachedRectTransform.sizeDelta.y;

			// This centres the item's row in the viewport. For example, with 3 columns, index 7,
			// cell height 100, spacing 10 and a 400 viewport: row 2 gives 2*110 - 150 = 70, which
			// is then clamped to between 0 and the content height minus the viewport height.
			float calcScrollPosition = (index / ColumnConstrainCount) * (ItemHeight + VerticalSpacing) - (ViewportHeight - ItemHeight) * 0.5f;
			float dstScrollPosition = Mathf.Clamp(calcScrollPosition, 0, contentHeight - ViewportHeight); // 실제 스크롤될 위치

			if (animation)
			{
				// A request that arrives while an animation is running is ignored.
				if (!isAnimating)
				{
					CachedScrollRect.StopMovement();

					initialPosition = CachedScrollRect.content.anchoredPosition;
					destPosition = new Vector2(CachedScrollRect.content.anchoredPosition.x, dstScrollPosition);

					// The curve is keyed on absolute Time.time, going from 0 now to 1 after
					// InventoryScrollDuration, so LateUpdate can evaluate it at the current time.
					Keyframe[] keyframes = new Keyframe[]
					{
						new Keyframe(Time.time, 0, 0, 1f),
						new Keyframe(Time.time + Const.Animation.InventoryScrollDuration, 1, 0, 0)
					};
					animationCurve = new AnimationCurve(keyframes);

					isAnimating = true;
				}
			}
			else
				SetScrollPosition(dstScrollPosition);
		}
	}

	void LateUpdate()
	{
		if (isAnimating)
		{
			// Once past the last key, the content snaps to the target and the animation ends.
			if (Time.time >= animationCurve.keys[animationCurve.length-1].time)
			{
				CachedScrollRect.content.anchoredPosition = destPosition;
				isAnimating = false;
			}
			else
			{
				Vector2 pos = initialPosition + (destPosition - initialPosition) * animationCurve.Evaluate(Time.time);
				CachedScrollRect.content.anchoredPosition = pos;
			}
		}
	}

	public void SetScrollPosition(float scrollPosition)
	{
		CachedScrollRect.content.anchoredPosition = new Vector2(CachedScrollRect.content.anchoredPosition.x, scrollPosition);
	}

	public float GetScrollPosition()
	{
		return CachedScrollRect.content.anchoredPosition.y;
	}

	//	=============================================================

	void ClearInventory()
	{
		mItems.Clear();
		Util.ClearPooledChildren(transform);
	}

	void CreateItems(List<InventoryItemInfo> itemInfos)
	{
		int curColumnIndex = 0;

		// Height is reset and then grows by one row for each first item of a row. For example, 7
		// items in 3 columns add rows at i = 0, 3 and 6, giving 3 cell heights plus 2 spacings.
		CachedRectTransform.sizeDelta = Vector2.zero;

		for (int i = 0 ; i < itemInfos.Count; i++)
		{
			GameObject obj = PoolMgr.Get("InventoryItemView");
			obj.transform.SetParent(transform, false);
			// For example, a weapon with id 5 is named "weapon05".
			obj.name = itemInfos[i].itemType.ToString() + itemInfos[i].id.ToString("D2");
			obj.transform.SetAsLastSibling();

			//	아이템 뷰 설정
			InventoryItemView view = obj.GetComponent<InventoryItemView>();
			view.Init(itemInfos[i], OnItemViewEquipBtnClicked);
			mItems.Add (view);

			//	스크롤 뷰 사이즈 설정
			if (i % ColumnConstrainCount == 0)
			{
				curColumnIndex = (i / ColumnConstrainCount) + 1;

				float addHeight = ItemHeight + (curColumnIndex > 1 ? VerticalSpacing : 0);
				CachedRectTransform.sizeDelta += new Vector2(0, addHeight);
			}
		}
	}

	void OnItemViewEquipBtnClicked(InventoryItemView view, bool unlocked)
	{
		if (unlocked)
		{
			ItemType type = view.itemType;
			int id = view.Id;
			bool IsOwn = Data.IsOwnItem(type, id);
			bool IsEquip = Data.IsEquippedItem(type, id);

			// Clicking an item that is already equipped, or one that is not owned, does nothing.
			if (IsOwn && !IsEquip)
			{
				bool success = Data.EquipItem(type, id);
				if (success)
				{
					UpdateAllViews();

					if (m_OnInventoryChanged != null)
						m_OnInventoryChanged();
				}
			}
		}
		else
		{
			_lockPopup.Open(view.Grade);
		}
	}

	void UpdateAllViews()
	{
		foreach (InventoryItemView view in mItems)
		{
			bool IsOwn   = Data.IsOwnItem(view.itemType, view.Id);
			bool IsEquip = Data.IsEquippedItem(view.itemType, view.Id);
			int level    = Data.GetItemLevel(view.itemType, view.Id);
			// The grade is read again from Data along with ownership, equip state and level, so
			// every view reflects the new equip state.
			GradeType grade = Data.GetItem(view.itemType, view.Id).grade;

			view.UpdateView(IsOwn, IsEquip, level, grade);
		}
	}

	public void SetItemMarked(int itemId, bool marked)
	{
		// An id that is not in the grid is ignored.
		InventoryItemView item = mItems.Find(x => x.Id == itemId);
		if (item != null)
			item.SetMarked(marked);
	}
}
