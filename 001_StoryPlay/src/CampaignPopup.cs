/*
 * Shows the campaign reward popups for the data stored in CampaignManager, one after another,
 * through a state machine that Update advances. Run shows the blocker and loading icon and moves
 * to eLoad. When the icon loader is ready, LoadImage starts the image loads. The hunt point popup,
 * then each campaign bonus popup, then each point bonus popup is created, shown, and waited on
 * until the popup object becomes inactive. bHantImage, bBonusImage and bPointImage hold every Init
 * state back until all images are in, and the two counters step through the reward lists one popup
 * per pass. In eFinish the earned reward data is cleared from CampaignManager, and IsFinish
 * reports true.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CampaignPopup : UnitBehaviour
{
	/// <summary>
	/// States run in the declared order, except that a group whose list is empty is skipped, and a
	/// wait state loops back to its Init state while items remain.
	/// </summary>
	enum EState
	{
		eWait,									// 準備中
		eLoad,									// ロード処理
		eInitHantPopup,							// ハントポイントの演出ポップアップ初期化
		ePlayHantPopup,							// ハントポイントの演出ポップアップ表示
		eWaitHantPopup,							// ハントポイントの演出ポップアップ操作待ち
		eInitCampaignPopup,						// キャンペーン報酬の演出ポップアップ初期化
		ePlayCampaignPopup,						// キャンペーン報酬の演出ポップアップ表示
		eWaitCampaignPopup,						// キャンペーン報酬の演出ポップアップ操作待ち
		eInitPointPopup,						// ポイント報酬の演出ポップアップ初期化
		ePlayPointPopup,						// ポイント報酬の演出ポップアップ表示
		eWaitPointPopup,						// ポイント報酬の演出ポップアップ操作待ち
		eFinish,								// 次へ
	}
	
	/// <summary>
	/// Starts as eWait, where Update does nothing until Run is called.
	/// </summary>
	private EState state;
	private GameObject popupInstance;
	private ItemIconLoader loadIcon;
	
	private Texture2D hantPtIconTex = null;
	
	/// <summary>
	/// Holds one texture and one sprite per campaign bonus, in the same order as
	/// campaign_bonus_list. bonusItemCount is the index of the next bonus to show.
	/// </summary>
	private List<UITexture> bonusItemTextureList = null;
	private List<UISprite>  bonusItemSpriteList = null;
	private int bonusItemCount = 0;
	
	/// <summary>
	/// Same layout as the bonus lists, but for point_bonus_list, with pointItemCount as its index.
	/// </summary>
	private List<UITexture> pointItemTextureList = null;
	private List<UISprite>  pointItemSpriteList = null;
	private int pointItemCount = 0;
	
	/// <summary>
	/// Each flag is set when its image group has loaded, or immediately when the group has nothing
	/// to load. IsLoading stays true until all three are set.
	/// </summary>
	private bool bHantImage = false;
	private bool bBonusImage = false;
	private bool bPointImage = false;


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// アイテムのアイコン処理の初期化
		loadIcon = UIUtility.GetItemIconLoader();
		// eLoad waits for this loader's IsFinish before LoadImage runs.
		loadIcon.Load(null);
		state = EState.eWait;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// 更新関数.
	/// </summary>
	protected override void Update()
	{
		base.Update();		
		switch (state)
		{
		case EState.eLoad:
			if (loadIcon.IsFinish() == false)
			{
				break;
			}
			LoadImage();
			state = EState.eInitHantPopup;
			break;
			
		case EState.eInitHantPopup:
			// Icons can still be loading here, so the first popup waits for all three image flags.
			if( IsLoading() )
			{
				break;
			}
			// 見かけ上のポップアップの読み込み処理の後に
			// 本当に読み込んだ時間を稼ぐ
			UIUtility.HideBlocker();
			LoadingIconManager.I.HideLoadingIconAnime();
			// No null check is needed: LoadImage lets the flow reach this point only when
			// IsCampaignGetItem was true, so the data is present.
			if (CampaignManager.I.GetCampaignItemData.earn_hunt_item_score == 0)
			{
				state = EState.eInitCampaignPopup;
				break;
			}
			// Every popup group stores its popup in popupInstance, and each wait state watches
			// that object's activeSelf to detect when the popup is closed.
			CreateHantPopup();
			state = EState.ePlayHantPopup;
			break;
			
		case EState.ePlayHantPopup:
			this.ShowHantPopup();
			state = EState.eWaitHantPopup;
			break;

		case EState.eWaitHantPopup:
			// ポップアップが閉じたらキャンペーン報酬演出へ
			if (this.popupInstance.activeSelf)
			{
				break;
			}
			this.state = EState.eInitCampaignPopup;
			break;

		case EState.eInitCampaignPopup:
			if( IsLoading() )
			{
				break;
			}
			if (CampaignManager.I.GetCampaignItemData.campaign_bonus_list.Count == 0)
			{
				state = EState.eInitPointPopup;
				break;
			}
			CreateCampaignPopup();
			state = EState.ePlayCampaignPopup;
			break;
			
		case EState.ePlayCampaignPopup:
			this.ShowCampaignPopup();
			state = EState.eWaitCampaignPopup;
			break;

		case EState.eWaitCampaignPopup:
			// ポップアップが閉じたら次の演出へ
			if (this.popupInstance.activeSelf)
			{
				break;
			}
			// ShowCampaignPopup has already advanced bonusItemCount. With three bonuses the flow
			// returns to eInitCampaignPopup after the first and second popups (3 > 1, 3 > 2) and
			// moves on after the third (3 > 3 is false).
			this.state = (this.bonusItemTextureList.Count > this.bonusItemCount)? EState.eInitCampaignPopup : EState.eInitPointPopup;
			break;
			
		case EState.eInitPointPopup:
			if( IsLoading() )
			{
				break;
			}
			if (CampaignManager.I.GetCampaignItemData.point_bonus_list.Count == 0)
			{
				state = EState.eFinish;
				break;
			}
			this.CreatePointPopup();
			state = EState.ePlayPointPopup;
			break;
			
		case EState.ePlayPointPopup:
			this.ShowPointPopup();
			state = EState.eWaitPointPopup;
			break;

		case EState.eWaitPointPopup:
			// ポップアップが閉じたら次の演出へ
			if (this.popupInstance.activeSelf)
			{
				break;
			}
			// Uses the same counting as the bonus popups: the loop ends once pointItemCount
			// reaches the number of point rewards.
			this.state = (this.pointItemTextureList.Count > this.pointItemCount)? EState.eInitPointPopup : EState.eFinish;
			break;

		case EState.eFinish:
			// ClearGetItemData sets the data to null, so the clear runs only on the first Update
			// in eFinish; the state then stays eFinish.
			if (CampaignManager.I.GetCampaignItemData != null)
			{
				CampaignManager.I.ClearGetItemData();
			}
			break;
			
		default :
			break;
		}
	
	}
	
	public void Run()
	{
		// Blocks input while images load. Both the blocker and the loading icon are hidden again
		// in eInitHantPopup, or in LoadImage when there are no rewards.
		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();
		state = EState.eLoad;
	}
	
	/// <summary>
	/// Also returns true right after LoadImage finds no rewards.
	/// </summary>
	public bool IsFinish()
	{
		return (state == EState.eFinish);
	}
	
	/// <summary>
	/// 各画像データダウンロード＆ロード
	/// </summary>
	private void LoadImage()
	{
		//	ダウンロード＆ロード
		CampaignManager.CampaignItemData data = CampaignManager.I.GetCampaignItemData;
		// The UITexture and UISprite components are added to two inactive holder objects under the
		// UI Root. They only receive the loaded images, which the popups then read.
		GameObject root = GameObject.Find( "UI Root" );
		GameObject textureObj = new GameObject("Texture");
		GameObject spriteObj = new GameObject("Sprite");
		textureObj.SetActive(false);
		spriteObj.SetActive(false);
		GameUtility.AddChild(textureObj,root);
		GameUtility.AddChild(spriteObj,root);
		// キャンペーン獲得アイテムが存在していたら
		if ( CampaignManager.I.IsCampaignGetItem() )
		{
			if (data.earn_hunt_item_score > 0)
			{
				// The callback stores the texture and sets bHantImage; until it runs,
				// eInitHantPopup keeps waiting.
				StartCoroutine(UIUtility.LoadImageCb( CampaignManager.I.GetCampaignItemData.hunt_item_file_name, (Texture2D tex, int n) => {
					this.hantPtIconTex = tex;
					this.bHantImage = true;
				} , 0));
			}
			else
			{
				this.bHantImage = true;
			}
			
			if (data.campaign_bonus_list.Count > 0)
			{
				this.bonusItemTextureList = new List<UITexture>();
				this.bonusItemSpriteList = new List<UISprite>();
				foreach (GachaManager.ItemData itemData in data.campaign_bonus_list)
				{
					// Each bonus gets its own component pair in list order, so index i of the
					// component lists matches campaign_bonus_list[i].
					this.bonusItemTextureList.Add(textureObj.AddComponent<UITexture>());
					this.bonusItemSpriteList.Add (spriteObj.AddComponent<UISprite>());
				}
				StartCoroutine(UIUtility.LoadItemImage(data.campaign_bonus_list.Count, data.campaign_bonus_list.ToArray(), this.bonusItemTextureList.ToArray(), this.bonusItemSpriteList.ToArray() , this.loadIcon,() => {
					bBonusImage = true;
				}));
			}
			else
			{
				this.bBonusImage = true;
			}
			
			if (data.point_bonus_list.Count > 0)
			{
				this.pointItemTextureList = new List<UITexture>();
				this.pointItemSpriteList = new List<UISprite>();
				foreach (GachaManager.ItemData itemData in data.point_bonus_list)
				{
					this.pointItemTextureList.Add(textureObj.AddComponent<UITexture>());
					this.pointItemSpriteList.Add (spriteObj.AddComponent<UISprite>());
				}
				StartCoroutine(UIUtility.LoadItemImage(data.point_bonus_list.Count, data.point_bonus_list.ToArray(), this.pointItemTextureList.ToArray(), this.pointItemSpriteList.ToArray() , this.loadIcon,() => {
					bPointImage = true;
				}));
			}
			else
			{
				this.bPointImage = true;
			}
		}
		else
		{
			// 含まれていない場合は終わる
			UIUtility.HideBlocker();
			// The state is set to eFinish before Destroy(this) removes this component.
			LoadingIconManager.I.HideLoadingIconAnime();
			state = EState.eFinish;
			Destroy(this);
		}
	}
		
		
	private void CreateHantPopup()
	{
		//	ボーナスポップアップ生成
		this.popupInstance = PopupUtility.CreateBonusGetPopup();
	}
	
	private void ShowHantPopup()
	{
		// Shows the hunt score before and after this award; for example, total 40 and earned 15
		// gives the text 40 ⇒ 55.
		int huntTotalScore = CampaignManager.I.GetCampaignItemData.total_hunt_item_score + CampaignManager.I.GetCampaignItemData.earn_hunt_item_score;
		string score = string.Format("{0} ⇒ {1}", CampaignManager.I.GetCampaignItemData.total_hunt_item_score , huntTotalScore );
		string msg = string.Format("{0}がアップしました",CampaignManager.I.GetCampaignItemData.hunt_point_name );
		PopupUtility.ShowBonusGetPopup(this.popupInstance,
										(btn) => {
										},
										score,
										1,					//	個数（キャンペーンのポップアップ時は常に「1」とする）
										this.hantPtIconTex,
										null,
										Item.EItem.Num,					//	アイテムの種類
										true,				//	数値指定かどうか（キャンペーンのポップアップ時は常にtrueとする）
										msg);					//	メッセージ
	}
		
	private void CreateCampaignPopup()
	{
		//	ボーナスポップアップ生成
		this.popupInstance = PopupUtility.CreateBonusGetPopup();
	}
		
	private void ShowCampaignPopup()
	{
		GachaManager.ItemData data = CampaignManager.I.GetCampaignItemData.campaign_bonus_list[this.bonusItemCount];
		int count = 0;
		Item.EItem eItemType = Item.EItem.NotType;
		// Only the item type returned by GetData is used here; the count passed to the popup is
		// fixed at 1.
		data.GetData(out eItemType, out count);

		bool bNumber = false;
		if (eItemType == Item.EItem.Num)
		{
			bNumber = true;
		}
		
		PopupUtility.ShowBonusGetPopup(this.popupInstance,
										(btn) => {
										},
										data.name,
										1,					//	個数（キャンペーンのポップアップ時は常に「1」とする）
										this.bonusItemTextureList[bonusItemCount].mainTexture,
										this.bonusItemSpriteList[bonusItemCount],
										eItemType,					//	アイテムの種類
										bNumber,				//	数値指定かどうか
										string.Empty);					//	メッセージ
		// Advanced after the popup is shown; eWaitCampaignPopup compares this counter with the
		// list size.
		++this.bonusItemCount;
	}
	
	private void CreatePointPopup()
	{
		//	ボーナスポップアップ生成
		this.popupInstance = PopupUtility.CreateConfettiPopup();
	}
	
	private void ShowPointPopup()
	{
		GachaManager.ItemData data = CampaignManager.I.GetCampaignItemData.point_bonus_list[this.pointItemCount];
		int count = 0;
		Item.EItem eItemType = Item.EItem.NotType;
		data.GetData(out eItemType, out count);

		bool bNumber = false;
		if (eItemType == Item.EItem.Num)
		{	// 依頼者定善ポイントは名前の分割
			bNumber = true;
			// The name is split on Environment.NewLine: the first line becomes the message and the
			// second the quoted sub-name. For example, lines A and B give message A and 『B』. With
			// only one line, the sub-name is NoText.
			string[] nameArray = data.name.Split ( new string[] { Environment.NewLine },StringSplitOptions.None);
			string subName = "NoText";
			if (nameArray.Length > 1)
			{
				subName = nameArray[1];
			}
			
			PopupUtility.ShowConfettiPopup(this.popupInstance,
											(btn) => {
											},
											string.Format( "[000000]{0}", CampaignManager.I.GetCampaignItemData.hunt_name),
											string.Format("『{0}』",subName),
											1,					//	個数（キャンペーンのポップアップ時は常に「1」とする）
											this.pointItemTextureList[this.pointItemCount].mainTexture,
											this.pointItemSpriteList[this.pointItemCount],
											eItemType,					//	アイテムの種類
											bNumber,				//	数値指定かどうか（キャンペーンのポップアップ時は常にtrueとする）
											false,					//	獲得メッセージ利用するかどうか（キャンペーンのポップアップ時は常にfalseとする）
											nameArray[0] );					//	メッセージ
		} else {
			// The count is set to 0 when the reward has an item, avatar item or avatar room item
			// id, so only other rewards pass their amount to the popup.
			if (data.m_item_id > 0 || data.m_avatar_item_id > 0 || data.m_avatar_room_item_id > 0) {
				// アイテムならば数値は表示しない
				count = 0;
			}
			
			PopupUtility.ShowConfettiPopup(this.popupInstance,
											(btn) => {
											},
											string.Format( "[000000]{0}", CampaignManager.I.GetCampaignItemData.hunt_name),
											data.name,
											count,					//	個数
											this.pointItemTextureList[this.pointItemCount].mainTexture,
											this.pointItemSpriteList[this.pointItemCount],
											eItemType,					//	アイテムの種類
											bNumber,				//	数値指定かどうか
											false,					//	獲得メッセージ利用するかどうか（キャンペーンのポップアップ時は常にfalseとする）
											string.Empty );
		}
		// Advanced after the popup is shown; eWaitPointPopup compares this counter with the number
		// of point rewards.
		++this.pointItemCount;
	}
	
	private bool IsLoading()
	{
		return !( bHantImage && bBonusImage && bPointImage);
	}
}
