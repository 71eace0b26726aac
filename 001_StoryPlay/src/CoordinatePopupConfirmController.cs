/*
 * Runs the confirmation popup for one favourite outfit slot, numbered by SelectId. SetPopupType
 * chooses the prompt text, and Open plays the start animation and loads a preview: from the local
 * cache for change, by download otherwise. OnBtn dispatches on popupType. Change waits for the end
 * animation, applies the saved outfit to avatarUnit and calls changeCallBack. Write and update
 * wait too, then queue an add and a get request on the ApiRequest captured in PreRequest and send
 * them. OnRequestCompleted later writes the slot image to the cache and calls the matching
 * callback. status and request carry state from the button press to that completion.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CoordinatePopupConfirmController : UnitBehaviour {

    public int SelectId { get; set; }
    public UITexture uiTextures;
    public UILabel uiLabel;
    private UIStartEndAnimation uiAnime;
    public System.Action changeCallBack;
    public System.Action writeCallBack;
    public System.Action updateCallBack;

    public AvatarUnit avatarUnit;

    ApiRequest apiRequest;

    public enum EBtnType
    {
        change,
        write,
        update,
    }
    private enum RequestStatus
    {
        Change,
        Write,
        Update,
    }
    private RequestStatus status;

    public EBtnType popupType = EBtnType.change;

    private bool request;

    //---------------------------------
    // method
    //---------------------------------
    public void SetPopupType(EBtnType type)
    {
        popupType = type;
        // The register text is the default and is replaced for change and update; SelectId must be
        // set before this call because it is built into the text.
        uiLabel.text = "[000000]このコーデを[e20065]スロット" + SelectId.ToString() + "[-]に\n登録しますか？[-]";
        if (popupType == EBtnType.change)
        {
            uiLabel.text = "[000000]このお気に入りコーデに\n着替えますか？[-]";
        }
        else if (popupType == EBtnType.update)
        {
            uiLabel.text = "[000000]このコーデを[e20065]スロット" + SelectId.ToString() + "[-]に\n上書きしますか？[-]";
        }
    }

    // Request実行前に呼ばれる
    public override void PreRequest(ApiRequest request)
    {
        // OnEndCoordinateAnime sends through this stored request, so PreRequest must have run
        // before a write or update button press.
        apiRequest = request;
    }

    /// Request成功時に呼ばれる
    public override void OnRequestCompleted()
    {
        // The request flag limits this work to completions that follow this popup's own send, and
        // it is cleared first so a later completion does not repeat it.
        if (request)
        {
            request = false;
            if (status == RequestStatus.Write)
            {
                if (writeCallBack != null)
                {
                    // The cache image is written only when a callback is registered; with no
                    // callback nothing happens.
                    OnWriteTexture();
                    writeCallBack();
                }
            }
            if (status == RequestStatus.Update)
            {
                if (updateCallBack != null)
                {
                    OnWriteTexture();
                    updateCallBack();
                }
            }
        }
    }

    public void Awake()
    {
        uiAnime = this.GetComponent<UIStartEndAnimation>();
    }

    public void Open()
    {
        // uiAnime is fetched again if Open runs before Awake has set it.
        if(uiAnime == null)
        {
            uiAnime = this.GetComponent<UIStartEndAnimation>();
        }
        GameUtility.PlayUIStartAnime(uiAnime);


        // Change shows the image only from the local cache, while write and update download it.
        if (popupType == EBtnType.change)
        {
            OnLocalLoadTexture();
        }
        else
        {
            OnLoadTexture();
        }

    }

    public void Close()
    {
        GameUtility.PlayUIEndAnime(uiAnime);
    }

    public void OnBtn()
    {
        if (popupType == EBtnType.change)
        {
            CoordinateChange();
        }
        else if (popupType == EBtnType.update)
        {
            CoordinateUpdate();
        }
        else if (popupType == EBtnType.write)
        {
            CoordinateWrite();
        }
    }

    private void CoordinateChange()
    {
        status = RequestStatus.Change;
        GameUtility.PlayUIEndAnime(uiAnime);
        StartCoroutine(OnChangeCoordinateAnime(SelectId));
    }

    private void CoordinateWrite()
    {
        status = RequestStatus.Write;
        GameUtility.PlayUIEndAnime(uiAnime);
        StartCoroutine(OnEndCoordinateAnime(SelectId));
    }

    private void CoordinateUpdate()
    {
        status = RequestStatus.Update;
        GameUtility.PlayUIEndAnime(uiAnime);
        StartCoroutine(OnEndCoordinateAnime(SelectId));
    }

    public IEnumerator OnEndCoordinateAnime(int id)
    {
        // The request waits until the closing animation has finished.
        while (GameUtility.IsPlayUIAnime(uiAnime))
        {
            yield return null;
        }
        LoadingIconManager.I.ShowLoadingIconAnime();
        request = true;
        // The add and get requests share one ApiRequest and go out together in SendRequests; the
        // get with 0 reloads the coordinate list after the add.
        AvatarManager.I.RequestCoordinateAdd(apiRequest, id);
        AvatarManager.I.RequestCoordinateGet(apiRequest, 0); // コーデ取得
        StartCoroutine(apiRequest.SendRequests());
    }

    public IEnumerator OnChangeCoordinateAnime(int id)
    {
        while (GameUtility.IsPlayUIAnime(uiAnime))
        {
            yield return null;
        }
        // Changing outfits uses the cached user status and sends no API request.
        UserStatus user = UserStatusManager.I.FindUserStatus(SaveData.I.UserID);

        System.Collections.Generic.List<AvatarCoordinate.Coordinate> coordinates = user.avatarCoordinate.closets;
        System.Collections.Generic.List<Avatar.Closet> closets = user.avatar.closets;
        avatarUnit.ChangeCoordinate(coordinates, closets, id);
        if (changeCallBack != null)
        {
            changeCallBack();
        }
    }


    public void OnLoadTexture()
    {
        // The old image is cleared first, so a failed load leaves the preview empty rather than
        // stale.
        uiTextures.mainTexture = null;
        System.Collections.Generic.List<AvatarUtility.LoadItem> list = new System.Collections.Generic.List<AvatarUtility.LoadItem>();
        string imageURL = AvatarManager.GetSelfCoordinateImageUrl(SaveData.I.UserID, SelectId);
        list.Add(new AvatarUtility.LoadItem() { imageURL = imageURL, texture = uiTextures});
        StartCoroutine(AvatarUtility.LoadImage(list, new UITexture[] { uiTextures }, null, false));
    }

    public void OnLocalLoadTexture()
    {
        uiTextures.mainTexture = null;
        System.Collections.Generic.List<AvatarUtility.LoadItem> list = new System.Collections.Generic.List<AvatarUtility.LoadItem>();
        string imageURL = AvatarManager.GetSelfCoordinateImageUrl(SaveData.I.UserID, SelectId);
        list.Add(new AvatarUtility.LoadItem() { imageURL = imageURL, texture = uiTextures });
        // If no cached file exists for the slot, the preview simply stays empty.
        StartCoroutine(LoadCoordinateImage(Application.persistentDataPath + "/avatar/", list));
    }

    public void OnWriteTexture()
    {
        string imageURL = AvatarManager.GetSelfCoordinateImageUrl(SaveData.I.UserID, SelectId);
        StartCoroutine(WriteCoordinateImage(Application.persistentDataPath + "/avatar/", imageURL, uiTextures));
    }

    // 画像ファイルを書き込む
    private IEnumerator WriteCoordinateImage(string cacheFolder, string loadUrl, UITexture uiTexture)
    {
        // The cache name is the URL's file name without extension, cut at '?', plus ".img":
        // "img/abc.png" and "img/abc?v=2" both give "abc.img".
        string path = cacheFolder + System.IO.Path.GetFileNameWithoutExtension(loadUrl).Split('?')[0] + ".img";
        bool success = false;
        Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);

        Downloader dd = new Downloader();
        IEnumerator it = dd.StartDownload(loadUrl, path, 1f, 1);
        while( it.MoveNext() )
        {
            yield return it.Current;
        }

        if( dd.bytes != null )
        {
            // LoadImage returns false for bytes it cannot decode, and the displayed texture is
            // then left unchanged.
            success = tex.LoadImage(dd.bytes);
        }
        if(success){
            uiTexture.mainTexture = tex;
        }
    }

    IEnumerator LoadCoordinateImage(string cacheFolder, System.Collections.Generic.IEnumerable<AvatarUtility.LoadItem> list)
    {
        foreach (AvatarUtility.LoadItem item in list)
        {
            string imageURL = item.imageURL;
            UITexture texture = item.texture;

            // Uses the same naming rule as WriteCoordinateImage, so files written there are found
            // here.
            string path = cacheFolder + System.IO.Path.GetFileNameWithoutExtension(imageURL).Split('?')[0] + ".img";

            if(File.Exists(path))
            {
                bool success = false;

                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                IEnumerator load = LocalFile2.ReadTexture(path, tex);
                while (load.MoveNext())
                {
                    yield return load.Current;
                }

                // Success is judged only by the last value ReadTexture yielded being non-null.
                if (load.Current != null)
                {
                    success = true;
                }

                if(success){
                    texture.mainTexture = tex;
                }
            }
        }
    }
}
