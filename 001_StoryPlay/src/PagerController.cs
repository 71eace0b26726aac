/*
 * Drives a numbered pager whose pages run from 1 to maxPages, with a "current/max" label and
 * Left/Right arrow children that are hidden at the ends. The next and prev buttons move the page,
 * wrap it when circular is set, and raise pageNext or pagePrev followed by pageChanged.
 * updateCurrentPage only sets and clamps the page and raises no events.
 */
using UnityEngine;

public class PagerController : MonoBehaviour {

	//Classへの登録
	public PageControllerEventHandler pageChanged;
	public PageControllerEventHandler pageNext;
	public PageControllerEventHandler pagePrev;

	public bool circular = false;

	public int maxPages = 10;
	int currentPage = 1;
	UILabel label = null;

	void Awake()
	{
		// Needs a child named "Label" with a UILabel, or Awake throws.
		label = base.transform.Find("Label").GetComponent<UILabel>();
		label.text = string.Format("{0}/{1}", currentPage, maxPages);
	}

	public void updateMaxPages(int pages)
	{
		maxPages = pages;
		// Clamps only from above; the arrows and label are refreshed through activePager.
		if (currentPage > maxPages) currentPage = maxPages;
		activePager();
	}

	/// <summary>
	/// Clamps the value to 1..maxPages. It updates only the label and leaves the arrows as they
	/// are.
	/// </summary>
	public void updateCurrentPage(int pages)
	{
		currentPage = pages;
		if (currentPage > maxPages) currentPage = maxPages;
		if (currentPage < 1) currentPage = 1;
		label.text = string.Format("{0}/{1}", currentPage, maxPages);
	}

	public int getCurrentPage()
	{
		return currentPage;
	}

	public void onNextButton()
	{
		currentPage++;
		// With maxPages 3 on page 3, the step gives 4. A non-circular pager goes back to 3 and
		// returns without events; a circular one wraps to 1 and fires pageNext(1), then
		// pageChanged(1).
		if (currentPage == (maxPages + 1))
		{
			if (circular == false)
			{
				currentPage = maxPages;
				return;
			}
			else
			{
				currentPage = 1;
			}
		}
		if (pageNext != null)
			pageNext(currentPage);
		if (pageChanged != null)
			pageChanged(currentPage);

		activePager();
	}

	public void onPrevButton()
	{
		currentPage--;
		// Mirrors onNextButton: going below page 1 either stays on 1 with no events or, when
		// circular, wraps to maxPages.
		if (currentPage == 0)
		{
			if (circular == false)
			{
				currentPage = 1;
				return;
			}
			else 
			{
				currentPage = maxPages;
			}
		}
		if (pagePrev != null)
			pagePrev(currentPage);
		if (pageChanged != null)
			pageChanged(currentPage);

		activePager();
	}

	public void activePager()
	{
		label.text = string.Format("{0}/{1}", currentPage, maxPages);

		//非表示の拡張
		Transform Next = base.transform.FindChild("Right");
		Transform Prev = base.transform.FindChild("Left");
		
		Next.gameObject.SetActive(true);
		Prev.gameObject.SetActive(true);
		
		if (Next != null)
		{
			// Arrows are hidden at the ends even when circular, so wrapping can only happen
			// through direct calls to the handlers.
			if(maxPages == 1 || currentPage == maxPages) Next.gameObject.SetActive(false);
			else Next.gameObject.SetActive(true);
		}
		if (Prev != null)
		{
			if(maxPages == 1 || currentPage == 1)
				Prev.gameObject.SetActive(false);
			else Prev.gameObject.SetActive(true);
		}
	}
	public void ResetPager(bool forceUpdate = false)
	{
		// Events fire only if the page actually changed to 1 or the caller forces them; on a
		// reset, pagePrev is raised rather than pageNext.
		if( currentPage != 1 )
		{
			currentPage = 1;
			forceUpdate = true;
		}
		if ( forceUpdate )
		{
			if (pagePrev != null)
				pagePrev(currentPage);
			if (pageChanged != null)
				pageChanged(currentPage);
			
			activePager();
		}

	}
}
