/*
 * Handles a tap on one promotion button according to the element's transit type. App loads a scene
 * named in the url, optionally choosing a gacha id. Web opens a webview at the entry point plus
 * the url. Popup loads a prefab from Resources under the UI Root once and then shows its
 * BootPopupController with the stored ApiRequest. PromotionController sets the Promotion and the
 * request when it builds the button.
 */
using UnityEngine;

/// <summary>
/// Promotionボタンの管理.
/// </summary>
public class PromotionButtonController :  MonoBehaviour {

	protected Promotion promotionObject = null;
	protected WebViewController webViewCtrl = null;
	protected GameObject popupResource =null;

	protected ApiRequest apiRequest;

	public void SetRequest(ApiRequest request)
	{
		apiRequest = request;
	}
	
	public Promotion Promotion
	{
		get {return promotionObject; }
		set {        promotionObject = value; }
	}
	//webview
	public void ShowWebViewPopup(string url)
	{
		// Only one webview is kept: an existing one is hidden and destroyed before the new one is
		// made.
		if (webViewCtrl != null)
		{
			webViewCtrl.hide();
			DestroyImmediate(webViewCtrl);
		}
		
		webViewCtrl = PopupUtility.CreateWebViewPopup(url, true,"webview");
	}

	//ボタンが押された時の処理
	public virtual void	OnClick()
	{
		// Nothing happens, and no sound plays, without an element and a non-null url.
		if (promotionObject != null)
		if (promotionObject.url != null)
		{
			DebugLogManager.I.DebugLog(promotionObject.url);
			SoundManager.I.PlaySound(SoundConfig.SE.seu02);
			
	        //App
			if (promotionObject.eTransitType == Promotion.ETransitType.App)
			{
			    //文字列を分解してシーン名とガチャIDを取得
			    string[] result = promotionObject.url.Split('_');

			    if (result.Length > 1)
			    {
			        int id;

			        try
			        {
			            id = int.Parse(result[1]);
			            GachaManager.I.GachaStatus.targetGachaId = id;
			            GachaManager.I.GachaStatus.forceTopScene = true;
			        }
			        catch
			        {
			            
			        }
			    }
				FadeController.loadScene(result[0]);
			}
	        //webview
			else if (promotionObject.eTransitType == Promotion.ETransitType.Web)
			{
					ShowWebViewPopup( WebViewConfig.WEBVIEW_ENTRY_POINT + promotionObject.url );
			}
			else if (promotionObject.eTransitType == Promotion.ETransitType.Popup)
			{
				// The popup is made on the first tap and reused on later taps, so the url is read
				// only once for it.
				if( popupResource == null )
				{
					GameObject resource = (GameObject)Resources.Load(promotionObject.url);
					if (!Utility.VERIFY(resource != null)) return;
	
						GameObject parent = GameUtility.FindGameObject("UI Root");
						if(!Utility.VERIFY(parent!=null)) return;
	
						popupResource = GameUtility.GameInstantiate(resource, "PromotionObjectPopup", parent.transform, Vector3.zero, Vector3.one);
					if (!Utility.VERIFY(popupResource != null)) return;
				}

				// The popup is shown only when the prefab has a BootPopupController.
				BootPopupController Controller = popupResource.GetComponent<BootPopupController>();
				if( Controller != null)
				{
					Controller.SetRequest(apiRequest);
					Controller.Show();
				}
			}
		}
	}
}
