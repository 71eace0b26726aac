/*
 * Shows the account found for a data transfer and sends the transfer once it is confirmed. SetUp
 * stores the details, fills the labels and starts loading the avatar images. OnBtnOk sends the
 * transfer, tutorial and notification calls in one batch through the request handed over by
 * PreRequest. OnRequestCompleted then queues a completion notice, plays the closing animation and
 * runs callbackOk when it ends. OnBtnNo closes the same way but runs callbackClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データ引継ぎ確認表示用ポップアップ
/// </summary>
public class DataImportConfirmPopup : UnitBehaviour
{
	private ApiRequest apiRequest;
	private UIStartEndAnimation uiAnime;

	private int userId;
	private int userCoin;
	private int userDia;
	private int characterId;
	private string userName;

	/// <summary>
	/// 取得先ID
	/// </summary>
	private int importId;

	/// <summary>
	/// 引継ぎパスワード
	/// </summary>
	private string password;

	public UITexture iconTexture;
	public CharacterIconLoader iconLoader;
	public UITexture thumbNail;

	public System.Action callbackOk;
	public System.Action callbackClose;

	public UILabel[] labels;
	
	/// <summary>
	/// Set by Send and cleared on the first OnRequestCompleted, so the completion steps run once
	/// per send.
	/// </summary>
	private bool isRequest;

	/// <summary>
	/// ポップアップ用インスタンス.
	/// </summary>
	private GameObject popupInstance;

	public void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
		thumbNail.mainTexture = null;
	}

	public override void PreRequest(ApiRequest request)
	{
		apiRequest = request;
	}

	public override void OnRequestCompleted()
	{
		if(isRequest)
		{
			isRequest = false;
			// The completion notice is queued only once the transfer's batch has come back.
			NotifyPopupManager.I.Add(" ", "データの引き継ぎが完了しました", 0, 22, GameScene.EScene.Top, ScriptPopupController.ScriptPopupSize.AutoSmall, ScriptPopupController.ButtonLayout.None);
			GameUtility.PlayUIEndAnime(uiAnime);
			base.StartCoroutine(OnEndAnime(callbackOk));
			if(OnEndDialogEvent != null)
			{
				// The event is cleared after firing, so its subscribers run at most once.
				OnEndDialogEvent();
				OnEndDialogEvent = null;
			}
		}
	}
	/// <summary>
	/// 開始アニメーション.
	/// </summary>
	public void Open()
	{
		if(uiAnime == null)
		{
			uiAnime = GetComponent<UIStartEndAnimation>();
		}
		GameUtility.PlayUIStartAnime(uiAnime);
	}

	public void SetUp(int sns_id, int coin, int dia, int charaId, int setId, string pass, string name)
	{
		userId = sns_id; 
		userCoin = coin; 
		userDia = dia;
		characterId = charaId;
		importId = setId;
		password = pass;
		userName = name;

		// labels is indexed by EText, so it needs at least three entries, holding name, coin and
		// dia in that order.
		labels [ (int)EText.Name ].text		= name;
		labels [ (int)EText.Coin ].text		= string.Format("[000000]所持コイン：[-][d11457]{0}[-]",coin);
		labels [ (int)EText.Dia ].text		= string.Format("[000000]引き継ぎ可能ダイヤ：[-][d11457]{0}[-]",dia);

		OnLoadTexture ();
	}

	private enum EText
	{
		Name,
		Coin,
		Dia,
		Num
	}
	
	public void OnBtnOk()
	{
		Send();
	}
	public void OnBtnNo()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
		base.StartCoroutine(OnEndAnime(callbackClose));
	}

	/// <summary>
	/// 終了コルーチン.
	/// </summary>
	public IEnumerator OnEndAnime(System.Action action)
	{
		// Polls once per frame until the animation stops, so the action runs only after the popup
		// has finished closing.
		while(GameUtility.IsPlayUIAnime(uiAnime))
		{
			yield return null;
		}

		if(action != null)
		{
			action();
		}
	}

	/// <summary>
	/// 送信
	/// </summary>
	public void Send()
	{
		// 引継ぎのAPI送信
		DataImportManager.I.RequestUserImport(apiRequest, importId, password);
		
		TutorialEngine.BootTutorial();
		
		// チュートリアルマネージャーから必要なAPI送信
		TutorialEngine.I.PreRequest(apiRequest);

		// Queued on the same request after the transfer and tutorial calls, so everything goes out
		// in one SendRequests batch.
		apiRequest.AddPreRequest("/user/notification/get_active_message_list", null);
		
		// 送信
		StartCoroutine(apiRequest.SendRequests());

		isRequest = true;
		// Disabling the component stops its Update calls but not the coroutine started just above.
		enabled = false;
	}

	/// <summary>テクスチャ読込</summary>
	public void OnLoadTexture()
	{
		var items = new List<AvatarUtility.LoadItem>();
		
		string url1 = AvatarManager.GetSelfImageUrl(userId, AvatarManager.SelfImageType.window);
		items.Add(new AvatarUtility.LoadItem { imageURL = url1, texture = thumbNail });

		UITexture[] texList = new [] {
			thumbNail,
		};
		
		// The thumbnail was cleared in Awake and stays blank until this load writes it.
		StartCoroutine(AvatarUtility.LoadImage(items, texList,null, false));

		iconLoader.LoadTexture(characterId, iconTexture);
	}
	
	public void CreatePopUp(){
		if(popupInstance != null){
			Destroy(popupInstance);
		}
	}
	
	public delegate void OnEndDialogDelegate();
	public event DataImportConfirmPopup.OnEndDialogDelegate OnEndDialogEvent; 
}
