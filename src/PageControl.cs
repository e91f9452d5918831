/*
 * Keeps a row of toggle indicators, one per page, cloned from a hidden template, and forwards a
 * toggled-on indicator to the paging scroll view. SetNumberOfPages grows or shrinks the row to
 * match the names array. SetCurrentPage switches one indicator on, and OnIndicatorValueChanged
 * reads the page index back from the toggle's name and scrolls there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageControl<PAGE, DATA> : MonoBehaviour where PAGE : Page<PAGE, DATA>
{
	[SerializeField] private Toggle indicatorBase;
	[SerializeField] private PagingScrollViewController<PAGE, DATA> scrollView;

    private int eventCount = 0;

	private List<Toggle> indicators = new List<Toggle>();

	private void Awake()
	{
		// Only clones are shown; they copy the template's parent and scale.
		indicatorBase.gameObject.SetActive(false);
	}

    /// <summary>
    /// When growing, colors must be at least as long as names, since both are indexed by i.
    /// Indicators that already exist keep their old text and colour. Example: with 2 indicators and
    /// 5 names, indices 2 to 4 are added.
    /// </summary>
    public void SetNumberOfPages(string[] names, Color[] colors)
	{
        int targetCount = names.Length;
		if (indicators.Count < targetCount)
		{
            for (int i = indicators.Count; i < targetCount; i++)
			{
                Toggle newIndicator = Instantiate(indicatorBase);
                // The name holds the page index that OnIndicatorValueChanged parses back.
                newIndicator.name = i.ToString();
                newIndicator.gameObject.SetActive(true);
                newIndicator.transform.SetParent(indicatorBase.transform.parent);
                newIndicator.transform.localScale = indicatorBase.transform.localScale;
                newIndicator.isOn = false;
                newIndicator.GetComponentInChildren<Text>().text = names[i];
                newIndicator.GetComponentInChildren<Text>().color = colors[i];
                indicators.Add(newIndicator);
            }
		}
		else if (indicators.Count > targetCount)
		{
            // Removes from the end so RemoveAt never shifts an index still to be visited.
            for (int i = indicators.Count - 1; i >= targetCount; i--)
			{
                Destroy(indicators[i].gameObject);
                indicators.RemoveAt(i);
            }
		}
	}

	public void SetCurrentPage(int index)
	{
		if (0 <= index && index < indicators.Count)
		{
			indicators[index].isOn = true;
		}
	}

	public void OnIndicatorValueChanged(Toggle toggle)
	{
        // The first change event is ignored; toggling scrolls only from the second event on.
        eventCount++;
        if (eventCount < 2)
            return;

		int selectedPageIndex = System.Convert.ToInt32(toggle.name);
		if (toggle.isOn)
		{
			scrollView.ScrollTo(selectedPageIndex);
		}
	}
}
