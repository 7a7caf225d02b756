/*
 * Shows one child at a time: pageTo activates only the indexed child and reports the index through
 * OnPageChanged, and pageLeft and pageRight step by one, stopping at the first and last child.
 */
using System;
using UnityEngine;

/// <summary>
/// Pages through its children: only the current page is shown.
/// </summary>
public class PageView : MonoBehaviour
{
	public int currentPageIndex;
	public Action<int> OnPageChanged;

	/// <summary>
	/// The index is not range-checked, so a value outside 0..childCount-1 hides every child but is
	/// still stored and reported.
	/// </summary>
	public void pageTo(int index)
	{
		currentPageIndex = index;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i == index);
		}
		if (OnPageChanged != null)
		{
			OnPageChanged(index);
		}
	}

	public void pageLeft()
	{
		if (currentPageIndex > 0)
		{
			pageTo(currentPageIndex - 1);
		}
	}

	public void pageRight()
	{
		if (currentPageIndex < transform.childCount - 1)
		{
			pageTo(currentPageIndex + 1);
		}
	}
}
