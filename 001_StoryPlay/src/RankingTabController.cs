/*
 * Tracks a tab bar whose children are named after the Tab values, shows the On state for one tab
 * at a time, and reports the chosen tab through onTabSelected.
 */
using UnityEngine;
using System ;

public class RankingTabController : MonoBehaviour
{
	/**
	 *  タブの定義
	 */
	public enum Tab
	{
		CombinedRank,	// 総合ランキング
		WeeklyRank,		// 週間ランキング
		FriendRank
	}
	
	
	public RankingTabEventHandler	onTabSelected ;

	private GameObject[] tabs ;


	/**
	 *  初回処理
	 */
	private void Awake()
	{
		string[] names = Enum.GetNames( typeof( Tab ) ) ;
		tabs           = new GameObject[ names.Length ] ;
		int i = 0 ;
		foreach( string name in names )
		{
			// Array order follows the enum (tabs[1] is the child "WeeklyRank"), which lets an
			// index be cast back to Tab.
			tabs[ i++ ] = transform.Find( name ).gameObject ;
		}

		return ;
	}
	
	
	///================================================================
	/// Hierarchy Evet Function
	///================================================================

	/**
	 *  タブ押下時
	 */
	public void tabSelected( GameObject obj )
	{
		int tabNo = 0 ;
		int i = 0 ;
		foreach( GameObject tab in tabs )
		{
			tab.transform.Find( "On" ).gameObject.SetActive( false ) ;
			tab.transform.Find( "Off" ).gameObject.SetActive( true ) ;
			// If obj matches no tab, tabNo stays 0 and the first tab is shown as the chosen one.
			if( tab == obj )
				tabNo = i ;
			i ++ ;
		}
		
		tabs[ tabNo ].transform.Find( "On" ).gameObject.SetActive( true ) ;
		tabs[ tabNo ].transform.Find( "Off" ).gameObject.SetActive( false ) ;

		// 自信、通知付きのイベント実行
		if( onTabSelected != null )
		{
			onTabSelected( (Tab)tabNo ) ;
		}

		return ;
	}
}
