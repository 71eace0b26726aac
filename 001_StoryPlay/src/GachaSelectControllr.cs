/*
 * Drives the gacha series selection screen as a per-frame state machine. Enabling the object
 * restarts it at StartConnect, which requests the gacha list unless the status says it is already
 * loaded. Load then starts every banner image download, and SetUp waits until all have arrived
 * before building one clickable banner per series. Fadein fades the view in and fires the tutorial
 * event before idling in Wait. Tapping a banner either moves to the top screen or, for a gacha
 * whose period has ended, warns and returns to selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaSelectControllr : GachaBase
{
	private enum ESubState
	{
		Wait,
		Load,
		StartConnect,
		EndConnect,
		Setting,
		Fadein,
		WaitFade,
		End
	}

	public GameObject baseUi;

	public GameObject bannerPrefab;
	public GameObject scrollTable;
	public UILabel gachaPointLabel;
	private GachaController CGachaController;
	/// <summary>
	/// This is the current step; Wait does nothing.
	/// </summary>
	private ESubState eSubState;
	
	private Texture2D[] bannarTex2d;
	
	protected override void Start()
	{
		CGachaController = FindObjectOfType<GachaController>();

		base.Start();
	}
	
	protected override void Update()
	{
		switch(eSubState)
		{
		case ESubState.Wait:
			break;

		// eLoad (list already held) skips the connection and goes straight to loading banners.
		case ESubState.StartConnect:
			UIUtility.ShowBlocker(5000);
			if(GachaManager.I.GachaStatus.eStatus != (int)GachaManager.SGachaStatus.EDirectionStatus.eLoad)
			{
				StartConnect(true);
				// The state stays at EndConnect until the base class flag IsGachaListRequest turns
				// false.
				eSubState = ESubState.EndConnect;
			}
			else
			{
				eSubState = ESubState.Load;
			}
			break;

		case ESubState.EndConnect:
			if(!IsGachaListRequest)
			{
				eSubState = ESubState.Load;
			}
			break;
			
		case ESubState.Load:
			Load();
			eSubState = ESubState.Setting;
			break;
			
		case ESubState.Setting:
			eSubState = SetUp();
			break;
			
		case ESubState.Fadein:

			// Returning early here, in WaitFade and in End skips base.Update for every frame a
			// fade is still running.
			if( CGachaController.GachaViewIsFade() ) return;
			CGachaController.GachaViewFadeIn( true, true, false );
			// チュートリアルイベント発火
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.gachaSelect.ToString());

			eSubState = ESubState.Wait;
			break;

		case ESubState.WaitFade:
			if( CGachaController.GachaViewIsFade() ) return;
			eSubState = ESubState.Wait;
			break;
			
		case ESubState.End:
			if( CGachaController.GachaViewIsFade() ) return;
			// Dispose only resets the state to Wait.
			Dispose();
			break;
		}

		base.Update();
	}
	
	protected override void OnEnable()
	{
		eSubState = ESubState.StartConnect;
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		Dispose();
		base.OnDisable();
	}
	
	public override void PreRequest( ApiRequest request ){
		apiRequest = request;
		// This matches the StartConnect branch in Update: the connection is skipped when the list
		// is already held.
		if(GachaManager.I.GachaStatus.eStatus != (int)GachaManager.SGachaStatus.EDirectionStatus.eLoad)
		{
			StartConnect(false);
		}

		base.PreRequest(request);
	}

	public override void OnRequestCompleted()
	{
		base.OnRequestCompleted();
	}
	
	public void Dispose()
	{
		eSubState = ESubState.Wait;
	}
	
	public override void ReleaseUi()
	{
		// シリーズのバナーを削除
		GameUtility.DestoryAllChildren(scrollTable);
		gameObject.GetComponentInChildren<UITable>().Reposition();
	}

	public void OnChangeTop()
	{
		CGachaController.OnChangeTop();
		eSubState = ESubState.End;
	}
	
	private void Load()
	{
		var data = GachaManager.I.ListData.gacha_data;
		var count =  GachaManager.I.ListData.gacha_num;

		// Each banner loads in its own coroutine, and its callback stores the texture at its
		// index; SetUp reads the array until no slot is null.
		if( 0 < count ){
			bannarTex2d = new Texture2D[count];

			for( int i = 0; i < count; i++ ){
				Action<Texture2D, int> cb = (loadTex, key) =>
				{
					// Keys outside the current array are ignored, for example when a later Load
					// has replaced it with a shorter one.
					if(bannarTex2d.Length <= key){ return; }
					bannarTex2d[key] = loadTex;
				};
				StartCoroutine(UIUtility.LoadImageCb( data[i].banner, cb, i));
			}
		}
	}

	private ESubState SetUp()
	{
		if(bannarTex2d != null)
		{
			foreach(Texture2D bannar in bannarTex2d)
			{
				// Any banner still missing keeps the state at Setting, so SetUp runs again next
				// frame; a banner that never arrives holds the screen here.
				if(bannar == null)
				{ return ESubState.Setting;	}
			}
		}

		List<GachaManager.GachaListData.GachaData> gachaData = GachaManager.I.ListData.gacha_data;
		int count =  GachaManager.I.ListData.gacha_num;

		GameObject obj;
		GameObject parentObj = GameObject.Find( "UI Root" );
		
		for( int i = 0; i < count; i++ ){
			obj = (GameObject)Instantiate(bannerPrefab);
			string name = obj.name.Replace("(Clone)", string.Empty);
			// A prefab named Banner with series 5 gives "Banner_005".
			obj.name = string.Format("{0}_{1:D3}", name, gachaData[i].m_collection_series_id);
			GameUtility.AddChild( obj,  parentObj );
			GameUtility.AddChild( obj,  scrollTable );
			UITexture uiTexture = GameUtility.FindChildComponent<UITexture>(obj, "Background");
			uiTexture.mainTexture = bannarTex2d[i];
			uiTexture.MakePixelPerfect();
			
			BoxCollider boxColl = obj.GetComponent<BoxCollider>();
			// The collider is sized to the pixel-perfect texture, so the whole banner image is
			// clickable.
			boxColl.size = new Vector3(uiTexture.width, uiTexture.height);

			SendMessage sendScript = obj.AddComponent<SendMessage>();
			// The series id reaches OnPushGachaBannarButton as the first list entry.
			sendScript.sendNumList = new List<int>(){gachaData[i].m_collection_series_id};
			sendScript.act = new Action<List<int>, List<string> >(OnPushGachaBannarButton);
			EventDelegate.Add(obj.GetComponentInChildren<UIEventTrigger>().onClick,sendScript.CbAction);

			GameUtility.FindChildComponent<UILabel>(obj, "NumberText").text = string.Format("{0}", gachaData[i].play_num);

			bool isSale = gachaData[i].sale_flag == 1;
			bool isFever = gachaData[i].fever_flag == 1;
			bool isNew = gachaData[i].new_flag == 1;
			
			GameUtility.FindChildComponent<Transform>(obj, "DecoGachaTopIconSale").gameObject.SetActive(isSale);
			// A banner with both the sale and new flags set shows only the sale icon.
			GameUtility.FindChildComponent<Transform>(obj, "FeverRoot").gameObject.SetActive(isFever && !isSale);	// sale > fever > new
			GameUtility.FindChildComponent<Transform>(obj, "DecoGachaTopIconNew").gameObject.SetActive(isNew && !isFever && !isSale);
		}

		gameObject.GetComponentInChildren<UITable>().Reposition();

		gachaPointLabel.text = string.Format("{0}", UserManager.I.Me.GachaPoint);

		baseUi.GetComponent<UISimpleAnimationList>().StartAnime(0);
		
		CGachaController.PlayBarAnime();
		
		return ESubState.Fadein;
	}

	private void OnPushGachaBannarButton( List<int> seiriesId, List<string> str ){
		GachaManager.I.GachaStatus.targetGachaId = seiriesId[0];
		
		GachaManager.GachaListData.GachaData data = GachaManager.I.FindGachaData( GachaManager.I.GachaStatus.targetGachaId );

		// The check uses local DateTime.Now; before end_date the gacha is still open.
		if(DateTime.Now < data.end_date) 
		{
			OnChangeTop();
		}
		else
		{
			// On closing the warning, the list is cleared, the controller goes back to selection,
			// and this screen's state becomes Wait.
			PopupUtility.ShowWarningPopup("[0044b4]開催期間が過ぎました[-]", string.Format("[000000]{0}[-]","開催期間が過ぎています。\nガチャ選択画面に戻ります。", this.ToString()), btn => {
				GachaManager.I.ClearGachaList();
				CGachaController.OnChangeSelect();
				eSubState = ESubState.Wait;
			});
			UIUtility.HideBlocker();
		}
	}
}
