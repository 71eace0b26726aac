/*
 * Drives the item-received popup: it fills two labels, plays start and end animations through
 * UIStartEndAnimation, and manages a campaign popup created from a prefab. Open creates the
 * campaign popup, Clsoe runs it when CampaignManager reports a campaign item, and Update destroys
 * it once it reports finished. OnYes waits for the end animation before calling a subscribed
 * handler, while OnCloset and OnHouse switch scenes.
 */
using UnityEngine;
using System.Collections;

public class ReceiptItemReceivePopup : MonoBehaviour
{
	public UILabel uiGetItemText;
	public UILabel uiChangeText;
	private UIStartEndAnimation uiAnime;
	
	//ポップアップのタイプ
	public enum EPopUpType
	{
		None,
		Discard,		//破棄
		AvatarSell,		//アバターの売却案内
		InteriorSell,	//アバター(ハウス)の売却案内
	}
	public EPopUpType PopupType;
	
	//ポップアップのインスタンスと、ポップアップのイベントデリゲート.
	private GameObject popupInstance;
	
	//CMポップアップ関連
	public GameObject campaignPopupPrefab;
	private CampaignPopup campaignPopup;
	private GameObject campaignInstance;
	
	//イベントデリゲート用
	public delegate void OnYesBtnDelegate( ReceiptItemReceivePopup.EPopUpType type );
	public delegate void OnDiscardBtnDelegate();
	
	private OnYesBtnDelegate onYesBtnHandler = null;
	private OnDiscardBtnDelegate onDiscardBtnHandler = null;
	/// <summary>
	/// Subscribers are kept in private delegate fields, so only this class invokes them.
	/// </summary>
	public event OnYesBtnDelegate OnYesBtnEvent
	{
		add { onYesBtnHandler += value; }
		remove { onYesBtnHandler -= value; }
	}
	public event OnDiscardBtnDelegate OnDiscardBtnEvent
	{
		add { onDiscardBtnHandler += value; }
		remove { onDiscardBtnHandler -= value; }
	}
	
	
	public void Awake()
	{
		uiAnime = GetComponent< UIStartEndAnimation >();
	}
	
	private void Update()
	{
		// Polled every frame. Clearing both references after Destroy stops the check from touching
		// the destroyed popup again.
		if( campaignPopup != null && campaignPopup.IsFinish() )
		{
			Destroy(campaignInstance);
			campaignPopup = null;
			campaignInstance = null;
			
		}
	}
	
	public void SetText( string itemName, string changeText )
	{
		if( uiGetItemText )
		{
			uiGetItemText.text  = itemName;
		}
		if( uiChangeText )
		{
			uiChangeText.text   = changeText;
		}
	}
	
	//++++++++++++++++++++ボタンイベント++++++++++++++++++++
	//++++++++++++++++++++++++++++++++++++++++++++++++++++++
	public void Open( )
	{
		GameUtility.PlayUIStartAnime( uiAnime );
		
		campaignPopup = null;
		campaignInstance = null;
		
		// Open must run before Clsoe, because Clsoe uses the campaign popup created here.
		campaignInstance = GameUtility.GameInstantiate( campaignPopupPrefab );
		campaignPopup = campaignInstance.GetComponent<CampaignPopup>();
	}
	
	public void Clsoe()
	{
		GameUtility.PlayUIEndAnime( uiAnime );
		
		if( CampaignManager.I.IsCampaignGetItem() )
		{
			campaignPopup.Run();
		}
	}
	
	public void OnYes()
	{
		GameUtility.PlayUIEndAnime( uiAnime );
		StartCoroutine( OnYesEndAnime() );
	}
	
	public IEnumerator OnYesEndAnime()
	{
		// Waits one frame at a time until the end animation stops, then calls the handler only if
		// one is subscribed.
		while ( GameUtility.IsPlayUIAnime( uiAnime ) ) {
			yield return null;
		}
		
		if ( onDiscardBtnHandler != null ) {
			onDiscardBtnHandler();
		}
	}
	
	public void OnCloset()      //クローゼットへ
	{
		FadeController.loadClosetScene();
	}

	public void OnHouse()        //ハウスへ
	{
		// Boot and side types are set on the manager before the house scene load starts.
		HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
		HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
		FadeController.loadHouseScene();
	}
}
