/*
 * Manages the weekly ranking list the same way as the other ranking panels: it clears the grid on
 * Start and adds rows from a template. It can also open a ranking popup through onCheck.
 */
using UnityEngine;

public class RankingWeeklyPanel : UnitBehaviour
{
	public GameObject	defaultEntry ;
	public UIGrid		grid ;
	public UILabel		weekLabel ;
	
	
	///================================================================
	/// Function
	///================================================================

	/**
	 *  初期化
	 */
	protected override void Start()
	{
		grid.onReposition = delegate()
		{
			NGUITools.AddWidgetCollider( grid.gameObject ) ;
		} ;
		emptyGrid() ;

		base.Start() ;
	}
	
	
	/**
	 *  リストクリア
	 */
	private void emptyGrid()
	{
		Utility.DestroyChildrenImmediate( grid.gameObject ) ;
		return ;
	}

	
	/**
	 *  エントリ追加
	 */
	private void addEntry( int id, int rank, string name, int totalScore, int charm, int totalLove )
	{
		GameObject obj = (GameObject)Instantiate( defaultEntry ) ;
		obj.SetActive( true ) ;
		
		RankingEntry script = obj.GetComponent<RankingEntry>() ;
		// Scores are passed in setValues order, not in this method's order.
		script.setValues( id, rank, name, charm, totalLove, totalScore ) ;
		
		grid.AddChild( obj.transform ) ;
		obj.transform.localScale    = new Vector3( 1, 1, 1 ) ;
		obj.transform.localPosition = new Vector3( 0, 0, 0 ) ;
		NGUITools.BringForward( obj ) ;
		grid.Reposition() ;
		
		return ;
	}
	public void onCheck(){
		// The popup is created first, then ShowRankingPopup fills it with fixed numbers and no
		// handler.
		GameObject obj = PopupUtility.CreateRankingPopup();
		PopupUtility.ShowRankingPopup(obj, null, 10000, 1000, 100, 10, 100, 1000);
	}
}
