/*
 * Carries one banner's data and acts on a click, depending on the banner's transit type. App
 * banners load a scene, Web banners open a web view popup, and Popup banners instantiate a prefab
 * under "UI Root" once and show its BootPopupController with the ApiRequest set through
 * SetRequest. BannerController fills in Banner and the request for each clone.
 */
using UnityEngine;

public class BannerObjectController : MonoBehaviour{
    protected Banner    bannerObject;
    protected WebViewController webViewCtrl;
    protected GameObject popupResource;
    protected ApiRequest apiRequest;

    public void SetRequest( ApiRequest request ) {
        apiRequest = request;
    }

    public Banner Banner{
        set {
            bannerObject = value;
        }
        get {
            return bannerObject;
        }
    }

    // Web画面表示
    public void ShowWebViewPopup(string url) {
        // Hides and destroys the previous web view, so this object holds at most one at a time.
        if (webViewCtrl != null) {
            webViewCtrl.hide();
            DestroyImmediate(webViewCtrl);
        }

        webViewCtrl = PopupUtility.CreateWebViewPopup(url, true, "webview", null, true, true);
    }

    public virtual void OnClick()
    {
        // Banners without a url do nothing when clicked, not even the sound.
        if( bannerObject != null &&  bannerObject.url != null ){
            DebugLogManager.I.DebugLog(bannerObject.url);
			
            SoundManager.I.PlaySound(SoundConfig.SE.seu02);

            if ( bannerObject.eTransitType == Banner.ETransitType.App ){
                // For App banners, "Scene_12" splits into the scene "Scene" and a gacha id of 12.
                // A url with no underscore just loads the scene.
                string[] splitURL = bannerObject.url.Split(new string[] { "_" }, System.StringSplitOptions.None);
                if (splitURL.Length > 1)
                {
                    try
                    {
                        // A non-numeric id throws inside the try and is swallowed, so
                        // forceTopScene stays unset, but the scene still loads.
                        GachaManager.I.GachaStatus.targetGachaId = int.Parse(splitURL[1]);
                        GachaManager.I.GachaStatus.forceTopScene = true;
                    }
                    catch
                    {
                    }
                }

                FadeController.loadScene( splitURL[0] );
            } else if ( bannerObject.eTransitType == Banner.ETransitType.Web ){
                ShowWebViewPopup( bannerObject.url );
            } else if ( bannerObject.eTransitType == Banner.ETransitType.Popup ){
                // Here the url is a Resources path. The instance is cached, so later clicks show
                // the same popup again.
                if (popupResource == null) {
                    GameObject resource  = (GameObject)Resources.Load(bannerObject.url);
                    if (!Utility.VERIFY(resource != null)) return;

                    GameObject root = GameUtility.FindGameObject("UI Root");
                    if (!Utility.VERIFY(root != null)) return;

                    popupResource = GameUtility.GameInstantiate(resource, "BannerObjectPopup", root.transform, Vector3.zero, Vector3.one);
                    if (!Utility.VERIFY(popupResource != null)) return;
                }

                BootPopupController bootPopup = popupResource.GetComponent<BootPopupController>();
                // A prefab without a BootPopupController is instantiated but never shown.
                if (bootPopup != null) {
                    bootPopup.SetRequest(apiRequest);
                    bootPopup.Show();
                }
            }
        }
    }
}
