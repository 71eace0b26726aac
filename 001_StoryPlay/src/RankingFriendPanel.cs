/*
 * Holds the friend ranking list. Start clears old rows from the grid and makes it refresh its
 * widget collider after each layout, and addEntry adds one row built from the template.
 */
using UnityEngine;

public class RankingFriendPanel : UnitBehaviour
{
	public GameObject	defaultEntry ;
	public UIGrid		grid ;
	public GameObject	noFriends ;
	public GameObject	ranking ;
	
	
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
		script.setValues( id, rank, name, charm, totalLove, totalScore ) ;
		
		grid.AddChild( obj.transform ) ;
		// Reset after parenting so each row has unit scale and sits at the origin until Reposition
		// lays it out.
		obj.transform.localScale    = new Vector3( 1, 1, 1 ) ;
		obj.transform.localPosition = new Vector3( 0, 0, 0 ) ;
		NGUITools.BringForward( obj ) ;
		grid.Reposition() ;
		
		return ;
	}
}
