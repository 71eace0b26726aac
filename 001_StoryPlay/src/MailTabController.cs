/*
 * Shows the mail tabs, one child object per Tab name, with the Event tab hidden at start. When
 * tabSelected gets a tab object, every tab shows its Off image except the chosen one, which shows
 * On. onTabSelected is then raised with that tab.
 */
using UnityEngine;
using System;

public class MailTabController : MonoBehaviour
{
	public enum Tab
	{
		Main = 0,
		Event = 1,
		Special = 2,
	}
	
	public delegate void TabEventHandler(Tab tab);
	public TabEventHandler onTabSelected;
	
	GameObject[] tabs;
	
	private void Awake()
	{
		string[] names = Enum.GetNames(typeof(Tab));
		this.tabs = new GameObject[names.Length];
		
		int count = 0;
		foreach(string name in names)
		{
			// Children must be named Main, Event and Special, and the array follows enum order so
			// an index can be cast back to Tab.
			this.tabs[count++] = this.transform.Find(name).gameObject;
		}

		transform.Find(Tab.Event.ToString()).gameObject.SetActive(false);
	}
	
	public void tabSelected(GameObject obj)
	{
		int selectIndex = 0;
		int idx = 0;
		
		foreach(GameObject tab in this.tabs)
		{
			GameObject onImg = tab.transform.Find("On").gameObject;
			onImg.SetActive(false);
			
			GameObject offImg = tab.transform.Find("Off").gameObject;
			offImg.SetActive(true);
			
			// An object that is not one of the tabs leaves selectIndex at 0, so Main is shown and
			// reported.
			if(tab == obj)
			{
				selectIndex = idx;
			}
			++idx;
		}
		
		GameObject onImg1 = this.tabs[selectIndex].transform.Find("On").gameObject;
		onImg1.SetActive(true);
		
		GameObject offImg1 = this.tabs[selectIndex].transform.Find("Off").gameObject;
		offImg1.SetActive(false);
		
		
		if(this.onTabSelected != null)
		{
			this.onTabSelected((Tab)selectIndex);
		}
	}
}
