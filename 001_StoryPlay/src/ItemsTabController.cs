/*
 * Tab strip for the items screen. Awake finds one child per Tab name, tabSelected switches their
 * On/Off children so that exactly one tab is on, and the chosen tab is reported through
 * onTabSelected.
 */
using UnityEngine;

[AddComponentMenu("Scripts/SchoolIdol/Items/TabController")]
public class ItemsTabController : MonoBehaviour {

	public ItemsTabEventHandler onTabSelected;
	private GameObject[] tabs;

	public enum Tab {
		Item,
		EventItem,
		Stamp,
		Diamonds,
	}

	void Awake(){
		string[] names = System.Enum.GetNames (typeof(Tab));
		tabs = new GameObject[names.Length];

		// Children are collected in enum declaration order, so an array index equals (int)Tab;
		// tabSelected relies on this when it casts the index back.
		int j = 0;
		foreach (string t in names) {
			tabs [j++] = transform.Find (t).gameObject;
		}

		// The EventItem tab is hidden as soon as the controller wakes.
		transform.Find (Tab.EventItem.ToString()).gameObject.SetActive (false);
	}

	public void tabSelected(GameObject obj){
		// If obj is none of the tabs, the index stays 0 and the Item tab is turned on.
		int selectedIndex = 0;

		int i = 0;
		foreach (GameObject tab in tabs) {
			tab.transform.Find ("On").gameObject.SetActive (false);
			tab.transform.Find ("Off").gameObject.SetActive(true);
			if( tab == obj ) selectedIndex = i;
			i++;
		}

		tabs [selectedIndex].transform.Find("On").gameObject.SetActive (true);
		tabs [selectedIndex].transform.Find("Off").gameObject.SetActive(false);


		if (onTabSelected != null) onTabSelected((Tab)selectedIndex);
	}

	public void SetTab(Tab selectTab)
	{
		// Finds the tab child by the enum name, the same lookup Awake uses.
		GameObject tab = transform.Find(selectTab.ToString()).gameObject;
		if (tab != null)
		{
			tabSelected(tab);
		}
	}
}
