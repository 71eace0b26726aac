/*
 * Runs the ranking scene: a fade-in, then the header and footer animations, then idle, stepped
 * once per frame in Update. It also listens to the tab bar and shows only the panel child whose
 * name matches the chosen tab.
 */
using UnityEngine;

public class RankingController : SceneController
{
	public RankingTabController	tabs ;
	public GameObject			panels ;
	
	private enum SubTask
	{
		FadeIn,
		HeaderAnimation,
		Idle
	}
	private SubTask subTask ;
	
	
	///================================================================
	/// Function
	///================================================================

	/**
	 *  初期化
	 */
	protected override void Start()
	{
		FadeController.FadeIn( 0.3f ) ;
		subTask = SubTask.FadeIn ;

		tabs.onTabSelected += onTabSelected ;

		base.Start() ;
		
		Header header = this.GetHeader() ;
		header.SetHelpUrl( WebViewConfig.WEBVIEW_RANKING ) ;
	}
	

	/**
	 *  更新処理
	 */
	protected override void Update()
	{
		base.Update() ;
		switch( subTask )
		{
		case SubTask.FadeIn:
			if( FadeController.IsExecFade() )
				return ;
			StartHeaderAnime() ;
			StartFooterAnime() ;
			subTask = SubTask.HeaderAnimation ;
			break ;
		
		case SubTask.HeaderAnimation:
			if( IsExecFooterAnime() || IsExecHeaderAnime() )
				return ;
			subTask = SubTask.Idle ;
			break;
		}
	}


	/**
	 *  タブ選択時のコールバック
	 */
	private void onTabSelected( RankingTabController.Tab tab )
	{
		foreach( Transform panel in panels.transform )
		{
			panel.gameObject.SetActive( false ) ;
		}
		
		// Needs a child of panels named exactly as the enum value; for example, Tab.WeeklyRank
		// shows the child "WeeklyRank".
		panels.transform.Find( tab.ToString() ).gameObject.SetActive( true ) ;
		
		return ;
	}
	
	
	/**
	 *  戻るボタン
	 */ 
	public void onBack()
	{
		// Fades out over 0.3 s before the back scene loads.
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Back, 0.3f, true ) ;
		return ;
	}
}
