/*
 * Loads avatar images into a UITexture. It reads a cached PNG under the persistent data path when
 * one exists, and otherwise downloads the image there through a DataDownloader prefab and reads
 * the file back. The three Gat methods differ only in cache file name and URL suffix, and each
 * runs LoadTexture as a coroutine. Every outcome is reported to loadCallBack subscribers.
 */
using System.Collections;

using UnityEngine;

//アバター表示用画像の取得専用　UITextureのmainTextureにロードする
public class AvatarDownLoader : UnitBehaviour 
{
    /// <summary>
    /// bLoadEnd is true only when the texture came from the cache; bSetTexture tells whether a
    /// texture was assigned.
    /// </summary>
    public	delegate void OnLoadCallBack( GameObject loadObject, bool bLoadEnd, bool bSetTexture );	//  読込み要求したオブジェクトCallBack関数引数に渡します

	private OnLoadCallBack		wb	= null;		//  テクスチャ設定時に呼び出すコールバック

	public event OnLoadCallBack	loadCallBack {	//  テクスチャ設定時に呼び出すコールバック
		add 	{ wb += value; }
		remove 	{ wb -= value; }
	}
	
	//window画像からの取得 詳しくはAvatarEditBase.csのsetBackgroundImage()を参照
	public void GatAvatarWindowTexture( UITexture uiTexture, string fileName, GameObject callBackObject){
		//保存場所
		string tmpPath = string.Format("{0}/{1}{2}_window.png", Application.persistentDataPath, "avatar/self_img/", SaveData.I.UserID); 
		//URLで二回同期取ると再取得しないかもしれない（読み込みしかしてないので問題ないと思う）。
		string url = string.Format("{0}_window.png?t={1}", fileName, Time.realtimeSinceStartup.ToString());

		StartCoroutine(LoadTexture(uiTexture, tmpPath, url, callBackObject));
	}
	
	//親衛隊用Atlas画像からの取得 詳しくはavatar_item_holder.csのsetAvatarItemを参照
	public void GatAvatarThumbNailTexture(UITexture uiTexture, string fileName, int itemId, GameObject callBackObject){
		//保存場所
		string tmpPath = string.Format("{0}/{1}{2}_thumb.png", Application.persistentDataPath, "avatar/self_item_img/", itemId); 
		//URLで二回同期取ると再取得しないかもしれない（読み込みしかしてないので問題ないと思う）。
		string url = string.Format("{0}_thumb.png?t={1}", fileName, Time.realtimeSinceStartup.ToString());
		
		StartCoroutine(LoadTexture(uiTexture, tmpPath, url, callBackObject));
	}

	public void GatAvatarTexture(UITexture uiTexture, string fileName, GameObject callBackObject){
		//保存場所
		string tmpPath = string.Format("{0}/{1}{2}.png", Application.persistentDataPath, "avatar/self_img/", SaveData.I.UserID); 
		//URLで二回同期取ると再取得しないかもしれない（読み込みしかしてないので問題ないと思う）。
		string url = string.Format("{0}.png?t={1}", fileName, Time.realtimeSinceStartup.ToString());

		StartCoroutine(LoadTexture(uiTexture, tmpPath, url, callBackObject));
	}
	
	public IEnumerator LoadTexture(UITexture uiTexture, string tmpPath, string url, GameObject callBackObject)
	{
		//すでに作られているアバターであればそのまま表示する
		Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		if( LocalTexture.readTexture2D( tmpPath, ref tex ) ) { 
			uiTexture.mainTexture = tex;
			LoadNotify( callBackObject, true, true );
			yield break;
		} 

		//再び外部から取ってくる
		GameObject texloader = (GameObject)Instantiate(Resources.Load("Prefab/Common/DataDounloader"), Vector3.zero, Quaternion.identity);
		DataDownloader dounloader = texloader.GetComponent<DataDownloader>();
		dounloader.StartDownload(tmpPath, url);

		// Waits one frame at a time until the download finishes.
		while(!dounloader.isDone()) 
		{
			yield return null;
		}

		if (dounloader.isError()) {
			Utility.ASSERT_MESS(dounloader.isError(), "TextureLoadError");
			LoadNotify( callBackObject, false, false );
		} else {
			bool bTexture = false;
			// Reads the image back from tmpPath, the destination given to StartDownload.
			if( LocalTexture.readTexture2D( tmpPath, ref tex ) ) { 
				uiTexture.mainTexture = tex;
				bTexture = true;
			}
			LoadNotify( callBackObject, false, bTexture );
		}
		
		Destroy(dounloader);
		Destroy(texloader);
		yield break;
	}

	void LoadNotify( GameObject loadObject, bool bLoadEnd, bool bSetTexture ){
		if( wb != null ) {
			wb( loadObject, bLoadEnd, bSetTexture );
		}
	}
}
