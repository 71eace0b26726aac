/*
 * Holds one promotion entry, plus the component that requests the promotion list. When a page
 * transition issues requests, the controller adds the /user/popup/promotion call with the user's
 * ID. After all requests finish, it asks PopupPromotionManager for a pending entry and, for image
 * entries, downloads the texture at filePath into that entry's UITexture.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPromotion
{
	public enum EImageType
	{
		None = 0,
		Image,
		Btn,
		Num,
	}
	public enum ETransitType
	{
		None = 0,
		App,
		Web,
		Num,
	}
	public enum EState
	{
		None = 0,
		Ready,
		Exec,
		End,
	}
	
	public int promotionId;
	public int type;
	
	//プロモーションタイプ
	public EImageType eImageType;
	//遷移先
	public ETransitType eTransitType;
	
	public string filePath;
	
	public string url;

	public UITexture texture = new UITexture();

	/// <summary>
	/// None is the only state that PopupPromotionManager counts as pending.
	/// </summary>
	public EState status = EState.None;

	public bool IsImageType() { return this.eImageType == EImageType.Image ; }

	public bool IsSetTexture() {
		return texture.mainTexture != null;
	}
};

public class PopupPromotionController : UnitBehaviour {
	//テクスチャーダウンロードクラス
	GameObject downloadObject = null;
	TextureDownLoader textureDownLoader = null;

	/// <summary>
	/// The downloader lives on its own new GameObject, and OnLoadCallBack is subscribed to it once
	/// here.
	/// </summary>
	protected override void Awake() {
		downloadObject = new GameObject();
		downloadObject.name = "TextureDownloadObject";
		textureDownLoader = downloadObject.AddComponent<TextureDownLoader>();
		
		textureDownLoader.loadCallBack += OnLoadCallBack;
	}
	
	//ページ遷移の際実行
	public override void PreRequest( ApiRequest request )
	{
		request.AddPreRequest("/user/popup/promotion",
		                      new System.Collections.Generic.Dictionary<string, string>()
		                      { 
			{ "sns_id", SaveData.I.UserID.ToString() },
		});
	}
	
	public override void OnRequestCompleted() {
		int execCount = PopupPromotionManager.I.GetExecCount();
		// GetExecPopup is reached only when a pending entry exists; with none, it would assert and
		// return an empty entry.
		if (execCount>0) {
			PopupPromotion exec = PopupPromotionManager.I.GetExecPopup();

			if (exec.eImageType == PopupPromotion.EImageType.Image) {
				textureDownLoader.GetTexture( exec.texture, exec.filePath, null);
			}
		}
	}


	public void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture) {
	}
}
