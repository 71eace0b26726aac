/*
 * Runs the gacha reveal as a per-frame state machine in Update. OnEnable restarts it at Loading,
 * and Setting branches on GachaManager's direction status to the opening animation, a story scene
 * or the result list. Animation events such as OnGoScript move it out of the idle waits EndAnim
 * and EndNewAnim. New items get instantiated icons that OnDisable destroys. Finish hands over to
 * GachaController's result list and drops back to Wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaDirectionController : GachaBase
{
	/// <summary>
	/// Each value indexes aAnimationList, so this order must match the clip order in the Animation
	/// component.
	/// </summary>
	private enum EAnimationClip
	{
		Start,
		Star,
		EndRepeat,
		GachaEffect,
		Fadeout,
		Restart,
		NewDirection,
		NewDirectionRepeat,
		TapBtnLoop,
	};

	private enum EState
	{
		Wait,
		Loading,
		Setting,
		PlayStartAnim,
		EndAnim,
		WaitMaskFade,
		PlayScript,
		PlayRestartAnim,
		LoadNewItemIcon,
		PlayNewAnim,
		EndNewAnim,
		Finish,
	}

	public List<GameObject>	autoActiveOff       = new List<GameObject>();
	public List<UISimpleAnimation>    aCharmEffect        = null;
	public List<UISimpleAnimation>    aCharmEffectPremium = null;
	public List<GameObject>	aItemIcons			= null;
	public GameObject		getItemActionPrefab	= null;
	public GameObject		avatarBall			= null;
	public GameObject		interiorBall		= null;

	private GachaController	CGachaController	= null;
	private EState			eState				= EState.Wait;
	private List<string>	aAnimationList		= null;
	/// <summary>
	/// Icons instantiated in LoadNewItemIcon, hidden until PlayNewAnim shows them.
	/// </summary>
	private List<GameObject> newIcons           = new List<GameObject>();
	private ItemIconLoader	loadIcon			= null;
	/// <summary>
	/// The image coroutine's callback sets this to true, and PlayNewAnim waits on it.
	/// </summary>
	private bool			IsLoadNewItemIcon	{ get; set;			}

	//-------------------------

	protected override void Start() 
	{
		// UIの取得
		CGachaController = FindObjectOfType< GachaController >();

		// アニメーション情報の取得
		aAnimationList = GetAnimationList();

		// Both charm effect sets are started here, and OnPlayCharmEffect later activates one of
		// them.
		foreach(UISimpleAnimation v in aCharmEffect)
		{
			v.Start();
		}
		

		foreach(UISimpleAnimation v in aCharmEffectPremium)
		{
			v.Start();
		}
		

		// 親クラスのStartを叩く
		base.Start();
	}

	protected override void Update()
	{
		switch( eState )
		{
		case EState.Loading:
			// Loading lasts one frame: it starts the icon loader, and Setting waits for the loader
			// to finish.
			loadIcon = UIUtility.GetItemIconLoader();
			loadIcon.Load( null );
			eState = EState.Setting;
			break;
		case EState.Setting:
			if ( !loadIcon.IsFinish() )
			{
				break;
			}

			// The skip setting forces the story status, which bypasses the opening animation.
			if ( SaveData.I.skipGachaAnime )
			{
				GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eStory );
			}

			if ( GachaManager.I.GachaStatus.eStatus == (int)GachaManager.SGachaStatus.EDirectionStatus.eStory )
			{
				// Story status first checks the current item counter for a story, then checks for
				// new items, and otherwise goes straight to Finish.
				UIUtility.UnLockStoryGoToMyPageButton();

				// ストーリー確認
				if ( GachaManager.I.getResultStoryId( GachaManager.I.GachaStatus.targetItemCounter ) > 0 )
				{
					eState = EState.PlayScript;
				}
				else if ( GachaManager.I.getResultNewItemNum() > 0 )
				{
					eState = EState.PlayRestartAnim;
				}
				else
				{
					eState = EState.Finish;
				}
			}
			else if ( GachaManager.I.GachaStatus.eStatus == (int)GachaManager.SGachaStatus.EDirectionStatus.eStart )
			{
				CGachaController.GachaViewFadeIn( false, false, false );
				eState = EState.PlayStartAnim;
			}
			else
			{
				// オートスキップ
				eState = EState.Finish;
			}
			// Runs on every branch. The header and footer are hidden here because on the first
			// OnEnable, CGachaController was still null.
			RestartUi();
			CGachaController.GetHeader().gameObject.SetActive(false);
			CGachaController.GetFooter().gameObject.SetActive(false);

			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.gachaDirection.ToString(), GachaManager.I.GachaStatus.targetGachaId);

			break;
		case EState.PlayStartAnim:
			if ( !CGachaController.GachaViewIsFade() )
			{
				// Start plays while Star and TapBtnLoop blend in at full weight. EndAnim then
				// idles until the OnGoScript event.
				animation.Play(aAnimationList[(int)EAnimationClip.Start]);
				animation.Blend(aAnimationList[(int)EAnimationClip.Star], 1.0f);
				animation.Blend(aAnimationList[(int)EAnimationClip.TapBtnLoop], 1.0f);
				GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eBefore );
				eState = EState.EndAnim;
			}
			break;
		case EState.EndAnim:
			break ;
		case EState.WaitMaskFade:
			// Using return rather than break also skips base.Update while the fade-out clip plays.
			if ( animation.IsPlaying( aAnimationList[(int)EAnimationClip.Fadeout] ) )
			{
				return;
			}
			CGachaController.GachaViewFadeOut( false, true, false );
			eState = EState.PlayScript;
			break;
		case EState.PlayScript:
			// Waits for the view fade-out without calling base.Update.
			if ( CGachaController.GachaViewIsFade() )
			{
				return;
			}

			// スクリプト表示
			int count  = GachaManager.I.getResultStoryId( GachaManager.I.GachaStatus.targetItemCounter );
			if ( count > 0 )
			{
				// The counter advances before leaving, so the next story lookup uses the following
				// item.
				GachaManager.I.GachaStatus.targetItemCounter++;
				UIUtility.LockStoryGoToMyPageButton();
				GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eStory );

				//ストーリー移動
				Dictionary<string, object> dicStoryParam = new Dictionary<string, object>();

				{//ストーリー遷移情報
					//ストーリーID
					dicStoryParam["vid"]					= "0";
					dicStoryParam["story_type"]			= "3";
					dicStoryParam["scenario_id"]			= count;	//シナリオID
					dicStoryParam["sheet_number"]			= 1;
					dicStoryParam["first_name"]				= UserManager.I.Me.FirstName;
					dicStoryParam["last_name"]				= UserManager.I.Me.LastName;
					dicStoryParam["return_view_name"]		= "Gacha";
				}//ストーリー遷移情報
					
				// The parameters are stored as JSON under Story in PermanentMemory before the
				// scene load.
				string strScenarioSpecifyArgument = Util.MiniJson.Serialize(dicStoryParam);
				PermanentMemory.Singleton().Set("Story", strScenarioSpecifyArgument);

				//ストーリー移動
				GameSceneController.loadScene(GameScene.EScene.Story);
				// Dispose sets Wait, so Update does nothing more while the scene changes.
				Dispose();
			}
			else
			{
				eState = EState.PlayRestartAnim;
			}
			break;
		case EState.PlayRestartAnim:
			// Also waits for the icon loader started in Loading.
			if ( !loadIcon.IsFinish() )
			{
				break;
			}

			{
				//レア演出
				int newCount = GachaManager.I.getResultNewItemNum();
				if ( newCount > 0 )
				{
					RestartUi();
					animation.Play(aAnimationList[(int)EAnimationClip.Restart]);
					eState = EState.LoadNewItemIcon;
				}
				else
				{
					// オートスキップ
					GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eAfter );
					eState = EState.Finish;
				}
			}
			break;
		case EState.LoadNewItemIcon:
			{
				List<GachaManager.ItemData> itemList = GachaManager.I.getResultNewItemList();
				int itemNum = itemList.Count;
				if ( itemNum > 0 )
				{
					// The icon group is chosen by count: three new items use aItemIcons[2], so
					// aItemIcons needs at least itemNum entries.
					int idx = itemNum - 1;
					aItemIcons[idx].SetActive( true );
					UITexture[] texture = new UITexture[itemNum];
					UISprite[] sprite = new UISprite[itemNum];
					int iCount = 0;
					// Each direct child of the group gets one prefab instance. The texture and
					// sprite arrays hold itemNum slots, so the group needs no more than itemNum
					// children.
					foreach ( Transform child in aItemIcons[idx].GetComponentInChildren<Transform>() )
					{
						GameObject newItem = Instantiate( getItemActionPrefab ) as GameObject;
						UITexture newTexture = GameUtility.FindChildComponent<UITexture>( newItem ,"DecoGachaGetItemIcon/Texture");
						UISprite newSprite   = GameUtility.FindChildComponent<UISprite>( newItem ,"DecoGachaGetItemIcon/Sprite");
						
						texture[iCount] = newTexture;
						sprite[iCount] = newSprite;
						GameUtility.AddChild( newItem , child.gameObject );
						// Instances stay hidden until PlayNewAnim activates them all at once.
						newItem.SetActive( false );
						newIcons.Add( newItem );

						iCount++;
					}


					// Cleared before the coroutine starts, so PlayNewAnim waits for this load's
					// callback.
					IsLoadNewItemIcon = false;

					StartCoroutine( UIUtility.LoadItemImage( itemNum, itemList.ToArray(), texture, sprite, loadIcon,
							() => { IsLoadNewItemIcon = true; }) );
					eState = EState.PlayNewAnim;
				}
				else
				{
					eState = EState.Finish;
				}
			}
			break;
		case EState.PlayNewAnim:
			// Icons are revealed only after both the Restart clip and the image load have
			// finished.
			if ( animation.IsPlaying( aAnimationList[(int)EAnimationClip.Restart] ) )
			{
				break;
			}

			if(!IsLoadNewItemIcon)
			{
				break;
			}

			CGachaController.GachaViewFadeIn( false, false, false );
			newIcons.ForEach( icon => icon.SetActive( true ) );
			animation.Play( aAnimationList[(int)EAnimationClip.NewDirection] );
			GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eAfter );
			eState = EState.EndNewAnim;
			break;
		// Idles until OnGoScript moves to Finish.
		case EState.EndNewAnim:
			break ;
		// ChangeGetList calls Dispose, which sets Wait, so Finish runs for one frame before the
		// status becomes eGetShow.
		case EState.Finish:
			// リザルト表示
			ChangeGetList();
			// 演出終わったよ
			GachaManager.I.GachaStatus.SetStatus( GachaManager.SGachaStatus.EDirectionStatus.eGetShow );

			break;
		default:
			break;
		}
		base.Update();
	}

	protected override void OnEnable()
	{
		// Every enable restarts at Loading. Unity calls OnEnable before Start, so on the first
		// enable CGachaController is null and Setting hides the header and footer instead.
		eState = EState.Loading;
		if(CGachaController != null)
		{
			Header header = CGachaController.GetHeader();
			Footer footer = CGachaController.GetFooter();

			if(header != null)
			{
				header.gameObject.SetActive(false);
			}
			if(footer != null)
			{
				footer.gameObject.SetActive(false);
			}
		}
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		// Resets to Wait and shows the header and footer again, undoing OnEnable.
		eState = EState.Wait;
		// Icons made in LoadNewItemIcon are destroyed and the list is cleared.
		foreach ( GameObject icon in newIcons )
		{
			Destroy( icon );
		}
		newIcons.Clear();
		if(CGachaController != null)
		{
			Header header = CGachaController.GetHeader();
			Footer footer = CGachaController.GetFooter();

			if(header != null)
			{
				header.gameObject.SetActive(true);
			}
			if(footer != null)
			{
				footer.gameObject.SetActive(true);
			}
		}

		// 親クラスのOnDisableを叩く
		base.OnDisable();
	}

	//--------------------
	//  アニメから呼ばれる処理（UI）
	//--------------------

	public void OnGoScript()
	{
		// From EndAnim, it blends in the fade-out and waits for it. From EndNewAnim, it finishes.
		// In any other state, it does nothing.
		if ( eState == EState.EndAnim )
		{
			animation.Blend(aAnimationList[(int)EAnimationClip.Fadeout], 1.0f);
			eState = EState.WaitMaskFade;
		}
		else if ( eState == EState.EndNewAnim )
		{
			eState = EState.Finish;
		}
	}

	public void OnPlayEndRepeat()
	{
		animation.Blend(aAnimationList[(int)EAnimationClip.EndRepeat], 1.0f);
	}

	public void OnPlayGachaEffect()
	{
		animation.Blend(aAnimationList[(int)EAnimationClip.GachaEffect], 1.0f);
	}

	public void OnPlayCharmEffect()
	{
		bool isPremium = false;
		// During the opening animation, isPremium stays false, so the normal set plays.
		if ( eState != EState.EndAnim )
		{
			List<GachaManager.ItemData> newLists = GachaManager.I.getResultNewItemList();
			// For new items [normal, premium], the loop ends true at the premium item. With no new
			// items, it stays false.
			foreach ( GachaManager.ItemData data in newLists )
			{
				// Stops at the first premium item; otherwise isPremium holds the result for the last
				// item only.
				isPremium = data.rare == (int)GachaManager.EItemRarity.ePremiume;
				if ( isPremium )
				{
					//早送りで低レアは今流しているのか判定できないので即封印はしていません。
					break;
				}
			}
		}

		// The two sets are exclusive: one is activated and played, and the other is deactivated.
		foreach(UISimpleAnimation v in aCharmEffectPremium)
		{
			if( isPremium )
			{
				v.gameObject.SetActive(true);
				v.IsFirstPlayTakeOver = true;
				v.Play();
			}
			else
			{
				v.gameObject.SetActive(false);
			}
		}

		foreach(UISimpleAnimation v in aCharmEffect)
		{
			if( !isPremium )
			{
				v.gameObject.SetActive(true);
				v.IsFirstPlayTakeOver = true;
				v.Play();
			}
			else
			{
				v.gameObject.SetActive(false);
			}
		}
	}

	public void OnPlayNewIcon()
	{
		// Uses the same count-based group as LoadNewItemIcon, so newCount must be at least 1.
		int newCount = GachaManager.I.getResultNewItemNum();

		// 再生位置をそろえて、セットで少量のアタッチのため使用
		foreach ( Animation anim in aItemIcons[newCount - 1].GetComponentInChildren<Animation>() )
		{
			anim.Play();
		}
	}

	public void OnPlayNewEndRepeat()
	{
		animation.Blend(aAnimationList[(int)EAnimationClip.NewDirectionRepeat], 1.0f);
	}

	public void OnSetBallActive()
	{
		GachaManager.GachaListData.GachaData targetGachaData = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		// Series type 1 selects interiorBall, while series type 3 decides by charge_type 1. For
		// example, series 3 with charge 2 gives false, so avatarBall is shown.
		bool avater = targetGachaData.series_type == 1;
		bool dressup = targetGachaData.series_type == 3;
		avater = dressup ? targetGachaData.charge_type == 1 : avater;
		avatarBall.SetActive( !avater );
		interiorBall.SetActive( avater );
	}

	//--------------------

	void Dispose()
	{
		eState = EState.Wait;
	}

	/// <summary>リストの切り替え</summary>
	private void ChangeGetList()
	{
		CGachaController.OnChangeGetList();

		Dispose();
	}

	/// <summary>アニメーションの取得</summary>
	private List<string> GetAnimationList()
	{
		List<string> animList = new List< string >();
		// Enumerating the Animation component yields its AnimationStates, and their names form the
		// list that EAnimationClip indexes.
		foreach(AnimationState st in animation)
		{
			animList.Add(st.name);
		}
		return animList;
	}

	private void RestartUi()
	{
		// GetComponentInChildren<Transform> returns this object's own transform, so the loop walks
		// its direct children. The check skips the object itself.
		foreach(Transform child in gameObject.GetComponentInChildren<Transform>())
		{
			if(this.gameObject.transform != child)
			{
				child.gameObject.SetActive(false);
			}
		}
		foreach(GameObject ao in autoActiveOff)
		{
			ao.SetActive(false);
		}

		foreach(GameObject ao in aItemIcons)
		{
			ao.SetActive(false);
		}
	}
}
