/*
 * Puts a banner image into a UITexture, using a copy in the temporary cache folder when one exists
 * and otherwise downloading the file there and reading it back. GetBannerTexture builds both paths
 * from the file name and runs LoadTexture as a coroutine. Every outcome ends in LoadNotify, which
 * raises loadCallBack when it has subscribers. bLoadEnd is true only for a cache hit, and
 * bSetTexture tells whether a texture was applied.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// バナーダウンローダ
/// </summary>
public class BannerDownLoader : MonoBehaviour {
    //デリゲート 型定義

    public delegate void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture);
    //イベント
    public event OnLoadCallBack loadCallBack;

    public void GetBannerTexture(UITexture uiTexture, string fileName, GameObject callBackObject = null){
        string tmpPath = string.Format("{0}/{1}", Application.temporaryCachePath, fileName );
        string urlPath = string.Format("{0}", GameUtility.CreateFilePath(fileName) );
        StartCoroutine( LoadTexture(uiTexture, tmpPath, urlPath, callBackObject) );
    }

    public IEnumerator LoadTexture(UITexture uiTexture, string tmpPath, string url, GameObject callBackObject){
        bool bTexture = false;
        // A 2x2 placeholder that readTexture2D fills in through its ref parameter.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);

        // On a cache hit the coroutine ends here, with no downloader created.
        if ( LocalTexture.readTexture2D(tmpPath, ref tex) ){
            uiTexture.mainTexture = tex;
            LoadNotify(callBackObject, true, true);
            yield break;
        }

        // GameObject生成
        GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Common/DataDounloader"), Vector3.zero, Quaternion.identity);
        DataDownloader texLoader = instance.GetComponent<DataDownloader>();

        //ダウンロードスタート
        texLoader.StartDownload(tmpPath, url);
        // Polls once per frame until the downloader reports that it is done.
        while (texLoader.isDone() == false) {
            yield return null;
        }
        if (texLoader.isError()) {
            //ダウンロードエラー
            Utility.ASSERT_MESS(texLoader.isError(), "TextureLoadError" );
            LoadNotify(callBackObject, false, false);
        } else {
            //Texture に変換
            if ( LocalTexture.readTexture2D(tmpPath, ref tex) ){
                uiTexture.mainTexture = tex;
                bTexture = true; 
            }
            // A download can succeed and the saved file still fail to read, which is reported as
            // false, false.
            LoadNotify(callBackObject, false, bTexture);
        }
        //終わったら削除
        GameObject.Destroy(texLoader);
        GameObject.Destroy(instance);
    }
    private void LoadNotify(GameObject loadObject, bool bLoadEnd, bool bSetTexture){
        if ( loadCallBack != null ){
            loadCallBack( loadObject, bLoadEnd, bSetTexture );
        }
    }
}
