/*
 * Shows a character-selection screen for one of three albums, chosen by the static albumType.
 * Start relabels tabs A and B for that album, hides tab C and freezes the intro animation.
 * PreRequest queues the matching list request, and OnJsonParsed starts a fade-in. Update then
 * steps through the SubTask states: it shows the header and footer after the fade, and only then
 * lets the intro animation play. The tab handlers swap sprite depths and record selectedTab.
 * onCharacterSelect reads selectedTab to pick the next scene, and passes the character ID through
 * that scene controller's static fields.
 */
using UnityEngine;

// イラストアルバムタブ

// キャラクター選択画面
public class AlbumCharSelectController : SceneController 
{
	// タブをクリックすると切り替わるボタン
	public GameObject tab_A;
	public GameObject tab_B;
	public GameObject tab_C;
	// キャラクターアイコン
	public AlbumCharaSelectIcons selectIcons;
	public Animation mainAnimation;
	// アニメーション最初に表示するタイトル
	public UILabel titleLabel;

	private SubTask subTask;

	/// <summary>
	/// setTab indexes this array by the Tab value, so its order must match Tab's members: MainStory
	/// is 0 and Kisekae is 4.
	/// </summary>
	private readonly static string[] TAB_SPRITE_NAME = { "BtnIllustAlbumTabStory", "BtnIllustAlbumTabPrivilege", "BtnIllustAlbumTabEvent", "BtnVoiceAlbumTabLesson", "BtnAlbumLive2DChange" };
	/// <summary>
	/// Public and static, so it keeps its value across scene loads until reassigned. Start,
	/// PreRequest and onCharacterSelect all branch on it.
	/// </summary>
	public static AlbumType albumType = AlbumType.Illustration;
	private Tab	selectedTab;
	/// <summary>
	/// These are the sprite depths as laid out in the scene, captured in Start. The tab select
	/// methods hand them back out, so the three original depths are reused rather than recomputed.
	/// </summary>
	private int depth_front;
	private int depth_back_a;
	private int depth_back_b;

