/*
 * Runs a popup that shows the user's current snap image and, on confirmation, sends a snap post
 * request and reports when it completes. Open plays the start animation and loads the image.
 * OnSnap plays the end animation, and a coroutine waits for it before showing the loading icon and
 * sending the request stored by PreRequest. OnRequestCompleted calls closeCallBack only for a
 * request this popup started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// スナップを撮るポップアップのコントローラー
/// </summary>
public class SnapPopupController : UnitBehaviour
{
    public UITexture uiTexture;                     // 設定対象画像

    private UIStartEndAnimation uiAnime;
    private ApiRequest apiRequest = null;

    public Action closeCallBack = null;            // 通信完了時のコールバック

    /// <summary>
    /// Set just before the snap request is sent and cleared when a completion arrives, so other
    /// completions reaching this object don't fire closeCallBack.
    /// </summary>
    public bool request;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SnapPopupController()
    {
    }

    /// <summary>
    /// 送信する前に呼ばれる
    /// </summary>
    public override void PreRequest( ApiRequest request )
    {
        apiRequest = request;
    }

    /// <summary>
    /// 通信完了時コールバック
    /// </summary>
    public override void OnRequestCompleted()
    {
        if ( request )
        {
            // Cleared before the callback runs, so each snap request fires closeCallBack at most
            // once.
            request = false;

            if ( closeCallBack != null )
            {
                closeCallBack();
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
        uiAnime = GetComponent< UIStartEndAnimation >();
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        if ( uiAnime == null )
        {
            // Awake may not have run yet, for example on an inactive object, so the component is
            // fetched here as well.
            uiAnime = GetComponent< UIStartEndAnimation >();
        }

        request = false;

        GameUtility.PlayUIStartAnime( uiAnime );
        OnLoadTexture();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        GameUtility.PlayUIEndAnime( uiAnime );
    }

    /// <summary>
    /// スナップ決定時に呼ばれる
    /// </summary>
    public void OnSnap()
    {
        GameUtility.PlayUIEndAnime( uiAnime );
        StartCoroutine( OnEndAnime() );
    }

    /// <summary>
    /// 画面を切り替える
    /// </summary>
    public IEnumerator OnEndAnime()
    {
        // Waits frame by frame so the request isn't sent while the close animation is still
        // playing.
        while ( GameUtility.IsPlayUIAnime( uiAnime ) )
        {
            yield return null;
        }

        LoadingIconManager.I.ShowLoadingIconAnime();

        request = true;
        AvatarManager.I.RequestSnapPost( apiRequest );
        // apiRequest must have been stored by PreRequest beforehand; a null one throws at this
        // dereference.
        StartCoroutine( apiRequest.SendRequests() );
    }

    /// <summary>
    /// テクスチャをロードする
    /// </summary>
    public void OnLoadTexture()
    {
        List<AvatarUtility.LoadItem> loadItem = new List< AvatarUtility.LoadItem >();
        // The URL is built from the saved user ID with the snap image type, and the single load
        // item writes into uiTexture.
        string url = AvatarManager.GetSelfImageUrl( SaveData.I.UserID, AvatarManager.SelfImageType.snap );
        loadItem.Add( new AvatarUtility.LoadItem{ imageURL = url, texture = uiTexture } );

        UITexture[] loadTexture = {
            uiTexture
        };
        StartCoroutine( AvatarUtility.LoadImage( loadItem, loadTexture, (UIPanel)null, false ) );
    }
}
