using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaTopControllr : GachaBase
{
	// メインのsubusetの型
	private enum ESubState
	{
		Wait,
		StartConnect, //! 通信開始
		EndConnect, //! 通信終了
		Load,
		LoadWait,
		UiSetting,
		Run,
		PlayGacha,
		SetupPopup,
		PopupWait,
		PlayBonusPopup,
		PlaySale,
		PlayResult,
		PlayCollectionSetup,
		PlayCollection
	};

	private const int playCarouselFrame = 300;	// カルーセルのアニメーション再生フレーム
	public GameObject GachaResultPrefab	= null;   //!< ガチャ結果表示プレハブ
	public GameObject GachaCollectionPrefab = null;      //!Gachaコレクション表示
	public GameObject GachaItemDetailPrefab	= null;   //!< ガチャ結果表示プレハブ
	public GachaSaleController gachaSaleController;
	public GameObject gachaTopUiObj;
	public GameObject titleInteriorPrefab;     //!内装専用
	public GameObject titleFashionPrefab;

	private GachaController			CGachaController	= null;	//!< ガチャコントロールクラス
	private ESubState				eSubState			= ESubState.Wait;
	private GachaPopupResultControllr   resultPopup		= null;   //!< ガチャ結果コントローラ
	private GachaPopupCollectionSheetControllr collectionPopup;    //! ガチャコレクションコントローラー
	private GachaPopupItemDetailControllr itemDetailPopup;    //! アイテム詳細表示
	private GachaPopupBonus				itemBonusPopup;			//! ボーナス演出

	private List<UITexture> textureList = new List<UITexture>();
	private List<UITexture> titleTextureList = new List<UITexture>();
	private GameObject titleUiObj;

	private bool IsResulutPopup { get; set; }
	private bool IsSalePopup { get; set; }

	private PickupCarousel carouselController;
	private GachaTopUiSetting gachaTopuiParam;
	private ReceiptBox receiptBoxInstance;

	private int carouselCounter;

	private ItemIconLoader loadIcon;
	private ESubState nextState;

	private int gachaNum;
	private bool _IsSetting;
	public bool IsSetting
	{
		get
		{ return _IsSetting; }
	}

	//-----------------------------------------------
	//! 初期化
	protected override void Start()
	{
		// handle
		CGachaController = FindObjectOfType<GachaController>();

		GameObject UIRoot = GameObject.Find("UI Root");

		// ガチャボタンを生成し、結果表示プレハブの生成
		GameObject resultObj = Instantiate(GachaResultPrefab) as GameObject;
		GameUtility.AddChild(resultObj, UIRoot);
		resultPopup = FindObjectOfType<GachaPopupResultControllr>();
		resultObj.SetActive(false);

		GameObject collectionObj = Instantiate(GachaCollectionPrefab) as GameObject;
		GameUtility.AddChild(collectionObj, UIRoot);
		collectionPopup = FindObjectOfType<GachaPopupCollectionSheetControllr>();
		collectionObj.SetActive(false);

		// ガチャアイテム詳細画面を取得
		GameObject itemDetailObj = Instantiate(GachaItemDetailPrefab) as GameObject;
		GameUtility.AddChild(itemDetailObj, UIRoot);
		itemDetailPopup = FindObjectOfType<GachaPopupItemDetailControllr>();
		itemDetailObj.SetActive(false);

		// ボーナス演出
		itemBonusPopup = gameObject.AddComponent<GachaPopupBonus>();

		// レセプトボックス
		receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox(new Vector3(500.0f, 0.0f, 0.0f));

		carouselController = gameObject.GetComponent<PickupCarousel>();
		gachaTopuiParam = gachaTopUiObj.GetComponent<GachaTopUiSetting>();

		loadIcon = UIUtility.GetItemIconLoader();
		loadIcon.Load();

		// API
		base.Start();
	}

	//-----------------------------------------------
	//! 更新
	protected override void Update()
	{
		// Each case advances at most one step per frame, and base.Update runs after it every
		// frame. Other handlers (the request callbacks, CheckGacha, the error popups) also write
		// eSubState directly, so a new state can be set from outside this switch.
		switch (eSubState)
		{
		// 何らかの種に当たるまで停止
		case ESubState.Wait:
			// Idle state. The pickup carousel animation replays about every 300 frames: the
			// counter must pass playCarouselFrame (301), then restarts from 1.
			if (carouselCounter > playCarouselFrame)
			{
				carouselController.PlayAnim();
				carouselCounter = 0;
			}
			carouselCounter++;
			break;

		// connectstart
		case ESubState.StartConnect:
			UIUtility.ShowBlocker();
			// In the eLoad status the gacha list request is skipped and loading starts at once. In
			// any other status the list is requested first.
			if (GachaManager.I.GachaStatus.eStatus != (int)GachaManager.SGachaStatus.EDirectionStatus.eLoad)
			{
				StartConnect();
				eSubState = ESubState.EndConnect;
			}
			else
			{
				eSubState = ESubState.Load;
			}
			break;

		// connect
		case ESubState.EndConnect:
			// IsGachaListRequest stays true until the list request finishes, so this state holds
			// until then.
			if (!IsGachaListRequest)
			{
				eSubState = ESubState.Load;
			}
			break;

		// loader
		case ESubState.Load:
			Load();
			break;

		// loadwait
		case ESubState.LoadWait:
			LoadWait();
			break;

		// uisetting
		case ESubState.UiSetting:
			// The item icon loader started in Start must finish before the top UI is built,
			// because CreateTopUi hands loadIcon to the pickup image loading.
			if (!loadIcon.IsFinish())
			{
				break;
			}
			CreateTopUi();
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.gachaTop.ToString(), GachaManager.I.GachaStatus.targetGachaId);
			eSubState = ESubState.Run;
			break;

		// セットアップ終了
		case ESubState.Run:
			// IsSetting only turns true inside the pickup image callback in CreateTopUi, so the
			// title stays hidden until the pickups are in place.
			if (!IsSetting)
			{
				break;
			}
			titleUiObj.SetActive(true);
			// eStart means we came back from a draw's direction. The status is reset to eWait so a
			// later visit does not replay the result popups.
			if (GachaManager.I.GachaStatus.eStatus == (int)GachaManager.SGachaStatus.EDirectionStatus.eStart)
			{
				// 演出終了
				GachaManager.I.GachaStatus.SetStatus(GachaManager.SGachaStatus.EDirectionStatus.eWait);
				eSubState = ESubState.SetupPopup;
			}
			else
			{
				UIUtility.HideBlocker();
				CGachaController.GachaViewFadeIn();
				eSubState = ESubState.Wait;
			}
			break;

		// ガチャプレイ
		case ESubState.PlayGacha:
			OnChangeDirection();
			eSubState = ESubState.Wait;
			break;

		// 結果表示までしばしまたれよ
		case ESubState.SetupPopup:
			if (!loadIcon.IsFinish())
			{
				break;
			}
			// 結果表示ポップアップのセットアップ
			IsResulutPopup = GachaManager.I.ResultData.item_num > 0;   // アイテム取得数で判定
			if (IsResulutPopup)
			{
				resultPopup.Setting();
			}

			// トレジャーボックスの表示
			bool enablePopup = false;
			var saleItems = GachaManager.I.GetSaleItemList();
			IsSalePopup = saleItems.Count > 0;
			if (IsSalePopup)
			{
				gachaSaleController.initList(saleItems, GachaManager.I.ResultData.sell_price);
				nextState = ESubState.PlaySale;
				enablePopup = true;
			}

			// ボーナスチェック
			itemBonusPopup.SetBonusGacha(gameObject);
			if (itemBonusPopup.IsBonus())
			{
				itemBonusPopup.ShowPopup();
				nextState = ESubState.PlayBonusPopup;
				enablePopup = true;
			}

			// ポップアップの表示判定
			if (!enablePopup)
			{
				nextState = ESubState.PlayResult;
			}

			CGachaController.GachaViewFadeIn();
			UIUtility.ShowBlocker();
			CGachaController.ShowLoadingIconAnime();
			eSubState = ESubState.PopupWait;
			break;


		// ポップアップの終了を待つ	
		case ESubState.PopupWait:
			// The blocker is re-shown every frame so no input gets through while the fade and
			// popups are still preparing.
			UIUtility.ShowBlocker();
			if (CGachaController.GachaViewIsFade())
			{
				break;
			}

			// This waits for the bonus to finish and for the result popup setup. It waits on
			// resultPopup.IsSetting even when no result popup was set up.
			if (!itemBonusPopup.IsFinish() || !resultPopup.IsSetting)
			{
				break;
			}

			CGachaController.HideLoadingIconAnime();
			eSubState = nextState;
			break;

		// ボーナスフィーバー
		case ESubState.PlayBonusPopup:
			eSubState = IsSalePopup ? ESubState.PlaySale : ESubState.PlayResult;
			break;

		case ESubState.PlaySale:
			// The sale popup opens and the blocker is dropped so the player can use it. PlayResult
			// then waits on the sale controller.
			gachaSaleController.Open();
			UIUtility.HideBlocker();
			eSubState = ESubState.PlayResult;
			break;

		case ESubState.PlayResult:
			// This state holds for as long as gachaSaleController.IsClose() returns true.
			if (gachaSaleController.IsClose())
			{
				break;
			}

			// 結果画面を表示できるかチェック
			if (IsResulutPopup)
			{
				resultPopup.Open(this);
			}
			eSubState = ESubState.Wait;
			break;

		// コレクションポップアップのセットアップ
		case ESubState.PlayCollectionSetup:
			CGachaController.ShowLoadingIconAnime();
			collectionPopup.Setting();
			eSubState = ESubState.PlayCollection;
			break;

			// コレクションポップアップの起動
		case ESubState.PlayCollection:
			if (!collectionPopup.IsSetting)
			{
				break;
			}

			collectionPopup.Open();
			CGachaController.HideLoadingIconAnime();
			eSubState = ESubState.Wait;
			break;

		}

		// API
		base.Update();
	}

	//-----------------------------------------------
	//! 有効になった直後
	protected override void OnEnable()
	{
		// Each time the screen is enabled, the flow restarts from the connection step.
		eSubState = ESubState.StartConnect;
		// API
		base.OnEnable();
	}

	//-----------------------------------------------
	//! 無効になった直後
	protected override void OnDisable()
	{
		// Disabling returns to Wait and destroys the title UI. Load creates a new one on the next
		// enable.
		Dispose();
		// API
		base.OnDisable();
	}

	//-----------------------------------------------
	//! リクエスト直後
	public override void PreRequest(ApiRequest request)
	{
		// The request is kept so the collection and play calls can queue onto it later.
		apiRequest = request;
		base.PreRequest(request);
	}

	//-----------------------------------------------
	//! リクエスト完了
	public override void OnRequestCompleted()
	{
		// API
		base.OnRequestCompleted();
	}

	//-----------------------------------------------
	//! ガチャプレイ
	public void OnPlayGacha()
	{
		GachaRequest(1);
	}

	//! 10連ガチャプレイ
	public void OnPlayContinuityGacha()
	{
		GachaRequest(10);
	}

	//-----------------------------------------------
	//! 演出スキップ
	public void OnChangeDirection()
	{
		CGachaController.OnChangeDirection();
		eSubState = ESubState.Wait;
	}

	//-----------------------------------------------
	//! コレクションポップアップ
	public void OnCollectionSheetPopup()
	{
		UIUtility.ShowBlocker();

		// The id is sent as a string. RequestCollection moves to PlayCollectionSetup once the
		// sheet is parsed.
		apiRequest.AddPreRequest("/gacha/collection/get_collection_sheat",
				new { m_collection_series_id = GachaManager.I.GachaStatus.targetGachaId.ToString() });
		apiRequest.ResultReceived += RequestCollection;
		StartCoroutine(apiRequest.SendRequests());
	}

	//-----------------------------------------------
	//! ピックアップ表示
	public void OnShowPickUpPopup()
	{
		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_ENTRY_POINT + targetGacha.pickup_url, true);
	}

	//-----------------------------------------------
	//! ユーザーごとの獲得アイテム
	public void OnReceipBox()
	{
		receiptBoxInstance.SetOpenCategory(ReceiptBoxItem.ECategory.All);
		receiptBoxInstance.OnShowPopup(SaveData.I.UserID);
	}

	//-----------------------------------------------
	//! ダイヤショップに
	public void OnGoDiaShop()
	{
		CGachaController.GetFooter().
			OnShopButton(EShopCategory.Dia, null, ResetCanCount);
	}

	/// <summary>
	/// This is the shop callback and refreshes the affordable counts with integer division. For
	/// example, 250 diamonds with a single cost of 30 shows 8.
	/// </summary>
	public void ResetCanCount()
	{
		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		// If the selected gacha is no longer in the list, the labels are left unchanged.
		if (targetGacha == null)
		{
			return;
		}
		User me = UserManager.I.Me;
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "BtnGachaRoot/Number01").text = string.Format("{0}", targetGacha.expenditure > 0 ? me.Jewel / targetGacha.expenditure : targetGacha.play_num);
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "BtnGachaRoot10/Number02").text = string.Format("{0}", me.Jewel / targetGacha.continuity_expenditure);
	}


	//ガチャプレイ
	public void GachaRequest(int n)
	{
		// gachaNum is the field that GachaResultCheck switches on to pick how many result items to
		// set. The action below sets it back to 0 right after the request is queued.
		gachaNum = n;

		UIUtility.ShowBlocker();
		System.Action act =
				() =>
		{
			// The status is set to eStart so that, on return, the Run state routes into the popup
			// sequence.
			GachaManager.I.GachaStatus.SetStatus(GachaManager.SGachaStatus.EDirectionStatus.eStart);
			GachaManager.I.GachaStatus.targetItemCounter = 0;

			apiRequest.AddPreRequest("/gacha/collection/play",
					new Dictionary<string, string> {
				{ "m_collection_series_id", string.Format("{0}", GachaManager.I.GachaStatus.targetGachaId)	},
				{ "count", string.Format("{0}", gachaNum) },
				{"auto_sell_flag", string.Format("{0}", SaveData.I.autoGachaSale ? 1 : 0)}
			});
			apiRequest.ResultReceived += GachaResultCheck;
			StartCoroutine(apiRequest.SendRequests());

			gachaNum = 0;
		};

		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		// CheckGacha shows its own warning popup and hides the blocker when the draw is refused.
		if (CheckGacha(gachaNum))
		{
			// Ten-draws ask for confirmation first. The blocker is lifted so the popup can be
			// used, and raised again only on Yes.
			if (n == 10 &&
					targetGacha.charge_type == (int)GachaManager.EChargeType.eDiaPoint)
			{
				UIUtility.HideBlocker();
				PopupUtility.ShowSmallYesNoPopup("gachaCheck",
						string.Format("ダイヤ{0}個で", targetGacha.continuity_expenditure),
						"[E20065]10連ガチャ[-][000000]を回しますか？[-]",
						ScriptPopupController.TextColor.Black,
						ScriptPopupController.TextColor.White,
						(ScriptPopupButton btn) =>
				{
					if (btn == ScriptPopupButton.Yes)
					{
						UIUtility.ShowBlocker();
						act();
					}
				});
			}
			else if (n == 10 &&
					targetGacha.charge_type == (int)GachaManager.EChargeType.eAppliPoint)
			{
				UIUtility.HideBlocker();
				PopupUtility.ShowSmallYesNoPopup("gachaCheck",
						string.Format("{0}ガチャPで", targetGacha.continuity_expenditure),
						"[E20065]10連ガチャ[-][000000]を回しますか？[-]",
						ScriptPopupController.TextColor.Black,
						ScriptPopupController.TextColor.White,
						(ScriptPopupButton btn) =>
				{
					if (btn == ScriptPopupButton.Yes)
					{
						UIUtility.ShowBlocker();
						act();
					}
				});
			}
			else
			{
				UIUtility.ShowBlocker();
				act();
			}
		}
		else
		{
			UIUtility.HideBlocker();
		}
	}

	//-----------------------------------------------
	//! 廃棄
	private void Dispose()
	{
		eSubState = ESubState.Wait;
		DeleteTopUi();
	}

	//-----------------------------------------------
	//! UI素材ロード
	private void Load()
	{
		CGachaController.ShowLoadingIconAnime();

		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		if (targetGacha != null)
		{
			// 結果表示プレファブ生成
			resultPopup.ItemDetailcontrollr = itemDetailPopup;

			// コレクションコントローラ
			collectionPopup.ItemDetailcontrollr = itemDetailPopup;

			// ガチャプレイのゲージ部分
			bool IsFreeGacha = targetGacha.charge_type == (int)GachaManager.EChargeType.eAppliPoint;
			// The predicate returns true for children to skip. "Texture" is always skipped, the
			// diamond buy button is skipped for point gachas, and the point frame is skipped for
			// diamond gachas.
			LoadUiTexture(gachaTopUiObj, textureList, IsFreeGacha, (GameObject obj, bool free) =>
			{
				return obj.name.Equals("Texture") ||
				(obj.name.Equals("BtnGachaBuyDia") && free) ||
				(obj.name.Equals("DecoGachaPointFrame") && !free);
			});

			GachaManager.GachaListData.GachaData Gachaconfig = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
			bool isInterior = Gachaconfig.series_type == (int)GachaManager.EGachaCategory.eInterior;
			bool isSaleInterior = Gachaconfig.series_type == (int)GachaManager.EGachaCategory.ePackage;
			// SaleInterior uses the interior title only when paid in gacha points; otherwise it
			// takes the fashion title.
			isInterior = isSaleInterior ? Gachaconfig.charge_type == (int)GachaManager.EChargeType.eAppliPoint : isInterior;

			titleUiObj = isInterior ?
					Instantiate(titleInteriorPrefab) as GameObject : Instantiate(titleFashionPrefab) as GameObject;
			GameObject UIRoot = GameObject.Find("UI Root");
			GameUtility.AddChild(titleUiObj, UIRoot);
			// No title child is skipped, so every UITexture under the title gets loaded.
			LoadUiTexture(titleUiObj, titleTextureList, IsFreeGacha, (GameObject obj, bool free) =>
			{
				return false;
			});
			// The title is hidden until the Run state, so it never shows half-loaded.
			titleUiObj.SetActive(false);
		}

		// The state moves to LoadWait even when the gacha is not found. In that case the texture
		// lists keep their previous contents.
		eSubState = ESubState.LoadWait;
	}

	//-----------------------------------------------
	//! 素材ロード待ち
	private void LoadWait()
	{
		// This proceeds only once all three popups report IsLoading() true.
		if (!resultPopup.IsLoading() || !collectionPopup.IsLoading() || !itemDetailPopup.IsLoading())
		{
			return;
		}

		// LoadUiTexture nulls every mainTexture first, so a null here means that image has not
		// arrived yet.
		foreach (UITexture tex in textureList)
		{
			if (tex.mainTexture == null)
			{
				return;
			}
		}
		foreach (UITexture tex in titleTextureList)
		{
			if (tex.mainTexture == null)
			{
				return;
			}
		}
		eSubState = ESubState.UiSetting;
	}

	//-----------------------------------------------
	//! ガチャトップの専用UIを生成
	private void CreateTopUi()
	{
		GachaManager.GachaListData.GachaData gachaData = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		if (gachaData == null)
		{
			return;
		}

		// UIレイアウトをセットアップ
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "TickerText").text = string.Format("{0}", gachaData.solicitation_text);

		User me = UserManager.I.Me;
		bool IsFreeGacha = gachaData.charge_type == (int)GachaManager.EChargeType.eAppliPoint;
		GameUtility.FindChildComponent<BoxCollider>(gachaTopUiObj, "BtnGachaBuyDia").enabled = !IsFreeGacha;
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "DecoGachaPoint/PossessionText").enabled = IsFreeGacha;
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "DecoGachaPoint/PossessionText").text = IsFreeGacha ? string.Format("{0}", me.GachaPoint) : string.Empty;

		// ２０連ガチャ回数
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "BtnGachaRoot/Number01").text = string.Format("{0}", gachaData.play_num);
		// ガチャ消費ダイヤ数
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "Dia20Text").text = IsFreeGacha ?
				String.Format("消費ガチャP：{0}P", gachaData.expenditure) :
				String.Format("消費ダイヤ：{0}個", gachaData.expenditure);

		// ２０連ガチャ回数
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "BtnGachaRoot10/Number02").text = string.Format("{0}", gachaData.continuity_num);
		// ガチャ消費ダイヤ数
		GameUtility.FindChildComponent<UILabel>(gachaTopUiObj, "Dia100Text").text = IsFreeGacha ?
				String.Format("消費ガチャP：{0}P", gachaData.continuity_expenditure) :
				String.Format("消費ダイヤ：{0}個", gachaData.continuity_expenditure);

		// 初回無料判定
		bool isFirstFree = gachaData.expenditure == 0 && gachaData.play_num > 0;
		// A first-free draw has a single cost of 0 with draws available. It swaps the single
		// button art and disables and greys the ten-draw button (0.5 RGB).
		GameUtility.FindChildComponent<UITexture>(gachaTopUiObj, "BtnGachaRoot/BtnGachaDiaFirst").gameObject.SetActive(	isFirstFree);
		GameUtility.FindChildComponent<UITexture>(gachaTopUiObj, "BtnGachaRoot/BtnGachaDia").gameObject.SetActive(!isFirstFree);
		// 10連を選択できるか
		GameUtility.FindChildComponent<UITexture>(gachaTopUiObj, "BtnGachaRoot10/BtnGachaDia10").color = !isFirstFree ?
				new Color(1.0f, 1.0f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 0.5f, 1.0f);
		GameUtility.FindChildComponent<BoxCollider>(gachaTopUiObj, "BtnGachaRoot10").enabled = !isFirstFree;

		// セール情報
		bool isSale = gachaData.sale_flag == (int)GachaManager.ESaleType.Sale;
		bool isFever = gachaData.fever_flag == (int)GachaManager.ESaleType.Sale;
		gachaTopuiParam.saleIcon.SetActive(isSale);
		gachaTopuiParam.sale10Icon.SetActive(isSale);

		// Fever marks show only when there is no sale. The sale icon takes precedence over the
		// fever icon.
		gachaTopuiParam.feverIconAnim.gameObject.SetActive(isFever && !isSale);
		gachaTopuiParam.fever10IconAnim.gameObject.SetActive(isFever && !isSale);
		if (isFever && !isSale)
		{
			gachaTopuiParam.feverIconAnim.Play();
			gachaTopuiParam.fever10IconAnim.Play();
		}
		else
		{
			gachaTopuiParam.feverIconAnim.Stop();
			gachaTopuiParam.fever10IconAnim.Stop();
		}

		// アイテムアイコンをセット
		StartCoroutine(UIUtility.LoadItemImage(
				gachaData.gacha_item.Count,
				gachaData.gacha_item.ToArray(),
				gachaTopuiParam.pickupTexture.ToArray(),
				gachaTopuiParam.pickupSprite.ToArray(),
				loadIcon,
				() =>
		{
			int itemCount = gachaData.gacha_item.Count;
			UILabel[] textLabel =
					{
				GameUtility.FindChildComponent<UILabel>(gachaTopuiParam.pickupTextPanel, "Grid/PickUpItemText01back"),
				GameUtility.FindChildComponent<UILabel>(gachaTopuiParam.pickupTextPanel, "Grid/PickUpItemText01"),
				GameUtility.FindChildComponent<UILabel>(gachaTopuiParam.pickupTextPanel, "Grid/PickUpItemText02"),
				GameUtility.FindChildComponent<UILabel>(gachaTopuiParam.pickupTextPanel,"Grid/PickUpItemText03"),
				GameUtility.FindChildComponent<UILabel>(gachaTopuiParam.pickupTextPanel, "Grid/PickUpItemText03back")
			};
			// Items 0..2 go to labels 1..3. Item 0 is also copied to label 0 and item 2 to label
			// 4; the loop stops after item 2. For example, items A,B,C give labels A,A,B,C,C.
			for (int i = 0; i < itemCount; ++i)
			{
				textLabel[i + 1].text = gachaData.gacha_item[i].name;
				if (i == 0)
				{
					textLabel[i + 0].text = gachaData.gacha_item[i].name;
				}
				else if (i == 2)
				{
					textLabel[i + 2].text = gachaData.gacha_item[i].name;
					break;
				}
			}
			// ピックアップのカルーセルをセットアップ
			carouselController.SetPickupData(
					gachaTopuiParam.pickupItemIcon,
					gachaTopuiParam.pickupTexture,
					gachaTopuiParam.pickupSprite,
					gachaTopuiParam.pickupTextPanel);


			// Setting this flag releases the Run state.
			_IsSetting = true;
		}));

		CGachaController.HideLoadingIconAnime();
	}

	private IEnumerator RequestCollection(ApiRequest.ReceiveEvent e)
	{
		int i = 0;
		foreach (ApiRequest.Response response in e)
		{
			switch (response.method)
			{
				case GameConfig.GACHA_API_PLAY_GACHA:
					{

						if (ApiWrapper.ErrorCheck((int)ApiWrapper.ErrorType.ServerDefault, response.data))
						{
							ScriptPopupButtonHandler popupButtonHandle = delegate(ScriptPopupButton btn)
							{
								GachaManager.I.ClearGachaList();
								CGachaController.OnChangeSelect();
								eSubState = ESubState.Wait;
							};
							PopupUtility.ShowErrorPopup(popupButtonHandle);
							yield break;
						}

						break;
					}
				case GameConfig.GACHA_API_GET_COLLECTION_SHEAT:
					{
						if (ApiWrapper.ErrorCheck((int)ApiWrapper.ErrorType.ServerDefault, response.data))
						{
							ScriptPopupButtonHandler popupButtonHandle = delegate(ScriptPopupButton btn)
							{
								GachaManager.I.ClearGachaList();
								CGachaController.OnChangeSelect();
								eSubState = ESubState.Wait;
							};
							PopupUtility.ShowErrorPopup(popupButtonHandle);
							yield break;
						}

#if false // CollectionSheetResult and MonstarIdData exist nowhere; GachaManager.SetCollectionSheat reads the sheet.
						CollectionSheetResult result
							= Json.Deserialize<CollectionSheetResult>((string)response.data);

						GachaManager.I.CollectionSheetData.Setting(result);
						GachaManager.I.CollectionSheetData.monstarIdArry = new MonstarIdData[result.user_m_monstar_ids.Count];
						for (int j = 0; j < result.user_m_monstar_ids.Count; ++j)
						{
							GachaManager.I.CollectionSheetData.monstarIdArry[j] =
								Json.Deserialize<MonstarIdData>(result.user_m_monstar_ids[j].ToString());
						}
#else
						GachaManager.I.SetCollectionSheat(response.data);
#endif
						eSubState = ESubState.PlayCollectionSetup;

						break;

					}
			}
			++i;
		}

	}

	//-----------------------------------------------
	private bool CheckGacha(int n)
	{
		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);
		User me = UserManager.I.Me;

		bool connect10 = n == 10 ? true : false;
		int exp = connect10 ? targetGacha.continuity_expenditure : targetGacha.expenditure;
		// num is the number of draws on offer for the chosen mode. Both num and exp reaching 0
		// marks a mode that can no longer be drawn.
		int num = connect10 ? targetGacha.continuity_num : targetGacha.play_num;
		bool result = false;
		// Diamond gachas check Jewel; any other charge type checks GachaPoint. If the cost is
		// short, the no-diamond popup offers the shop.
		if (targetGacha.charge_type == (int)GachaManager.EChargeType.eDiaPoint)
		{
			int pos = me.Jewel;
			if (exp > pos)
			{
				UIUtility.HideBlocker();
				LimitPopupUtility.ShowNoneDiaPopup(
					(ScriptPopupButton btn) =>
						{
							if (btn == ScriptPopupButton.Yes)
							{
								OnGoDiaShop();
							}
						}, 50);
				result = false;
			}
			else
			{
				result = true;
			}
		}
		else
		{
			int pos = me.GachaPoint;
			if (exp > pos)
			{
				UIUtility.HideBlocker();
				// ガチャPが足りない為引けません
				// ガチャＰがたまっていません的な
				WarningGachaPoint();
				result = false;
			}
			else
			{
				result = true;
			}
		}

		// When all four counts sum to 0, every item is already owned. This check overrides the
		// cost result.
		if (targetGacha.continuity_expenditure + targetGacha.expenditure + 
				targetGacha.continuity_num + targetGacha.play_num == 0)
		{
			UIUtility.HideBlocker();
			PopupUtility.ShowWarningPopup("[0044b4]ガチャが引けません[-]",
					"[000000]すべてのアイテムを\nすでに獲得しているため\nガチャを引くことができません[-]",
					null);
			result = false;
		}
		else if (exp == 0 && num == 0)
		{
			UIUtility.HideBlocker();
			PopupUtility.ShowWarningPopup("[0044b4]ガチャが引けません[-]",
				"[000000]残りのアイテムが９点以下のため\n１０連ガチャを\n引くことができません[-]",
				null);
			result = false;
		}
		return result;
	}

	private IEnumerator GachaResultCheck(ApiRequest.ReceiveEvent e)
	{
		int i = 0;
		foreach (ApiRequest.Response response in e)
		{
			switch (response.method)
			{
				case GameConfig.GACHA_API_PLAY_GACHA:
					{
						if (ApiWrapper.ErrorCheck((int)ApiWrapper.ErrorType.ServerDefault, response.data))
						{
							ScriptPopupButtonHandler popupButtonHandle = delegate(ScriptPopupButton btn)
							{
								GachaManager.I.ClearGachaList();
								CGachaController.OnChangeSelect();
								eSubState = ESubState.Wait;
							};
							PopupUtility.ShowErrorPopup(popupButtonHandle);
							yield break;
						}

						// 結果を取り込んで演出開始
						GachaManager.I.SetGachaResultPlay(response.data);
						eSubState = ESubState.PlayGacha;
						break;
					}
#if false // No request sends the gacha-kind path; MasterDataManager, SetApiText, CreateGachaList and SGachaStatus.ResultItem exist nowhere. SetGachaResultPlay reads the play answer.
				case MasterDataManager.C_APIURL_GACHA_GACHAKIND:
					{
						if (ApiWrapper.ErrorCheck((int)ApiWrapper.ErrorType.ServerDefault, response.data))
						{
							ScriptPopupButtonHandler popupButtonHandle = delegate(ScriptPopupButton btn)
							{
								GachaManager.I.ClearGachaList();
								CGachaController.OnChangeSelect();
								eSubState = ESubState.Wait;
							};
							PopupUtility.ShowErrorPopup(popupButtonHandle);
							yield break;
						}

						// 受信用関数
						Action<GachaManager.GachaListData.GroupItem[]> recieveGacha =
						list =>
						{
							// This runs once the gacha list is rebuilt. It deserializes the play
							// response from the same batch, combines it with the new list and
							// starts the direction.
							foreach (ApiRequest.Response response2 in e)
							{
								switch (response2.url)
								{
									case MasterDataManager.C_APIURL_PLAY_GACHA:
										{
											GachaManager.GachaResultData resultData =
													Json.Deserialize<GachaManager.GachaResultData>((string)response2.data);
											GachaManager.I.ResultData.Setting(resultData, list);
											IsGachaListRequest = false;

											// 演出開始
											eSubState = ESubState.PlayGacha;
											break;
										}
								}
							}
						};
						// ガチャ取得レスポンス取得
						GachaManager.I.SetApiText((string)response.data);
						// IsGachaListRequest is set here and cleared by the receive callback
						// above.
						IsGachaListRequest = true;

						// ガチャリストの初期化
						GachaManager.I.ClearGachaList();

						// The results are read from the target name and frame arrays starting at
						// targetItemCounter. For example, a ten-draw with s=0 reads indexes 0..9.
						int s = GachaManager.I.GachaStatus.targetItemCounter;
						switch (gachaNum)
						{
							case 1:
								GachaManager.I.GachaStatus.SetResultItem(
									new GachaManager.SGachaStatus.ResultItem
									{ itemName = GachaManager.I.GachaStatus.targetItemName[s],
									  frameType = GachaManager.I.GachaStatus.targetFrameType[s] });
								break;

							case 10:
								for (int j = 0; j < (int)GachaManager.ETemp.Ten; ++j)
								{
									GachaManager.I.GachaStatus.SetResultItem(
										new GachaManager.SGachaStatus.ResultItem
										{ itemName = GachaManager.I.GachaStatus.targetItemName[s + j],
										  frameType = GachaManager.I.GachaStatus.targetFrameType[s + j] });
								}
								break;

							case 20:
								for (int j = 0; j < (int)GachaManager.ETemp.Twenty; ++j)
								{
									GachaManager.I.GachaStatus.SetResultItem(
										new GachaManager.SGachaStatus.ResultItem
										{ itemName = GachaManager.I.GachaStatus.targetItemName[s + j],
										  frameType = GachaManager.I.GachaStatus.targetFrameType[s + j] });
								}
								break;

							default:
								Debug.LogErrorFormat("gacha data fail {0}", gachaNum);
								break;
						}

						// ガチャリザルトデータからガチャのタイトルをもらって、
						// そのタイトルに一致するガチャリストを生成
						GachaManager.I.CreateGachaList(recieveGacha);

						eSubState = ESubState.SetupPopup;
						break;
					}
#endif

#if false // No request sends the level-top path; MasterDataManager and SetIsBeforeGachaListRequest exist nowhere.
				//※初回無料ガチャ突破ガチャ操作にてguide_idsが返ってくる可能性が
				//あるのでここでセットする
				case MasterDataManager.C_APIURL_GACHA_GACHAKIND_LAVEL_TOP:
					{
						// Every guide entry in the response is handed on through GetNextCount and
						// MoveNext.
						for (int j = 0; j < response.GetNextCount(); j++)
						{
							response.MoveNext();
							GachaManager.I.SetIsBeforeGachaListRequest(response);
						}
						break;
					}
#endif
			}
			++i;
		}

	}

	//-----------------------------------------------
	//! ガチャ回せない警告
	private void WarningGachaPoint()
	{
		CreatePopupParam popupCreateObj		= new CreatePopupParam();
		popupCreateObj.name					= "popup";
		popupCreateObj.title				= "[0044b4]ガチャPが足りません[-]";
		popupCreateObj.titleFont			= EScriptPopupFont.Yugasou;
		popupCreateObj.titleSpaceX			= -3;
		popupCreateObj.titleFontSize		= 28;
		popupCreateObj.body					= "[000000]悪魔ハウスで\n悪魔チャットをプレイして\n[e20065]ガチャP[-]をためて下さい[-]";
		popupCreateObj.bodyColor			= ScriptPopupController.TextColor.White;
		popupCreateObj.bodyFontSize			= 21;
		popupCreateObj.bodySpaceX			= -1;
		popupCreateObj.bodySpaceY			= 10;
		popupCreateObj.titleColor			= ScriptPopupController.TextColor.White;
		popupCreateObj.callback				= delegate(ScriptPopupButton btn) {UIUtility.HideBlocker();};
		popupCreateObj.showIcon				= true;
		popupCreateObj.panelDepth			= 70;
		popupCreateObj.bodySpaceY			= 10;
		popupCreateObj.topAnchorOffset		= -175;
		popupCreateObj.bottomAnchor			= -203;
		PopupUtility.ShowMiddleYesPopup(popupCreateObj);
	}

	/// <summary>
	/// A texture's position in texList is used as the key, so each async load callback writes to
	/// the UITexture it was started for.
	/// </summary>
	private void LoadUiTexture(GameObject rootUiObj, List<UITexture> texList, bool free, Func<GameObject, bool, bool> checkFunc)
	{
		int keyIndex  = 0;
		texList.Clear();

		GachaManager.GachaListData.GachaData targetGacha = GachaManager.I.FindGachaData(GachaManager.I.GachaStatus.targetGachaId);

		// 子階層から素材をロードする
		GameObject[] obj = UIUtility.GetAllChildrenGameObject(rootUiObj);
		foreach (GameObject child in obj)
		{
			UITexture tex = child.GetComponent<UITexture>();
			if (tex == null)
			{
				continue;
			}

			// mainTexture is cleared before the skip check, so skipped textures also end up blank.
			tex.mainTexture = null;

			// なにかしらの条件でテクスチャがいらない場合もある
			if (checkFunc(child, free))
			{
				continue;
			}

			texList.Add(tex);

			Action<Texture2D, int> f = (loadTex, key) =>
			{
				// texList is cleared on every Load, so a late callback from an earlier load can
				// point past the list and is ignored. A callback that arrives after a reload can
				// still set the entry at its index.
				if (texList.Count <= key || texList[key] == null)
				{
					return;
				}
				texList[key].mainTexture = loadTex;
			};

			// The path is the gacha's folder plus the child's name, e.g. "top/" and "Bg" give
			// "top/Bg.png".
			StartCoroutine(UIUtility.LoadImageCb(
				string.Format("{0}{1}.png", targetGacha.ui_top_folder_path, child.name),
				f, keyIndex));
			++keyIndex;
		}
	}

	//-----------------------------------------------
	//! タイトル破棄
	private void DeleteTopUi()
	{
		if (titleUiObj != null)
		{
			Destroy(titleUiObj);
		}
		titleUiObj = null;
	}
}