	void Start()
	{
		this.depth_front  = this.tab_A.GetComponent<UISprite>().depth;
		this.depth_back_a = this.tab_B.GetComponent<UISprite>().depth;
		this.depth_back_b = this.tab_C.GetComponent<UISprite>().depth;

		this.selectedTab = Tab.MainStory;

		// Speed 0 holds the intro animation still until Update sets it to 1, once the header and
		// footer animations have finished.
		mainAnimation[mainAnimation.clip.name].speed = 0;

		// Every album type uses only tabs A and B and hides tab C. Only tab B's sprite differs
		// between types.
		switch(albumType)
		{
		case AlbumType.Illustration:
			// イラストのアルバムを見る時
			// メインストーリー・スペシャル
			setTab(tab_A, Tab.MainStory);
			setTab(tab_B, Tab.SpecialStory);
			tab_C.SetActive(false);
			// 共通ボタンを出す
			this.selectIcons.showCommonIcon(true);
			this.titleLabel.text = "イラストアルバム";
			break;
		case AlbumType.Voice:
			// ボイスのアルバムを見る時
			// メインストーリー・レッスン
			setTab(tab_A, Tab.MainStory);
			setTab(tab_B, Tab.Lesson);
			tab_C.SetActive(false);
			// 共通ボタンは出さない
			this.selectIcons.showCommonIcon(false);
			this.titleLabel.text = "ボイスアルバム";
			break;
		case AlbumType.Live2D:
			// Live2Dのアルバムを見る時
			// メインストーリー・きせかえ
			setTab(tab_A, Tab.MainStory);
			setTab(tab_B, Tab.Kisekae);
			tab_C.SetActive(false);
			// 共通ボタンは出さない
			this.selectIcons.showCommonIcon(false);
			this.titleLabel.text = "Live2Dアルバム";
			break;
		}

		// This is subscribed once. The handler reads selectedTab when a character is picked, so
		// the tab pressed last decides the destination scene.
		this.selectIcons.onSelection += onCharacterSelect;

		base.Start();
		var header = this.GetHeader();
		switch ( albumType )
		{
			case AlbumType.Illustration:
				header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_ILLUST_INDEX);
				break;
			case AlbumType.Voice:
				header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_VOICE_INDEX);
				break;
			case AlbumType.Live2D:
				header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_LIVE2D_INDEX);
				break;
 		}
	}
	
	void Update()
	{
		// subTask starts as WaitingForAPI, the enum's zero value, so nothing happens here until
		// OnJsonParsed sets FadingIn. Idling is never left.
		switch (subTask) {
			case SubTask.FadingIn:						// フェードイン待ち
				// Returning early here also skips base.Update for this frame.
				if (FadeController.IsExecFade()) {
					return;
				}
				// ヘッダー表示
				StartHeaderAnime ();
				// フッター表示
				StartFooterAnime ();

				subTask = SubTask.HeaderAnimation;
			break;
			case SubTask.HeaderAnimation:				// ヘッダー表示アニメーション終了待ち
				// Waits until both the header and the footer animations have stopped. Like the
				// fade check, it skips base.Update on each frame it returns.
				if ((IsExecHeaderAnime () || IsExecFooterAnime ())) {
					return;
				}

				// アニメーションを再生する
				mainAnimation[mainAnimation.clip.name].speed = 1;

				subTask = SubTask.Idling;
			break;
		}
		base.Update();
	}

	protected override void PreRequest(ApiRequest request)
	{
		// Puts Update back into its idle waiting state until OnJsonParsed. Each album type queues
		// its own list endpoint.
		subTask = SubTask.WaitingForAPI;
		switch(albumType)
		{
		case AlbumType.Illustration:
			request.AddPreRequest("/album/illustration/get_list");
			break;
		case AlbumType.Live2D:
			request.AddPreRequest("/album/live2d/get_list");
			break;
		case AlbumType.Voice:
			request.AddPreRequest("/album/voice/get_list");
			break;
		}
	}

	protected override void OnJsonParsed ()
	{
		base.OnJsonParsed();

		// フェードイン
		FadeController.FadeIn(0.3f);
		subTask = SubTask.FadingIn;
	}

	private void setTab(GameObject obj, Tab tab)
	{
		// For example, Tab.Lesson (3) gives the fourth name. Every button state gets the same
		// sprite, so the tab does not change look on hover or press.
		string tabSpriteName = TAB_SPRITE_NAME[(int)tab];
		obj.GetComponent<UISprite>().spriteName = tabSpriteName;
		obj.GetComponent<UIButton>().normalSprite = tabSpriteName;
		obj.GetComponent<UIButton>().hoverSprite = tabSpriteName;
		obj.GetComponent<UIButton>().pressedSprite = tabSpriteName;
	}

	public void Tab_A_Select()
	{
		// Only the illustration album shows the common icon on tab A or tab B. Other types never
		// turn it on here and keep the false set in Start.
		if(albumType == AlbumType.Illustration)
		{
			// 共通ボタンを出す
			this.selectIcons.showCommonIcon(true);
		}
		// The chosen tab takes the front depth, and the other two take the stored back depths in
		// rotating order.
		this.tab_A.GetComponent<UISprite>().depth = this.depth_front;
		this.tab_B.GetComponent<UISprite>().depth = this.depth_back_a;
		this.tab_C.GetComponent<UISprite>().depth = this.depth_back_b;

		this.selectedTab = Tab.MainStory;
	}
	
	public void Tab_B_Select()
	{
		if(albumType == AlbumType.Illustration)
		{
			// 共通ボタンを出す
			this.selectIcons.showCommonIcon(true);
		}
		this.tab_B.GetComponent<UISprite>().depth = this.depth_front;
		this.tab_C.GetComponent<UISprite>().depth = this.depth_back_a;
		this.tab_A.GetComponent<UISprite>().depth = this.depth_back_b;
		// Tab B stands for a different category in each album type, matching the sprite setTab
		// gave it in Start.
		switch(albumType)
		{
		case AlbumType.Illustration: selectedTab = Tab.SpecialStory;	break;
		case AlbumType.Voice: selectedTab = Tab.Lesson;					break;
		case AlbumType.Live2D: selectedTab = Tab.Kisekae;				break;
		}
	}
	
	public void Tab_C_Select()
	{
		this.tab_C.GetComponent<UISprite>().depth = this.depth_front;
		this.tab_A.GetComponent<UISprite>().depth = this.depth_back_a;
		this.tab_B.GetComponent<UISprite>().depth = this.depth_back_b;
		// Event is the value onCharacterSelect maps to the event album type in the illustration
		// and Live2D branches.
		this.selectedTab = Tab.Event;
	}

	private void onCharacterSelect(int charID)
	{
		switch(albumType)
		{
		case AlbumType.Illustration:
			// If selectedTab matches none of these branches, AlbumIllustMainController.albumType
			// keeps whatever static value it already had.
			if(selectedTab == Tab.MainStory)
			{
				AlbumIllustMainController.albumType = AlbumIllustMainController.AlbumType.Main;
			}
			else if(selectedTab == Tab.SpecialStory)
			{
				AlbumIllustMainController.albumType = AlbumIllustMainController.AlbumType.Special;
			}
			else if(selectedTab == Tab.Event)
			{
				AlbumIllustMainController.albumType = AlbumIllustMainController.AlbumType.Event;
			}
			AlbumIllustMainController.characterID = charID;
			GameSceneController.loadAlbumIllustMainScene();
			break;
		case AlbumType.Voice:
			// Only Lesson and MainStory open a scene here; any other tab makes the selection do
			// nothing.
			if(selectedTab == Tab.Lesson)
			{
				AlbumVoiceLessonController.characterID = charID;
				GameSceneController.loadAlbumVoiceLessonScene();
			}
			else if(selectedTab == Tab.MainStory)
			{
				AlbumVoiceMainController.characterID = charID;
				GameSceneController.loadAlbumVoiceMainScene();
			}
			break;
		case AlbumType.Live2D:
			// 選んだタブによって次のシーンを変える
			switch(selectedTab)
			{
			case Tab.MainStory:	AlbumLive2DMainController.albumType = AlbumLive2DMainController.AlbumType.Main;		break;
			case Tab.Kisekae:	AlbumLive2DMainController.albumType = AlbumLive2DMainController.AlbumType.Kisekae;	break;
			case Tab.Event:		AlbumLive2DMainController.albumType = AlbumLive2DMainController.AlbumType.Event;	break;
			}
			AlbumLive2DMainController.characterID = charID;
			GameSceneController.loadAlbumLive2DMainScene();
			break;
		}
	}

	public void onBack()
	{
		// Fades out over 0.3 seconds, the same length as the fade-in in OnJsonParsed, before
		// loading the Back target.
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
	}

	/// <summary>
	/// Update moves through these states in declared order: WaitingForAPI, then FadingIn, then
	/// HeaderAnimation, then Idling.
	/// </summary>
	private enum SubTask
	{
		// API 取得まち
		WaitingForAPI,
		// フェードイン待ち
		FadingIn,
		// ヘッダー表示アニメーション
		HeaderAnimation,
		// 画面表示完了
		Idling
	}

	/// <summary>
	/// The values double as indices into TAB_SPRITE_NAME, so reordering the members changes the
	/// sprite each tab shows.
	/// </summary>
	private enum Tab
	{
		MainStory,
		SpecialStory,
		Event,
		Lesson,
		Kisekae
	}

	public enum AlbumType
	{
		Illustration,
		Voice,
		Live2D
	}
}
