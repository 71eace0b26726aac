/*
 * Runs the login bonus presentation as a per-frame state machine. On enable it waits until the
 * server check has completed (IsConnect). It then loads one background texture per bonus plus the
 * item icons, and builds a reward popup and one sheet per bonus. After Run is called it shows each
 * bonus in turn: an optional story, the sheet and day animations, then the popup. Closing the
 * popup advances LoginBonusManager.Status.listCounter, which either moves on to the next bonus or
 * clears the manager's data and tears everything down. All bonus data and progress live in the
 * LoginBonusManager singleton, so that state outlives this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LoginBonus : UnitBehaviour
{
	// ----- インスペクタ上設定可能変数 -------------------------------------
	public GameObject scriptBlock;
	public GameObject loginBonusBeginnerPrefub;
	public GameObject loginBonusDefaultPrefub;
	public GameObject loginBonusPopupPrefub;

	// ----- 定数 -------------------------------------
	private const string itemGetPopupPrefabName = "ItemGetPopup";
	private const string beginnerBonusSheetPrefabName = "LoginBonus7days";
	private const string normalBonusSheetPrefabName = "LoginBonus15days";

	// ----- データ変数 ------------------------------

	// ----- 画像データ -------------------------------
	Texture2D[] backgroundTex2d = null;

	// ----- 制御用 -------------------------------
	private bool isReady = false;
	/// <summary>
	/// bonus_num is filled in by LoginBonusManager.SetLoginBonusData and reset to 0 by its clear.
	/// </summary>
	public bool IsLoginBonus { get { return ( LoginBonusManager.I.Data.bonus_num > 0 ); } }
	public bool IsReady { get { return isReady; } private set { isReady = value; } }

	private bool isRunning = false;
	public bool IsRunning { get { return isRunning; } private set { isRunning = value; } }
	public bool IsFinish { get { return !IsRunning; } }
	/// <summary>
	/// Backed by the singleton's status rather than by this object, so the flag is still set when
	/// this component is created again, for example in Awake.
	/// </summary>
	private bool IsScript { get { return LoginBonusManager.I.Status.isPlayScript; } set { LoginBonusManager.I.Status.isPlayScript = value; } }

	private bool IsConnect { get; set; }
	public bool IsSetting { get { return _IsSetting; } }

	/// <summary>
	/// The Wait state does nothing. The machine leaves it only when another method sets a new
	/// state: OnEnable and Initialize set Load, and OnClosePopup sets EndGetBonus.
	/// </summary>
	enum ESubState
	{
		Wait,
		Run,
		StartConnect,
		EndConnect,
		Load,
		WaitLoad,
		Setting,

		StartScript,
		EndScript,
		StartBonusSheet,
		RunBonusSheet,
		EndBonusSheet,
		StartGetBonus,
		EndGetBonus,

		Exit,
	}

	/// <summary>
	/// Pairs a sheet's GameObject with its animation list. Copying the struct out of bonusSheets
	/// still refers to the same scene objects.
	/// </summary>
	private struct SSheetUI
	{
		public GameObject obj;
		public UISimpleAnimationList anim;
	};

	/// <summary>
	/// Filled in CreateUi in the same order as bonus_list, so targetSheetIdx indexes both lists.
	/// </summary>
	private List< SSheetUI >	bonusSheets = new List< SSheetUI >();
	private ESubState			eSubState;
	private ApiRequest			apiRequest;
	private GameObject			popupObject;
	private UIStartEndAnimation	popupAnime;
	private int					targetSheetIdx;
	private ItemIconLoader		loadIcon;

	private bool				_IsSetting = false;

	protected override void Awake()
	{
		// When the flag is still set, the "StoryLoad" memory entry is cleared and the flag is
		// reset before the base Awake runs.
		if(IsScript)
		{
			PermanentMemory.Singleton( ).Clear( "StoryLoad" );
			IsScript = false;
		}

		base.Awake();
	}

	protected override void Start()
	{
		// Unity calls Start after the first OnEnable, so this replaces the Load state that
		// OnEnable set. On first activation nothing loads until Initialize, or a later OnEnable,
		// sets Load again.
		eSubState = ESubState.Wait;
		base.Start();
	}

	protected override void Update()
	{
		switch( eSubState )
		{
			case ESubState.Wait:
				{
				}
				break;

			case ESubState.Run:
				{
					// Requires both Run to have been called and _IsSetting to be true. _IsSetting
					// is set only by the image-load callback passed in CreateUi.
					if( IsRunning && IsSetting )
					{
						eSubState = ESubState.StartScript;
					}
				}
				break;


			case ESubState.Load:
				{
					// This break leaves the switch, so base.Update still runs while the component
					// waits for the connection.
					if( !IsConnect )
					{
						break;
					}
					eSubState = Load();
				}
				break;

			case ESubState.WaitLoad:
				{
					eSubState = WaitLoad();
				}
				break;

			case ESubState.Setting:
				{
					CreateUi();
					IsReady = true;

					eSubState = ESubState.Run;
				}
				break;

			case ESubState.StartScript:
			{
				// ストーリーファイルがあればストーリー再生
				if(IsScript)
				{
					_ExecScript( );
					LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].script_file_name = 0;
					eSubState = ESubState.Wait;
				}
				else
				{
					eSubState = ESubState.EndScript;
				}
			}
			break;

			case ESubState.EndScript:
			{
				SSheetUI ui = bonusSheets[ targetSheetIdx ];
				ui.obj.SetActive( true );
				eSubState = ESubState.StartBonusSheet;
			}
			break;

			case ESubState.StartBonusSheet:
				{
					SSheetUI ui = bonusSheets[ targetSheetIdx ];
					// Animation 0 of the sheet plays first; the day-specific animation waits until
					// it has finished.
					ui.anim.StartAnime( 0 );
					eSubState = ESubState.RunBonusSheet;
				}
				break;

			case ESubState.RunBonusSheet:
				{
					SSheetUI ui = bonusSheets[ targetSheetIdx ];
					if( !ui.anim.IsPlay() )
					{
						_PlayDayAnim();
						eSubState = ESubState.EndBonusSheet;
					}
				}
				break;

			case ESubState.EndBonusSheet:
				{
					SSheetUI ui = bonusSheets[ targetSheetIdx ];
					if( !ui.anim.IsPlay() )
					{
						bonusSheets[ targetSheetIdx ].obj.SetActive( false );
						eSubState = ESubState.StartGetBonus;
					}
				}
				break;

			case ESubState.StartGetBonus:
				{
					// The machine stays in Wait until the popup's button calls OnClosePopup.
					GameUtility.PlayUIStartAnime( popupAnime );
					eSubState = ESubState.Wait;
				}
				break;

			case ESubState.EndGetBonus:
				{
					if( !GameUtility.IsPlayUIAnime( popupAnime ) )
					{
						// Example: with bonus_num 2, the counter goes 0→1 and 2 > 1, so the second
						// bonus plays with targetSheetIdx 1. At the next close the counter becomes
						// 2, so data and status are cleared and the machine exits.
						LoginBonusManager.I.Status.listCounter++;
						if( IsLoginBonus && LoginBonusManager.I.Data.bonus_num > LoginBonusManager.I.Status.listCounter )
						{
							targetSheetIdx = LoginBonusManager.I.Status.listCounter;
							SetPopupIcon();
							IsScript = ( LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].script_file_name > 0 );
							eSubState = ESubState.StartScript;
						}
						else
						{
							LoginBonusManager.I.Data.clear( );
							LoginBonusManager.I.Status.clear( );
							eSubState = ESubState.Exit;
						}
					}
				}
				break;

			case ESubState.Exit:
				{
					eSubState = ESubState.Wait;
					Dispose();
				}
				break;
		}
		base.Update();
	}

	/// <summary>
	/// Every activation restarts at Load, which then waits for IsConnect.
	/// </summary>
	protected override void OnEnable()
	{
		eSubState = ESubState.Load;
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		Dispose();
		base.OnDisable();
	}

	public override void PreRequest( ApiRequest request )
	{
		apiRequest = request;
		// If bonuses remain unplayed (listCounter < bonus_num), the server check is skipped and
		// IsConnect is set at once. Otherwise the check_loginbonus pre-request is queued, and
		// IsConnect waits for OnRequestCompleted.
		if( IsLoginBonus && LoginBonusManager.I.Data.bonus_num > LoginBonusManager.I.Status.listCounter )
		{
			IsScript = ( LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].script_file_name > 0 );
			IsConnect = true;
			return;
		}

		apiRequest.AddPreRequest( "/user/social/check_loginbonus", null );
		apiRequest = request;
	}

	public override void OnRequestCompleted()
	{
		if( IsLoginBonus )
		{
			IsScript = ( LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].script_file_name > 0 );
		}
		// Setting IsConnect releases the Load state.
		IsConnect = true;
	}

	private void OnClosePopup()
	{
		GameUtility.PlayUIEndAnime( popupAnime );
		eSubState = ESubState.EndGetBonus;
	}

	public void Run()
	{
		IsRunning = true;
		scriptBlock.SetActive( true );
		// Starting from listCounter means bonuses already advanced past are not shown again.
		targetSheetIdx = LoginBonusManager.I.Status.listCounter;
	}

	public void Initialize()
	{
		eSubState = ESubState.Load;
	}

	/// <summary>
	/// Called both from the Exit state and from OnDisable.
	/// </summary>
	private void Dispose()
	{
		DeleteUi();
		IsRunning = false;
		IsReady = false;
		scriptBlock.SetActive( false );
		eSubState = ESubState.Wait;
	}

	/// <summary>
	/// Starts the icon loader and one image coroutine per bonus, then moves to WaitLoad. If there
	/// is no data or no bonus, it goes straight to Exit.
	/// </summary>
	private ESubState Load()
	{
		LoginBonusManager.LoginBonusData data = LoginBonusManager.I.Data;
		if( data != null && IsLoginBonus )
		{
			// 画像をロード //
			loadIcon = UIUtility.GetItemIconLoader();
			loadIcon.Load( null );

			// ログインボーナス画像生成 //
			backgroundTex2d = new Texture2D[ data.bonus_num ];
			for(int i =0; i < data.bonus_num; ++i)
			{
				// The index arrives as key from LoadImageCb rather than being captured from i.
				// Keys beyond the array's length are ignored.
				Action< Texture2D, int > texCb = delegate( Texture2D loadTex, int key )
				{
					if( backgroundTex2d.Length <= key ) { return; }
					backgroundTex2d[key] = loadTex;
				};
				StartCoroutine( UIUtility.LoadImageCb( data.bonus_list[i].sheet_file_path, texCb, i ) );
			}

			return ESubState.WaitLoad;
		}

		return ESubState.Exit;
	}

	/// <summary>
	/// The machine stays here until the icon loader reports finished and every background slot
	/// holds a texture. A texture that never arrives keeps it waiting.
	/// </summary>
	private ESubState WaitLoad()
	{
		if( !loadIcon.IsFinish() )
		{
			return ESubState.WaitLoad;
		}

		foreach( Texture2D tex in backgroundTex2d )
		{
			if( tex == null )
			{
				return ESubState.WaitLoad;
			}
		}
		return ESubState.Setting;
	}

	/// <summary>
	/// login_count is a 1-based day and logindaycount is the matching item index. With login_count
	/// 3 and bonus_item_num 7, items 2 and 3 fill the now and next slots and num is 2. With
	/// login_count 7 only item 6 is shown, the next panel is hidden and the completion panel
	/// appears.
	/// </summary>
	private void SetPopupIcon()
	{
		LoginBonusManager.LoginBonusData.LoginBonusList targetSheet = LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ];
		int logincount = targetSheet.login_count;
		ItemGetPopup popupComp = popupObject.GetComponent< ItemGetPopup >();

		// 7日目ボーナス用
		if( popupComp.beginnerIcon != null )
		{
			popupComp.beginnerIcon.SetActive( ( targetSheet.login_bonus_type == (int)LoginBonusManager.ELoginType.eBeginner ) );
		}

		int logindaycount = logincount - 1;
		popupComp.dayLabel.text	= string.Format("ログインボーナス{0}日目",logincount);

		UITexture[]	targetIconTex		= new UITexture[] { popupComp.newItemTex,	popupComp.nextItemTex };
		UISprite[]	targetIconSprite	= new UISprite[]  { popupComp.newItemSprite,popupComp.nextItemSprite };
		GachaManager.ItemData[] getList	= new GachaManager.ItemData[2];
		int num = 0;

		if( logincount >= targetSheet.bonus_item_num )
		{
			// もうボーナスが先がなければ次のアイテムが無いように見せる
			popupComp.nowItemLabel.text = string.Format( "[FF1493]{0}[-]", targetSheet.bonus_item_list[ logindaycount ].name );
			popupComp.nextItemPanel.SetActive( false );
			popupComp.compPanel.gameObject.SetActive( true );
			LoginBonusManager.LoginBonusData.LoginBonusList.ItemList data = targetSheet.bonus_item_list[ logindaycount ];
			GachaManager.ItemData itemData		= new GachaManager.ItemData ();
			itemData.m_item_id						= data.m_item_id;
			itemData.m_avatar_item_id				= data.m_avatar_item_id;
			itemData.m_avatar_room_item_id			= data.m_avatar_room_item_id;
			itemData.appli_point					= data.appli_point;
			itemData.image_file_name				= data.item_file_name;
			itemData.category						= data.item_category_type;

			getList[ 0 ] = itemData;
			num = 1;
		}
		else
		{
			// 今回あたるアイテムとの次にあたるアイテムが教えられるように設定
			popupComp.nowItemLabel.text		= string.Format( "[FF1493]{0}[-]", targetSheet.bonus_item_list[ logindaycount ].name );
			popupComp.nextItemLabel.text	= string.Format( "[FF1493]{0}[-]", targetSheet.bonus_item_list[ logindaycount + 1 ].name );
			popupComp.nextItemPanel.SetActive( true );
			popupComp.compPanel.gameObject.SetActive( false );
			
			LoginBonusManager.LoginBonusData.LoginBonusList.ItemList[] tList = new LoginBonusManager.LoginBonusData.LoginBonusList.ItemList[] {
				targetSheet.bonus_item_list[ logindaycount ],
				targetSheet.bonus_item_list[ logindaycount + 1 ],
			};
			for( int i = 0; i < 2; ++i )
			{
				GachaManager.ItemData itemData	= new GachaManager.ItemData ();
				itemData.m_item_id				= tList[ i ].m_item_id;
				itemData.m_avatar_item_id		= tList[ i ].m_avatar_item_id;
				itemData.m_avatar_room_item_id	= tList[ i ].m_avatar_room_item_id;
				itemData.appli_point			= tList[ i ].appli_point;
				itemData.image_file_name		= tList[ i ].item_file_name;
				itemData.category				= tList[ i ].item_category_type;

				getList[ i ] = itemData;
			}
			num = 2;
		}
		// Only the first num entries of getList and of the two slot arrays are used.
		StartCoroutine( UIUtility.LoadItemImage( num, getList, targetIconTex, targetIconSprite, loadIcon, null ) );
	}

	private void _PlayDayAnim()
	{
		// もしメモリにあるのだが、なんらかのバグで数が足りない場合はとりあえずカンスト時の数に調整する
		SSheetUI ui = bonusSheets[ targetSheetIdx ];
		// Example: with 8 animations and login_count 10, login_count is rewritten in the manager's
		// data as 7, the last valid animation index, which is then played.
		if( ui.anim.GetAnimeCount( ) < LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].login_count )
		{
			LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].login_count = ( bonusSheets[ targetSheetIdx ].anim.GetAnimeCount( ) - 1 );
		}
		bonusSheets[ targetSheetIdx ].anim.StartAnime( LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ].login_count );
	}

	private void _ExecScript()
	{
		LoginBonusManager.LoginBonusData.LoginBonusList data = LoginBonusManager.I.Data.bonus_list[ targetSheetIdx ];
		// These parameters are serialized to JSON under the "Story" key of PermanentMemory, then
		// the Story scene is faded in over 0.3 seconds.
		Dictionary< string , object > StoryLoad	= new Dictionary<string, object>();
		StoryLoad["vid"]					= "0";
		StoryLoad["story_type"]			= "3";
		StoryLoad["scenario_id"]			= data.script_file_name;
		StoryLoad["sheet_number"]			= 1;
		StoryLoad["first_name"]				= UserManager.I.Me.FirstName;
		StoryLoad["last_name"]				= UserManager.I.Me.LastName;
		StoryLoad["return_view_name"]		= "MyPage";
		string json = Util.MiniJson.Serialize( StoryLoad );
		PermanentMemory.Singleton().Set( "Story", json );
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Story , 0.3f , true);
	}

	private void CreateUi()
	{
		LoginBonusManager.LoginBonusData data = LoginBonusManager.I.Data;
		if( data == null ) { return; }

		GameObject uiRoot = GameObject.Find( "UI Root" );

		// ポップアップ生成 //
		popupObject = Instantiate( loginBonusPopupPrefub ) as GameObject;
		GameUtility.AddChild( popupObject, uiRoot );
		popupAnime = popupObject.GetComponent< UIStartEndAnimation >();

		EventDelegate.Add( popupObject.GetComponentInChildren< UIButton >().onClick, OnClosePopup );

		// Must run after popupObject is created, because SetPopupIcon reads its ItemGetPopup
		// component.
		SetPopupIcon();

		// ログインボーナス画像生成 //
		for(int i =0; i < data.bonus_num; ++i)
		{
			GameObject sheetObj;

			// Beginner bonuses use the beginner prefab; any other type uses the default prefab.
			if(data.bonus_list[i].login_bonus_type != (int)LoginBonusManager.ELoginType.eBeginner)
			{
				sheetObj = Instantiate( loginBonusDefaultPrefub ) as GameObject;
			}
			else
			{
				sheetObj = Instantiate( loginBonusBeginnerPrefub ) as GameObject;
			}
			GameUtility.AddChild( sheetObj, uiRoot );

			// ログインボーナスシートに背景、アイコン設定 //
			LoginBonusSetting comp = sheetObj.GetComponent< LoginBonusSetting >();

			// 背景を入れる
			comp.backgroundTex.mainTexture = backgroundTex2d[ i ];
			comp.backgroundTex.MakePixelPerfect();

			int counter = 0;
			foreach( GameObject obj in comp.aGetIcon )
			{
				// The first login_count-1 get-icons are shown. With login_count 3, icons 0 and 1
				// are active and the rest are hidden.
				if( counter >= data.bonus_list[ i ].login_count-1 )
				{
					obj.SetActive( false );
				}
				else
				{
					obj.SetActive( true );
				}
				++counter;
			}

			// アイコン画像をロード
			int numIcon = comp.aItemIconTex.Count;
			// Caps bonus_item_num in the manager's data to the number of icon slots on the sheet.
			if(numIcon < data.bonus_list[i].bonus_item_num)
			{
				data.bonus_list[i].bonus_item_num = numIcon;
			}

			List< GachaManager.ItemData > getList = new List<GachaManager.ItemData>();
			counter = 0;
			foreach(LoginBonusManager.LoginBonusData.LoginBonusList.ItemList itemData in data.bonus_list[i].bonus_item_list)
			{
				GachaManager.ItemData itData		= new GachaManager.ItemData();
				itData.m_item_id					= itemData.m_item_id;
				itData.m_avatar_item_id				= itemData.m_avatar_item_id;
				itData.m_avatar_room_item_id		= itemData.m_avatar_room_item_id;
				itData.image_file_name				= itemData.item_file_name;
				itData.appli_point					= itemData.appli_point;
				itData.category						= itemData.item_category_type;
				getList.Add( itData );

				++counter;
				if(numIcon <= counter)
				{
					break;
				}
			}
			// Cleared before each sheet's image load. The completion callback is the only code
			// that sets it back to true.
			_IsSetting = false;
			StartCoroutine( UIUtility.LoadItemImage( numIcon, getList.ToArray(), comp.aItemIconTex.ToArray(), comp.aItemIconSprite.ToArray(), loadIcon, () => { _IsSetting = true; } ) );

			// ログインボーナスシートにアニメーションスクリプトを設定
			SSheetUI sData;
			sData.obj = sheetObj;
			sData.anim = sheetObj.GetComponent< UISimpleAnimationList >();

			sData.anim.Start();
			bonusSheets.Add( sData );
		}
	}

	private void DeleteUi()
	{
		// Emptying the list makes the next CreateUi rebuild sheets from index 0, in step with
		// bonus_list.
		bonusSheets.Clear();
	}
}
