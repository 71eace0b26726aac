/*
 * Shows an avatar thumbnail whose image file is given by path. Awake clears the Background texture
 * under AvatarButton and hides the enable root. SetParameter stores the path and shows the root,
 * and the next Update starts a single load. LoadTexture first tries a copy in the temporary cache
 * folder. If there is none, it instantiates a downloader prefab, waits frame by frame until the
 * download finishes, and then reads the saved file from that cache path. The callback receives
 * whether the image came straight from the cache and whether a texture was set.
 */
using System;
using System.Collections;
using UnityEngine;

public class Fes1stMyPageRouteClearBtn : MonoBehaviour {

    #region Editor Fields

    [SerializeField]
    private GameObject AvatarButton;


    [SerializeField]
    private GameObject AvatarButtonEnableRoot;


    #endregion

    #region Unity Callbacks

    public void SetParameter(string thumbnail_file_path)
    {
        thumbNailFilePath = thumbnail_file_path;
        AvatarButtonEnableRoot.SetActive(true);
    }


    private void Awake()
    {
        thumbNail = GameUtility.FindChildComponent<UITexture>(AvatarButton, "Background");
        thumbNail.mainTexture = null;

        AvatarButtonEnableRoot.SetActive(false);
    }


    private void Update()
    {
        if(!isLoadThumbNail && thumbNailFilePath != null)
        {
            // The flag is set before loading starts, so only one load ever runs; a later
            // SetParameter with another path does not reload.
            isLoadThumbNail = true;
            LoadIconTexture(thumbNail, thumbNailFilePath, (bool bLoadEnd, bool bSetTexture) => { });
        }
    }

    #endregion

    public void LoadIconTexture(UITexture uiTexture, string fileName, Action<bool, bool> callBackObject)
    {
        string cachePath = String.Format("{0}/{1}", Application.temporaryCachePath, fileName);
        // Appending the seconds since startup as a query makes each request URL differ from
        // earlier ones.
        string url = string.Format("{0}?t={1}", fileName, Time.realtimeSinceStartup.ToString());

        StartCoroutine(LoadTexture(uiTexture, cachePath, url, callBackObject));
    }


    public IEnumerator LoadTexture(UITexture uiTexture, string tmpPath, string url, Action<bool, bool> callBackObject)
    {
        // This is a small placeholder that is passed by ref to be filled from the cached file.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB565, false);
        if (LocalTexture.readTexture2D(tmpPath, ref tex))
        {
            uiTexture.mainTexture = tex;
            callBackObject(true, true);
            yield break;
        }
        //無ければダウンロードしてそこからテクスチャを読み込む
        GameObject texloader = (GameObject)Instantiate(Resources.Load("Prefab/Common/DataDounloader"), Vector3.zero, Quaternion.identity);
        DataDownloader dounloader = texloader.GetComponent<DataDownloader>();
        dounloader.StartDownload(tmpPath, url);
        while (!dounloader.isDone())
        {
            yield return null;
        }

        if (dounloader.isError())
        {
            //ダウンロードに失敗
            Utility.ASSERT_MESS(dounloader.isError(), "TextureLoadError");
            callBackObject(false, false);
        }
        else
        {
            bool bTexture = false;
            if (LocalTexture.readTexture2D(tmpPath, ref tex))
            {
                uiTexture.mainTexture = tex;
                bTexture = true;
            }
            // The first argument is false on this download path; the second is true only if
            // reading the newly cached file succeeded.
            callBackObject(false, bTexture);
        }
        // The downloader component and its GameObject are destroyed whether the download succeeded
        // or failed.
        Destroy(dounloader);
        Destroy(texloader);
        yield break;
    }

    #region NonSerialized Fields

    private UITexture thumbNail;
    private string thumbNailFilePath;

    private bool isLoadThumbNail;

    #endregion
} // Fes1stMyPageRouteClearBtn
