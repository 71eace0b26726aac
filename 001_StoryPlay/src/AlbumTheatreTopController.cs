/*
 * Top page of the story theatre. A row of tabs chooses between the main, reward and event albums,
 * and picking a character stores that choice in AlbumTheatreMainController's static fields before
 * its scene loads. The event list comes from EventDataManager. Each event becomes a copy of
 * defaultEntry in the grid, named after its zero-padded ID, and its banner is fetched by a
 * BannerDownLoader added in Start. Choosing an event banner keeps its texture and ID and shows the
 * character icons below it. Update runs the fade and the header and footer animation wait before
 * idling.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumTheatreTopController : SceneController
{
	/// <summary>
	/// Y offset applied to the character icons when an event banner is shown above them.
	/// </summary>
	private const int EVENT_CHARACTER_OFFSET_Y = -127;

	public GameObject characters;
	public GameObject eventFrame;
	public GameObject eventList;

	public GameObject tab_a;
	public GameObject tab_b;
	public GameObject tab_c;
	public UIGrid grid;
	public GameObject defaultEntry;
	public UITexture selectedBanner;
	private SubTask subTask;
	/// <summary>
	/// Set to 0, 1 or 2 by the tab handlers, and 0 until one runs. onCharacterSelect maps it to
	/// Main, Reward or Event.
	/// </summary>
	private int selectedTab;
	
	private BannerDownLoader downloader;
	protected override void Start()
	{
		// Added at runtime so that initEventUI can fetch banner textures through it.
		downloader = gameObject.AddComponent<BannerDownLoader>();

		defaultEntry.SetActive( false );
		eventFrame.SetActive( false );
		eventList.SetActive( false );
		characters.SetActive( true );
			
		//一番右
		tab_c.SetActive(false);

		characters.GetComponent<AlbumCharaSelectIcons>().onSelection += onCharacterSelect;

		this.subTask = SubTask.WaitingForEventListApi;
		base.Start();
		
		// ヘルプURL
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_STORY_THEATER);

	}
	
	protected override void PreRequest(ApiRequest request)
	{
		EventDataManager.I.requestEventList( request );
		// The grid is built here from the current list and rebuilt in OnJsonParsed. subTask is
		// reset afterward because initEventUI switches it to FadeIn, and OnJsonParsed rebuilds
		// only in the wait state.
		initEventUI();
		this.subTask = SubTask.WaitingForEventListApi;
		base.PreRequest(request);
	}
	
	protected override void OnJsonParsed()
	{
		switch( subTask )
		{
		case SubTask.WaitingForEventListApi:
			initEventUI();
			break;
		}
		base.OnJsonParsed();
	}
	
	//ずれない様初期化するやつ(Albumで使われている)
	public void emptyGrid()
	{
		// Children are collected first and destroyed afterward, so the loop does not walk a
		// transform whose children are changing. Unparenting removes them from the grid at once,
		// because Destroy only takes effect later in the frame.
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in grid.transform)
		{
			children.Add( child.gameObject );
		}
		foreach ( GameObject child in children)
		{
			child.transform.parent = null;
			GameObject.Destroy( child );
		}
	}
	
	private void initEventUI()
	{
		emptyGrid();
		Debug.Log(EventDataManager.I.eventList.Count );
		
		foreach( EventDataManager.EventData data in EventDataManager.I.eventList )
		{
			GameObject banner = (GameObject)Instantiate( defaultEntry );
			banner.SetActive( true );
			// D4 pads the ID, so event 12 becomes Event_0012; onEventSelect parses the number back
			// out of this name.
			banner.name = string.Format( "Event_{0:D4}", data.eventID ); 
			UILabel label = GameUtility.FindChildComponent<UILabel>(banner, "Label");
			// The start date shows the year, and the end date shows only the month and day.
			label.text = string.Format("【開催】{0:yyyy/MM/dd}～{1:MM/dd}",data.startDate, data.endDate );

			grid.AddChild ( banner.transform );
			// Position and scale are reset after reparenting so each entry sits at the grid's
			// origin at its own size.
			banner.transform.localPosition = new Vector3(0,0,0);
			banner.transform.localScale    = new Vector3(1,1,1);

			downloader.GetBannerTexture( GameUtility.FindChildComponent<UITexture>(banner, "Sprite"), data.bannerPath );
		}
		
		FadeController.FadeIn(0.3f);
		this.subTask = SubTask.FadeIn;
	}
	
	protected override void Update()
	{
		base.Update();
		
		switch(subTask)
		{
		case SubTask.FadeIn:
			// フェード中は処理をストップ
			if(FadeController.IsExecFade())
			{
				return;
			}
						
			//アニメーション開始(待ち)
			StartHeaderAnime();
			StartFooterAnime();
		
			// アニメーション待ちに遷移
			this.subTask = SubTask.HeaderAnimation;
			break;
			
		case SubTask.HeaderAnimation:
			// フッター、ヘッダアニメ待ち
			if(IsExecFooterAnime() || IsExecHeaderAnime() )
			{
				//アニメーション待ち
				return;
			}
			
			this.subTask = SubTask.Idle;
			break;
		}
	}
	
	private enum SubTask
	{
		WaitingForEventListApi,
		FadeIn,
		HeaderAnimation,
		Idle,
	}
	private static readonly string[]  pressedTabName = {"BtnStoryTheaterTabStoryPress","BtnStoryTheaterTabRewardPress","BtnStoryTheaterTabEventPress" };
	private static readonly string[] defaultTabName = {"BtnStoryTheaterTabStoryDefault","BtnStoryTheaterTabRewardDefault","BtnStoryTheaterTabEventDefault" };
	/// <summary>
	/// Every button state gets the same sprite, so a tab keeps its pressed or default look on hover
	/// and press.
	/// </summary>
	private void setSprite( GameObject obj, string spriteName )
	{
		obj.GetComponent<UISprite>().spriteName = spriteName;
		obj.GetComponent<UIButton>().normalSprite = spriteName;
		obj.GetComponent<UIButton>().hoverSprite = spriteName;
		obj.GetComponent<UIButton>().pressedSprite = spriteName;
	}

	//3つあるメニューのタブ選択を押したときに行われる
	public void onTab_A()
	{
		//version501
		setSprite(tab_a, pressedTabName[0] );
		setSprite(tab_b, defaultTabName[1] );
		setSprite(tab_c, defaultTabName[2] );

		characters.transform.localPosition = new Vector3(0,0,0);

		characters.SetActive( true );
		eventList.SetActive( false );
		eventFrame.SetActive( false );
		selectedTab = 0;
	}
	public void onTab_B()
	{
		//version501
		setSprite(tab_a, defaultTabName[0] );
		setSprite(tab_b, pressedTabName[1] );
		setSprite(tab_c, defaultTabName[2] );

		characters.transform.localPosition = new Vector3(0,0,0);
		characters.SetActive( true );
		eventList.SetActive( false );
		eventFrame.SetActive( false );
		selectedTab = 1;
	}
	public void onTab_C()
	{
		//version501
		setSprite(tab_a, defaultTabName[0] );
		setSprite(tab_b, defaultTabName[1] );
		setSprite(tab_c, pressedTabName[2] );

		characters.transform.localPosition = new Vector3(0,0,0);
		characters.SetActive( false );
		eventList.SetActive( true );
		// The grid is laid out again when the event list becomes visible.
		grid.Reposition();
		eventFrame.SetActive( false );
		selectedTab = 2;
	}

	int selectedEventID;
	public void onEventSelect( GameObject banner )
	{
		Debug.Log( banner.name );
		// For example, the name Event_0012 minus its six-character prefix leaves "0012", which
		// parses to 12.
		selectedEventID = int.Parse( banner.name.Substring( "Event_".Length ) );
		//Sprite属性のやつを持ちてに渡す
		selectedBanner.mainTexture = GameUtility.FindChildComponent<UITexture>( banner, "Sprite").mainTexture;
		
		//このとバナーの位置調整は好きなもんやから好みで調整してね
		characters.transform.localPosition = new Vector3(0,EVENT_CHARACTER_OFFSET_Y,0);
		characters.SetActive( true );
		eventList.SetActive( false );
		eventFrame.SetActive( true );
	}
	
	private void onCharacterSelect( int id )
	{
		AlbumTheatreMainController.characterID = id;
		// Only the event tab also passes the banner texture and event ID kept by onEventSelect.
		// Tabs 0 and 1 set eventID to 0.
		switch( selectedTab )
		{
		case 0:
			AlbumTheatreMainController.albumType = AlbumTheatreMainController.AlbumType.Main;
			AlbumTheatreMainController.eventID = 0;
			break;
		case 1:
			AlbumTheatreMainController.albumType = AlbumTheatreMainController.AlbumType.Reward;
			AlbumTheatreMainController.eventID = 0;
			break;
		case 2:
			AlbumTheatreMainController.albumType = AlbumTheatreMainController.AlbumType.Event;
			AlbumTheatreMainController.bannerTexture = this.selectedBanner.mainTexture;
			AlbumTheatreMainController.eventID = this.selectedEventID;
			break;
		}
		GameSceneController.loadAlbumTheaterMainScene();
	}
	
	//戻るボタンを押す
	public void onBack( int id )
	{
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Back, 0.3f, true);
	}
}
