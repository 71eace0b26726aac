/*
 * Drives the beginner lesson screen as a state machine that Update advances once per frame through
 * subTask. Show hides both panels, copies the pending first-clear lesson indices from
 * TutorialLessonDataManager, starts the icon loader and sets Load. From there the code fills the
 * lesson icons and opens the info popup, then plays each queued clear-icon effect in turn. It may
 * then show the all-clear and rapid-clear popups, whose button callbacks move the state on toward
 * the Story scene; otherwise Exec waits for the info panel to close and destroys this object.
 * onLessonIcon fills the detail popup and stores curLessonData, which onJumpButton then uses to
 * leave for another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeginnerLessonController : MonoBehaviour {

	/// <summary>
	/// Current step of the Update state machine; Show sets it to Load, and only the popup button
	/// delegates move it out of the two popup Wait states.
	/// </summary>
	private ESubTask subTask;

	/// <summary>
	/// Update does nothing in the three Wait states that have empty cases; nothing in this class
	/// leaves AllClearScriptWait, since the fade coroutine loads the Story scene from there.
	/// </summary>
	private enum ESubTask {
		Load,
		IconLoad,
		Init,
		ShowWait,
		FirstClearReq,
		FirstClearWait,
		AllClearPopup,
		AllClearPopupWait,
		RapidClearPopup,
		RapidClearPopupWait,
		AllClearScript,
		AllClearScriptWait,
		Exec,
	}

	private ItemIconLoader iconLoader;
	private bool iconLoadEnd = false;

	/// <summary>
	/// Indexed by lesson position, so it needs one panel for each lesson shown, up to nine.
	/// </summary>
	public UIPanel[] LessonIcons;
	public UIPanel BiginnerLessonDetail;
	public UIPanel BiginnerLessonInfo;
	
	/// <summary>
	/// Icon_Num is 9, which caps the number of lessons shown and matches the "LessonIcon/Icon_n"
	/// children each panel is expected to hold.
	/// </summary>
	private enum ELessonIcon {
		Icon_1,
		Icon_2,
		Icon_3,
		Icon_4,
		Icon_5,
		Icon_6,
		Icon_7,
		Icon_8,
		Icon_9,
		Icon_Num,
	};

	/// <summary>
	/// Chara_Num is 5, the number of "CharaIcon/Icon_n" children in each panel, numbered from 1.
	/// </summary>
	private enum ECharaIcon {
		Chara_1,
		Chara_2,
		Chara_3,
		Chara_4,
		Chara_5,
		Chara_Num,
	};

	/// <summary>
	/// Lesson indices whose clear effect still has to play on this visit, walked in order through
	/// first_clear_effect_num.
	/// </summary>
	private List<int> first_clear;
	private ClearIconAnimation clear_icon_animation;
	/// <summary>
	/// Position in first_clear of the effect that plays next.
	/// </summary>
	private int first_clear_effect_num;
	private TutorialLessonDataManager.LessonData curLessonData;
	/// <summary>
	/// Kept between taps because the selector is renamed each time a lesson is picked, so later
	/// taps must find it by its changed name.
	/// </summary>
	private GameObject lessonTopSelector;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		switch( subTask ){
		case ESubTask.Load :
			ProcLoad();
			break;
		case ESubTask.IconLoad :
			ProcIconLoad();
			break;
		case ESubTask.Init :
			ProcInit();
			break;
		case ESubTask.ShowWait :
			ProcShowWait();
			break;
		case ESubTask.FirstClearReq :
			ProcFirstClearReq();
			break;
		case ESubTask.FirstClearWait :
			// ProcExec also runs here, so closing the info panel while an effect plays skips
			// straight to AllClearPopup.
			ProcFirstClearWait();
			ProcExec();
			break;
		case ESubTask.AllClearPopup:
			ProcAllClearPopup();
			break;
		case ESubTask.AllClearPopupWait:
			break;
		case ESubTask.RapidClearPopup:
			ProcRapidClearPopup();
			break;
		case ESubTask.RapidClearPopupWait:
			break;
		case ESubTask.AllClearScript:
			ProcAllClearScript();
			break;
		case ESubTask.AllClearScriptWait :
			break;
		case ESubTask.Exec :
			ProcExec();
			break;
		}
	}

	public void Show()
	{
		// パネルを非表示にしておく
		BiginnerLessonInfo.gameObject.SetActive( false );
		BiginnerLessonDetail.gameObject.SetActive( false );

		// クリアしたレッスンのアイコンのエフェクト再生リクエストを取得
		first_clear = new List<int>();
		first_clear.AddRange( TutorialLessonDataManager.I.GetPopupRequest() );

		// アイコンの読み込み開始
		iconLoader = UIUtility.GetItemIconLoader();

		iconLoader.Load( null );

		subTask = ESubTask.Load;
	}

	public void Close()
	{
	}

	void ProcLoad()
	{
		// Polled every frame until the loader started in Show reports that it has finished.
		if( ! iconLoader.IsFinish() ){
			return;
		}

		subTask = ESubTask.IconLoad;
	}

	void ProcIconLoad()
	{
		subTask = ESubTask.Init;

	}

	void ProcInit()
	{
		// 制限時間のテキストをセットする
		GameObject obj = GameUtility.FindChildGameObject(BiginnerLessonInfo.gameObject, "LimitLabel");
		GameUtility.GetComponent<UILabel>(obj).text = TutorialLessonDataManager.I.GetLimitText();

		// レッスンの情報を取得してレッスンの開始を可能にする
		List<TutorialLessonDataManager.LessonData> lessonData_list = TutorialLessonDataManager.I.GetLessonData();

		// Caps the lesson count at the nine icon slots: 12 lessons give 9, and 4 lessons give 4.
		int lesson_num = lessonData_list.Count >= (int)ELessonIcon.Icon_Num ? (int)ELessonIcon.Icon_Num : lessonData_list.Count;
		for( int lesson_index = 0; lesson_index < lesson_num; ++lesson_index ){
			TutorialLessonDataManager.LessonData lessonData = lessonData_list[lesson_index];
			if( lessonData == null ){
				continue;
			}

			// レッスンの開始を可能にする
			UIPanel lessonIconObj = LessonIcons[lesson_index];
			GameObject clearIcon = lessonIconObj.transform.Find("ClearIcon").gameObject;

			// Newly cleared lessons keep their clear icon hidden here, and ProcFirstClearReq shows
			// it together with its animation.
			if ( first_clear.IndexOf(lesson_index) >= 0 ) {
				// ポップアップ再生内でエフェクトを起動するのでまだ抑えましょう
				clearIcon.gameObject.SetActive( false );
			} else if( lessonData.clear_flag ){
				// クリアフラグがonならクリアアイコンを表示
				clearIcon.gameObject.SetActive( true );
			} else {
				clearIcon.gameObject.SetActive( false );
			}
			
			// Only the numbered icon that matches the lesson's position stays active; for example,
			// index 2 shows "LessonIcon/Icon_3".
			for( int icon_index = 0; icon_index < (int)ELessonIcon.Icon_Num; ++icon_index ){
				string iconStr = "LessonIcon/Icon_" + (icon_index+1);
				GameObject iconObj = lessonIconObj.transform.Find( iconStr ).gameObject;
				Utility.ASSERT( iconObj );
				iconObj.SetActive( icon_index == lesson_index );
			}
			
			for( int icon_index = 0; icon_index < (int)ECharaIcon.Chara_Num; ++icon_index ){
				string iconStr = "CharaIcon/Icon_" + (icon_index+1);
				GameObject iconObj = lessonIconObj.transform.Find( iconStr ).gameObject;
				Utility.ASSERT( iconObj );
				if( lessonData.clear_flag ){
					iconObj.SetActive( false );
				} else {
					// m_chara_id is 1-based, so an id of 3 shows "CharaIcon/Icon_3"; cleared
					// lessons show no character.
					iconObj.SetActive( (icon_index+1) == lessonData.m_chara_id );
				}
			}
		}

		// The popup animation starts here, and ProcShowWait polls IsAnimating before it goes on.
		Popup3DAnimator animator = BiginnerLessonInfo.GetComponent<Popup3DAnimator>();
		animator.showPopup(false);

		subTask = ESubTask.ShowWait;
	}

	void ProcShowWait()
	{
		if (GameUtility.GetComponent<Popup3DAnimator>(BiginnerLessonInfo.gameObject).IsAnimating()) {
			return;
		}

		// The tutorial event fires only after the info popup has finished animating in.
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.launchTutorialLesson.ToString());

		subTask = ESubTask.FirstClearReq;
	}

	void ProcFirstClearReq()
	{
		// Once every queued index has played, the flow moves to the all-clear check; with an empty
		// queue this happens at once.
		if ( first_clear_effect_num >= first_clear.Count ) {
			subTask = ESubTask.AllClearPopup;
			return;
		}
		int lesson_index = first_clear[ first_clear_effect_num ];

		UIPanel lesson_icon_panel = LessonIcons[lesson_index];

		GameObject clear_icon = GameUtility.FindChildGameObject(lesson_icon_panel.gameObject, "ClearIcon");
		clear_icon_animation = GameUtility.GetComponent<ClearIconAnimation>(clear_icon);
		// Play resets the animation timer to zero, and activating the icon lets its Update drive
		// the scale from then on.
		clear_icon_animation.Play();
		clear_icon.gameObject.SetActive( true );
		subTask = ESubTask.FirstClearWait;
	}

	void ProcFirstClearWait()
	{
		if ( clear_icon_animation.IsPlaying() ) {
			return;
		}

		// Moves to the next queued lesson, and ProcFirstClearReq then plays that lesson's effect.
		++first_clear_effect_num;
		subTask = ESubTask.FirstClearReq;
	}

	void ProcAllClearPopup()
	{
		bool is_popup = false;
		// The all-clear popup needs a lesson cleared on this visit and every listed lesson flagged
		// clear; an empty lesson list leaves lesson_index equal to lesson_num at 0, which counts
		// as all clear.
		if ( first_clear.Count > 0 ) {	// 今回クリアしたレッスンがある
			List<TutorialLessonDataManager.LessonData> lesson_list = TutorialLessonDataManager.I.GetLessonData();
			int lesson_num = lesson_list.Count;
			int lesson_index;
			for ( lesson_index = 0; lesson_index < lesson_num; ++lesson_index ) {
				if ( ! lesson_list[lesson_index].clear_flag ) {	// 一つでもクリアしてないレッスンがある
					break;
				}
			}
			if ( lesson_index == lesson_num ) {	// 全レッスンクリアした
				is_popup = true;
			}
		}

		if ( is_popup ) {	// 全レッスンクリアした
			// The delegate runs when a popup button is pressed: it calls NotifyPopupManager and
			// then hands on to the rapid-clear step.
			TutorialPopupUtility.ShowBeginnerLessonAllClear(
				delegate(ScriptPopupButton btn) {
					NotifyPopupManager.I.ShowPopup();
					subTask = ESubTask.RapidClearPopup;
				}, 70
			);
			// Update idles here until the popup callback changes subTask.
			subTask = ESubTask.AllClearPopupWait;
		} else {
			subTask = ESubTask.Exec;
		}
	}

	void ProcRapidClearPopup()
	{
		// The rapid-clear popup is optional, and both branches end at AllClearScript.
		if ( TutorialLessonDataManager.I.IsRapidClear() ) {
			TutorialPopupUtility.ShowBeginnerLessonRapidClear(
				delegate(ScriptPopupButton btn) {
					NotifyPopupManager.I.ShowPopup();

					subTask = ESubTask.AllClearScript;
				}, 70
			);
			subTask = ESubTask.RapidClearPopupWait;
		} else {
			subTask = ESubTask.AllClearScript;
		}
	}

	void ProcAllClearScript()
	{
		// The story parameters are serialized to JSON with MiniJson and stored under "Story"
		// before the Story scene loads.
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["vid"] = "0";
		dic["story_type"] = "3";
		dic["scenario_id"] = TutorialLessonDataManager.I.GetAllClearScriptId();
		dic["sheet_number"] = 1;
		dic["first_name"] = UserManager.I.Me.FirstName;
		dic["last_name"] = UserManager.I.Me.LastName;
		dic["return_view_name"] = "MyPage";
		
		string query = Util.MiniJson.Serialize(dic);
		
		PermanentMemory.Singleton().Set ("Story", query);

		GameObject uiRoot = GameObject.Find("UI Root").gameObject;
		// Disabling the box colliders under UI Root stops further taps while the fade runs.
		GameUtility.SetEnableBoxCollider(uiRoot, false);
		StartCoroutine(FadeNextScene(GameScene.EScene.Story));

		GameUtility.GetComponent<Popup3DAnimator>(BiginnerLessonDetail.gameObject).hidePopup();
		GameUtility.GetComponent<Popup3DAnimator>(BiginnerLessonInfo.gameObject).hidePopup();

		subTask = ESubTask.AllClearScriptWait;
	}

	/// <summary>
	/// The exit condition is a missing Popup3DAnimator or an inactive target panel, meaning the
	/// info popup is closed. During FirstClearWait it only skips ahead to AllClearPopup; in every
	/// other state it destroys this GameObject.
	/// </summary>
	void ProcExec()
	{
		var animator = BiginnerLessonInfo.GetComponent<Popup3DAnimator>();
		if(animator == null || !animator.targetPanel.gameObject.active){
			if ( subTask == ESubTask.FirstClearWait ) {
				subTask = ESubTask.AllClearPopup;
			} else {
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Fades out over one second, yields once per frame until the fade ends, then loads the scene
	/// named after the enum value.
	/// </summary>
	private IEnumerator FadeNextScene(GameScene.EScene eScene)
	{
		FadeController.FadeOut(1f, false);
		while(FadeController.IsExecFade()){
			yield return null;
		}
		Application.LoadLevel(eScene.ToString());
	}

	/// <summary>
	/// Sets isEnabled on the nine numbered lesson-icon buttons in every panel.
	/// </summary>
	private void SetTouchEnable(bool enable)
	{
		foreach(var item in LessonIcons){
			for(int i = 0; i < (int)ELessonIcon.Icon_Num; ++i){
				string iStr = "LessonIcon/Icon_" + (i+1);
				var target = GameUtility.FindChildGameObject(item.gameObject, iStr);
				GameUtility.GetComponent<UIButton>(target).isEnabled = enable;
			}
		}
	}

	public void onLessonIcon()
	{
		// Taps count only once the intro sequence has reached Exec.
		if( subTask != ESubTask.Exec ) {
			return;
		}

		if (UIButton.current == null)
		{
			return;
		}

		List<string> icon_name_enum = new List<string>();
		icon_name_enum.Add("Icon_1");
		icon_name_enum.Add("Icon_2");
		icon_name_enum.Add("Icon_3");
		icon_name_enum.Add("Icon_4");
		icon_name_enum.Add("Icon_5");
		icon_name_enum.Add("Icon_6");
		icon_name_enum.Add("Icon_7");
		icon_name_enum.Add("Icon_8");
		icon_name_enum.Add("Icon_9");

		// Maps the tapped button name to a lesson index: "Icon_4" gives 3. Unknown names give -1,
		// which the check below rejects along with indices past the lesson count.
		int tapObject = icon_name_enum.IndexOf(UIButton.current.name);

		List<TutorialLessonDataManager.LessonData> lessonData_list = TutorialLessonDataManager.I.GetLessonData();
		if(tapObject < 0 || tapObject >= lessonData_list.Count)
		{
			return;
		}
		TutorialLessonDataManager.LessonData lessonData = lessonData_list[tapObject];

		// UIの情報をセットアップ

		// アイコンをセットしてもらう
		GameObject charaIcon = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "CharaIcon");
		var charaSprite = GameUtility.FindChildComponent<UISprite>(charaIcon.gameObject, "Sprite");
		var charaTexture = GameUtility.FindChildComponent<UITexture>(charaIcon.gameObject, "Texture");

		// UIの情報をセットアップ
		GameObject conditionObj = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "ConditionLabel");
		// The "[000000]" prefix is an NGUI colour tag that renders the line in black.
		GameUtility.GetComponent<UILabel>(conditionObj).text = "[000000]" + lessonData.chara_serif;

		GameObject lessonObj = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "ClearLabel");
		GameUtility.GetComponent<UILabel>(lessonObj).text = lessonData.title;

		GameObject lessonDetailObj = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "ConditionDetailLabel");
		GameUtility.GetComponent<UILabel>(lessonDetailObj).text = lessonData.details;
		
		GameObject lessonGetItem = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "Footer/ItemLabel");
		GameUtility.GetComponent<UILabel>(lessonGetItem).text = lessonData.item_name;

		GameObject entryIcon = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "RewardIcon");
		var entrySprite = GameUtility.FindChildComponent<UISprite>(entryIcon.gameObject, "Sprite");
		var entryTexture = GameUtility.FindChildComponent<UITexture>(entryIcon.gameObject, "Texture");

		// Holds two ItemData entries, character first and reward second, in the same order as
		// sprite_array and texture_array below.
		List<GachaManager.ItemData> icon_item_data = new List<GachaManager.ItemData>();
		// キャラアイコン用の仮データを作る
		{
			GachaManager.ItemData item_data = new GachaManager.ItemData();
			item_data.m_chara_id = lessonData.m_chara_id;
			item_data.m_illustration_album_id = 1;
			icon_item_data.Add(item_data);
		}

		// アイテムアイコン用の仮データを作る
		{
			GachaManager.ItemData item_data = new GachaManager.ItemData();
			item_data.m_item_id = lessonData.m_item_id;
			item_data.m_avatar_item_id = lessonData.m_avatar_item_id;
			item_data.m_avatar_room_item_id = lessonData.m_avatar_room_item_id;
			item_data.appli_point = lessonData.appli_point;
			item_data.name = lessonData.item_name;
			item_data.category = lessonData.item_category_type;
			icon_item_data.Add( item_data );
		}
		var sprite_array = new UISprite[]{
			charaSprite, entrySprite
		};
		var texture_array = new UITexture[]{
			charaTexture, entryTexture
		};

		StartCoroutine(UIUtility.LoadItemImage(
			icon_item_data.Count,
			icon_item_data.ToArray(),
			texture_array,
			sprite_array,
			iconLoader,
			delegate() {
			}
		));

		// レッスン開始のボタンをセットアップする
		SetButton(lessonData, "LessonTopBtn");
		
		// レッスン開始のボタンをセットアップする
		SetButton(lessonData, "LessonTopOffBtn");
		
		// レッスン開始のボタンの場所にセレクタを移す
		if (lessonTopSelector == null)
		{
			// 初回はLessonTopButton下にあるセレクタを使用します
			lessonTopSelector = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, "LessonTopButtonSelector");
		}
		else
		{
			// 2回目以降は移動させたセレクタをお使いください
			lessonTopSelector = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, lessonTopSelector.name);
			// On a second or later tap the selector is found under its suffixed name and reset to
			// its base name. For example, "LessonTopButtonSelector_House" becomes
			// "LessonTopButtonSelector_Shop".
			lessonTopSelector.name = "LessonTopButtonSelector";
		}
		// 現在のセレクタに選択しているカードの名前とTutorialＩDをつなげて一意に識別できる名前にする
		lessonTopSelector.name += ("_"+lessonData.jump_to_ui_name);
		// Runs after the rename so the TutorialLock state follows the new name.
		lessonTopSelector.GetComponent<TutorialLock>().UpdateState();
		
		Popup3DAnimator animator = BiginnerLessonDetail.GetComponent<Popup3DAnimator>();
		if(animator != null){
			animator.showPopup(false);
		}
		// onJumpButton reads this to decide where to go.
		curLessonData = lessonData;
		SoundManager.I.PlaySound( SoundConfig.SE.seu02 );
	}

	private void SetButton( TutorialLessonDataManager.LessonData lessonData, string btnStr )
	{
		GameObject btnObj = GameUtility.FindChildGameObject(BiginnerLessonDetail.gameObject, btnStr);

		// 遷移先のラベルをボタンにセットアップする
		GameObject lessonTopLabel = GameUtility.FindChildGameObject(btnObj, "Label");
		// A lesson whose jump_to_scene_name is "UNKNOWN" shows "-" on its button instead of a
		// scene name.
		if (lessonData.jump_to_scene_name.Equals("UNKNOWN"))
		{
			GameUtility.GetComponent<UILabel>(lessonTopLabel).text = "-";
		}
		else
		{
			GameUtility.GetComponent<UILabel>(lessonTopLabel).text = lessonData.jump_to_scene_name;
		}
	}

	public void onJumpButton()
	{
		if (curLessonData == null)
		{
			return;
		}

		string ui_name = curLessonData.jump_to_ui_name;
		// Cleared before the jump, so a second press does nothing until another lesson is tapped.
		curLessonData = null;

		// An ui_name matching no case changes no scene, but both popups below are still hidden.
		switch( ui_name ) {
		case "DanceLesson":
			FadeController.loadBattleTopScene();
			break;
		case "AvatarGacha":
		case "PointGacha":
			FadeController.loadGachaScene();
			break;
		case "DevilChat":
			// DevilChat opens the house scene in House boot mode, while House opens it in Make
			// mode.
			HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
			FadeController.loadHouseScene();
			break;
		case "House":
			HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
			FadeController.loadHouseScene();
			break;
		case "Shop":
			// Shop opens through the Footer's shop button without a scene change, and only when a
			// Footer object exists.
			GameObject footer = GameUtility.FindGameObject("Footer");
			if(footer != null) {
				Footer footer_comp = GameUtility.GetComponent<Footer>(footer);
				footer_comp.OnSubMenuItemShopButton();
			}
			break;
		case "Story":
			FadeController.loadStroyScene();
			break;
		case "Closet":
			FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Closet, 0.3f );
			break;
		case "MyPage":
			FadeController.loadMyPageScene();
			break;
		}
		GameUtility.GetComponent<Popup3DAnimator>(BiginnerLessonDetail.gameObject).hidePopup();
		GameUtility.GetComponent<Popup3DAnimator>(BiginnerLessonInfo.gameObject).hidePopup();
    }
}
