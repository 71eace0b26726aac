/*
 * Drives a popup with three avatar coordinate slots, where slot buttons open a shared confirm
 * popup with a slot id of 1 to 3 and a mode of change, write or update. SetCoordinateBtn runs
 * after a request completes and switches each slot between its write and update button states,
 * depending on whether that slot already holds a coordinate. Thumbnails are read from a cache
 * folder under persistentDataPath, and OnWriteTexture downloads the image for the slot last picked
 * for write or update. PreRequest must supply the ApiRequest before OnEndCoordinateAnime sends it,
 * and selectId carries the chosen slot from CoordinateWrite or CoordinateUpdate to OnWriteTexture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CoordinatePopupController : UnitBehaviour
{
	/// <summary>
	/// Values 0 to 2 become slot ids 1 to 3 by adding one, and BtnCoordinateNum (3) is the slot
	/// count used by the button loop and the Start assertion.
	/// </summary>
	private enum EBtnCoordinate
	{
		BtnCoordinate1 = 0,
		BtnCoordinate2,
		BtnCoordinate3,
		BtnCoordinateNum,
	};

	private enum EBtnType
	{
		write = 0,
		update,
	};

	private enum RequestStatus
	{
		Change = 0,
		Write,
		Update,
	};

	private ApiRequest			apiRequest;

	//外部接続用
	public UIButtonSelector[] 	btn;
	
	public UITexture[]			uiTextures;
	public UILabel[]			uiLabels;
	public UICommonButtonDisableAction[]	disableBtn;
	private UIStartEndAnimation uiAnime;
	
	public System.Action 		changeCallBack;
	public System.Action		writeCallBack;
	public System.Action 		updateCallBack;

	public AvatarUnit			avatarUnit;	//キャラクタモデル

	public CoordinatePopupConfirmController confirmPopup;

	private RequestStatus		status;
	private bool				request = false;
	private int					selectId;

	/// <summary>
	/// Keeps the request object that OnEndCoordinateAnime later fills with the coordinate-add call
	/// and sends.
	/// </summary>
	public override void PreRequest( ApiRequest request )
	{
		this.apiRequest = request;
	}

	/// <summary>
	/// Refreshes the slot buttons once the request completes, so a newly saved slot can switch from
	/// write to update.
	/// </summary>
	public override void OnRequestCompleted()
	{
		this.SetCoordinateBtn();
	}

	public void Awake()
	{
		this.uiAnime = this.GetComponent< UIStartEndAnimation >();
	}

	//開く処理
	public void Open()
	{
		if( uiAnime == null )
		{
			this.uiAnime = this.GetComponent< UIStartEndAnimation >();
		}
		this.status = RequestStatus.Change;
		GameUtility.PlayUIStartAnime( this.uiAnime );
		
		this.OnLoadTexture();
	}

	//閉じる処理
	public void Close()
	{
		GameUtility.PlayUIEndAnime( this.uiAnime );
	}
	
	public void OnCoordinateChange1()
	{
		this.CoordinateChange( EBtnCoordinate.BtnCoordinate1 );
	}
	
	public void OnCoordinateChange2()
	{
		this.CoordinateChange( EBtnCoordinate.BtnCoordinate2 );
	}
	
	public void OnCoordinateChange3()
	{
		this.CoordinateChange( EBtnCoordinate.BtnCoordinate3 );
	}
	
	//コーディネート変更
	private void CoordinateChange( EBtnCoordinate eId )
	{
		this.status = RequestStatus.Change;
		// For example, BtnCoordinate2 (value 1) gives slot id 2.
		int id = (int)eId + 1;

		this.confirmPopup.SelectId = id;

		this.confirmPopup.SetPopupType
		( CoordinatePopupConfirmController.EBtnType.change );
		
		this.confirmPopup.Open();
	}
	
	public void OnCoordinateWrite1()
	{
		this.CoordinateWrite( EBtnCoordinate.BtnCoordinate1 );
	}
	
	public void OnCoordinateWrite2()
	{
		this.CoordinateWrite( EBtnCoordinate.BtnCoordinate2 );
	}
	
	public void OnCoordinateWrite3()
	{
		this.CoordinateWrite( EBtnCoordinate.BtnCoordinate3 );
	}

	//コーディネート保存
	private void CoordinateWrite( EBtnCoordinate eId )
	{
		this.status = RequestStatus.Write;
		// Stores the slot so that OnWriteTexture can later pick texture index selectId - 1, for
		// example slot 3 uses uiTextures[2].
		this.selectId = (int)eId + 1;
		
		this.confirmPopup.SelectId = selectId;		

		this.confirmPopup.SetPopupType
		( CoordinatePopupConfirmController.EBtnType.write );
		
		this.confirmPopup.Open();
	}
	
	public void OnCoordinateUpdate1()
	{
		this.CoordinateUpdate( EBtnCoordinate.BtnCoordinate1 );
	}
	
	public void OnCoordinateUpdate2()
	{
		this.CoordinateUpdate( EBtnCoordinate.BtnCoordinate2 );
	}
	
	public void OnCoordinateUpdate3()
	{
		this.CoordinateUpdate( EBtnCoordinate.BtnCoordinate3 );
	}

	//コーディネート更新
	private void CoordinateUpdate( EBtnCoordinate eId )
	{
		this.status = RequestStatus.Update;
		this.selectId = (int)eId + 1;
		
		this.confirmPopup.SelectId = selectId;		

		this.confirmPopup.SetPopupType
		( CoordinatePopupConfirmController.EBtnType.update );
		
		this.confirmPopup.Open();
	}

	//終了アニメーション待つ
	public IEnumerator OnEndCoordinateAnime( int id )
	{
		// Polls once per frame until the popup's animation stops, and only then shows the loading
		// icon.
		while ( GameUtility.IsPlayUIAnime( this.uiAnime ) )
		{
			yield return 0;
		}
		
		LoadingIconManager.I.ShowLoadingIconAnime();

		this.request = true;
		// Queues the coordinate-add call for this slot on the stored request, then sends every
		// queued request in a separate coroutine.
		AvatarManager.I.RequestCoordinateAdd( this.apiRequest, id );
		StartCoroutine( this.apiRequest.SendRequests() );
	}
	
	//終了アニメーション待つ
	public IEnumerator OnChangeCoordinateAnime( int id )
	{
		while ( GameUtility.IsPlayUIAnime( this.uiAnime ) )
		{
			yield return 0;
		}

		UserStatus user = UserStatusManager.I
		.FindUserStatus( SaveData.I.UserID );

		var coordinates = user.avatarCoordinate.closets;
		var closets	 	= user.avatar.closets;

		// Applies slot id to the model using the user's saved coordinates together with the owned
		// closet items.
		avatarUnit.ChangeCoordinate( coordinates, closets, id );

		if( this.changeCallBack != null )
		{
			this.changeCallBack();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// SetCoordinateBtn indexes btn by slot, so the inspector array must hold exactly three
		// entries.
		Utility.ASSERT_MESS( btn.Length == (int)EBtnCoordinate.BtnCoordinateNum,
		                    "InValid Access" );
	}

	//コーディネートボタンの更新
	public void SetCoordinateBtn()
	{
		UserStatus userStatus = UserStatusManager.I
		.FindUserStatus( SaveData.I.UserID );
		
		List< AvatarCoordinate.Coordinate > coordinates = userStatus.avatarCoordinate.closets;

		for( int i = 0; i < (int)EBtnCoordinate.BtnCoordinateNum; ++ i )
		{
			btn[i].SetAllDeActive();
				
			// An occupied slot shows the update button and enables its disable action, while an
			// empty slot shows the write button and disables it.
			if ( CoordinateUtility.IsCoordinateAvatar(coordinates, i + 1) )
			{
				btn[i].SetActive( EBtnType.update.ToString() );
				disableBtn[i].SetEnable( true );
			}
			else
			{
				btn[ i ].SetActive( EBtnType.write.ToString() );
				disableBtn[i].SetEnable( false );
			}
		}
	}
	
	//テクスチャーの読み込み
	//コーディネート一覧のテクスチャー処理
	public void OnLoadTexture()
	{
		List< AvatarUtility.LoadItem >  list = new List< AvatarUtility.LoadItem >();
		
		for( int i = 0, num = this.uiTextures.Length; i < num; ++ i )
		{
			// Texture i receives the image for slot i + 1, so the textures must be ordered by
			// slot.
			string url = AvatarManager.GetSelfCoordinateImageUrl(
				SaveData.I.UserID, (i + 1) );

			AvatarUtility.LoadItem loadItem = new AvatarUtility.LoadItem();
			loadItem.imageURL = url;
			loadItem.texture = this.uiTextures[i];
			
			list.Add( loadItem );
		}
		
		StartCoroutine( LoadCoordinateImage( Application.persistentDataPath + "/avatar/", list ) );
	}
	
	public void OnWriteTexture()
	{
		Utility.ASSERT( ( this.uiTextures.Length > ( this.selectId - 1 ) ) );
		
		//URL取得
		string url = AvatarManager.GetSelfCoordinateImageUrl(
			SaveData.I.UserID, this.selectId );
		
		StartCoroutine( 
			WriteCoordinateImage( Application.persistentDataPath + "/avatar/",
			                     url, 
			                     this.uiTextures[ this.selectId - 1 ] ) );
	}
	
	//コーディネート画像の読み込み
	public IEnumerator LoadCoordinateImage
	( string cacheFolder, IEnumerable< AvatarUtility.LoadItem > list  )
	{
		foreach( AvatarUtility.LoadItem item in list )
		{
			string loadURL = item.imageURL;
			UITexture uiTexture = item.texture;
			
			// The cache name is the URL file name without its extension, cut at the first '?',
			// plus ".img", so "a/b/c1.png" maps to cacheFolder + "c1.img".
			string path = cacheFolder + Path.GetFileNameWithoutExtension(loadURL).Split('?')[0] + ".img";
			// A slot with no cached file keeps whatever texture it already shows.
			if (File.Exists(path))
			{
				bool success = false;
				// A 2x2 texture is created as a target for ReadTexture to fill, and success is
				// judged by whether the last value it yielded is non-null.
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				IEnumerator it = LocalFile2.ReadTexture(path, tex);
				while (it.MoveNext())
				{
					// Passes each inner step to the caller, so the outer coroutine waits for the
					// read.
					yield return it.Current;
				}
				
				success = (it.Current != null);
				
				if (success)
				{
					uiTexture.mainTexture = tex;
				} 
			}
		}
	}
	
	//コーディネート画像の保存
	public IEnumerator WriteCoordinateImage
	(
		string cacheFolder,
		string loadURL,
		UITexture uiTexture
	)
	{
		string path = cacheFolder + Path.GetFileNameWithoutExtension(loadURL).Split('?')[0] + ".img";

		bool success = false;
		Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		
		Downloader downloader = new Downloader();
		// Downloads the URL, passing the same cache path that LoadCoordinateImage later reads.
		IEnumerator it = downloader.StartDownload(loadURL, path, 1f, 1);
		while (it.MoveNext())
		{
			yield return it.Current;
		}
		// The texture is replaced only if bytes arrived and LoadImage decoded them; otherwise the
		// old image stays.
		if (downloader.bytes != null)
		{
			success = tex.LoadImage(downloader.bytes);
		}
		if (success)
		{
			uiTexture.mainTexture = tex;
		}
	}
	
}
