/*
 * Fills one ranking row. Awake caches the row's child labels, button and crown sprite by path, and
 * setValues writes the rank, name and scores and tags the object with the id that onGoPlay later
 * reads back.
 */
using UnityEngine;

public class RankingEntry : MonoBehaviour
{
	/// <summary>
	/// This field hides Object.name, and inside setValues the parameter of the same name hides it
	/// in turn, hence this.name there.
	/// </summary>
	private UILabel		name ;
	private UILabel		charm ;
	private UILabel		totalLove ;
	private UILabel		totalScore ;
	private UIButton	button ;
	private UISprite	rankIcon ;


	/// <summary>
	/// Slot 0 is only filler, so ranks 1 to 3 index their crowns directly.
	/// </summary>
	private static readonly string[] RANK_ICON_NAME = { "INVALID", "DecoRankingCrownFirst", "DecoRankingCrownSecond", "DecoRankingCrownThird" } ;
	
	
	///================================================================
	/// Hierarchy ( Unity )
	///================================================================

	/**
	 *  起動時
	 */
	private void Awake()
	{
		name       = GameUtility.FindChildComponent<UILabel>( gameObject, "Name" ) ;
		charm      = GameUtility.FindChildComponent<UILabel>( gameObject, "Charm" ) ;
		totalLove  = GameUtility.FindChildComponent<UILabel>( gameObject, "TotalLove" ) ;
		totalScore = GameUtility.FindChildComponent<UILabel>( gameObject, "TotalScore" ) ;
		button     = GameUtility.FindChildComponent<UIButton>( gameObject, "Button" ) ;
		rankIcon    = GameUtility.FindChildComponent<UISprite>( gameObject, "RankIcon/Sprite" ) ;
		
		return ;
	}

	
	///================================================================
	/// Function
	///================================================================
	
	/**
	 *  値を設定する
	 */
	public void setValues( int id, int rank, string name, int charm, int totalLove, int totalScore )
	{
		gameObject.name = "id_" + id ;

		// For example, rank 2 with name "A" gives "2位 A" and the second crown; from rank 4 on,
		// only the plain name shows and the icon is hidden.
		if( rank <= 3 )
		{
			this.name.text = string.Format( "{0}位 {1}", rank, name ) ;
			rankIcon.spriteName = RANK_ICON_NAME[ rank ] ;
		}
		else
		{
			this.name.text = name ;
			rankIcon.enabled = false ;
		}
		
		this.charm.text      = string.Format( "魅力:{0}", charm ) ;
		this.totalLove.text  = string.Format( "総ラブ:{0}", totalLove ) ;
		this.totalScore.text = string.Format( "{0}pt", totalScore ) ;
		
		return ;
	}
	
	
	/**
	 *  ゲームに行く(総合ランキング用)
	 */
	public void onGoPlay()
	{
		// Skips the three-character "id_" prefix, so "id_42" gives 42.
		int creatorId = int.Parse( gameObject.name.Substring( 3 ) ) ;
		Debug.Log( creatorId ) ;
		
		return ;
	}
}
