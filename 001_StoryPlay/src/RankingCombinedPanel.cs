/*
 * Fills a grid with ranking rows copied from a template object. Start clears any old rows, and the
 * grid re-adds its widget collider after every layout pass.
 */
using UnityEngine;

public class RankingCombinedPanel : UnitBehaviour
{
	public GameObject	defaultEntry ;
	public UIGrid		grid ;
	
	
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
			// Runs after each Reposition, so the collider is fitted to the rows present at that
			// moment.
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
		// The argument order differs: setValues takes charm, totalLove and then totalScore, while
		// this method takes totalScore first.
		script.setValues( id, rank, name, charm, totalLove, totalScore ) ;
		
		grid.AddChild( obj.transform ) ;
		obj.transform.localScale    = new Vector3( 1, 1, 1 ) ;
		obj.transform.localPosition = new Vector3( 0, 0, 0 ) ;
		NGUITools.BringForward( obj ) ;
		grid.Reposition() ;
		
		return ;
	}
}
