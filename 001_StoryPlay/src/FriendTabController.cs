/*
 * Switches between the five friend-screen tabs by showing each tab's On or Off child, and reports
 * the chosen Tab to onTabSelected.
 */
using UnityEngine;

public class FriendTabController : MonoBehaviour
{
	//タブ挙動
	public enum Tab : int
	{
		Friends,
		Search,
		Requests,
		Waiting,
		Invite,
	};

	public FriendTabSelectHandler onTabSelected;

	private GameObject[] tabs;

	void Awake()
	{
		// Children must be named exactly like the Tab values; each one's array index equals its
		// enum value.
		string[] tabNames = System.Enum.GetNames( typeof( Tab ) );
		tabs = new GameObject[ tabNames.Length ];
		int index = 0;
		foreach ( string name in tabNames )
		{
			tabs[ index++ ] = transform.Find( name ).gameObject;
		}
	}

	public void tabSelected( GameObject obj )
	{
		// If obj is none of the tabs, tab stays 0 and Friends is shown.
		int tab = 0;
		int index = 0;
		foreach ( GameObject tabObj in tabs )
		{
			tabObj.transform.Find( "On"  ).gameObject.SetActive( false );
			tabObj.transform.Find( "Off" ).gameObject.SetActive( true );
			if ( tabObj == obj ) tab = index;
			++index;
		}
		tabs[ tab ].transform.Find( "On"  ).gameObject.SetActive( true  );
		tabs[ tab ].transform.Find( "Off" ).gameObject.SetActive( false );

		if ( onTabSelected != null ) onTabSelected( ( Tab )tab );
	}
}
