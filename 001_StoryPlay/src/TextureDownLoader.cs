/*
 * Loads an image into an NGUI UITexture, reading it from a file under the temporary cache path
 * when possible and otherwise downloading it there, then reports through loadCallBack. Both public
 * methods build the cache path and start the static LoadTexture coroutine.
 */
using UnityEngine;
using System.Collections;

public class TextureDownLoader : UnitBehaviour
{
  public delegate void OnLoadCallBack( GameObject loadObject, bool bLoadEnd, bool bSetTexture );
  public event OnLoadCallBack loadCallBack;

  public void GetTexture( UITexture uiTexture, string fileName, GameObject callBackObject )
  {
    string dirName;
    
    string tmpPath = GameUtility.CreateFilePath(fileName, out dirName);
    string cachePath = string.Format("{0}/{1}", Application.temporaryCachePath, dirName);
    // The event's current handlers are passed as a value, so handlers added after this call are
    // not notified for this load.
    StartCoroutine(LoadTexture(uiTexture, cachePath, tmpPath, callBackObject, loadCallBack));
  }
  
  public void GetTextureByFullPath(UITexture uiTexture, string url, string dirName, GameObject callBackObject)
  {
    
    string fileName = url;
    int pos = fileName.LastIndexOf("/");
    if (pos > 0)
    {
      fileName = fileName.Substring(pos+1);
    }
    string cachePath = string.Format("{0}/{1}/{2}", Application.temporaryCachePath, dirName, fileName);
    StartCoroutine(LoadTexture(uiTexture, cachePath, url, callBackObject, loadCallBack));
  }  
  
  public static IEnumerator LoadTexture(UITexture uiTexture, string tmpPath, string url, GameObject callBackObject, OnLoadCallBack func)
  {
    // A 2x2 starting texture; LoadImage replaces its size and contents.
    Texture2D  tex  = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
    IEnumerator i = LocalFile2.ReadTexture(tmpPath, tex);
    while (i.MoveNext()) yield return null;
    bool bTexture;
    bool success;
    
    if (i.Current == (object)LocalFile2.READ_SUCCESS_ID)
    {
      uiTexture.mainTexture = tex;
      success = bTexture = true;
    }
    else
    {
      Downloader d = new Downloader();
      i = d.StartDownload( url, tmpPath );
      while (i.MoveNext()) yield return null;
      
      if( d.Status != Downloader.Result.OK )
      {
        success = bTexture = false;
      }
      else
      {
        success = true;
        bTexture = tex.LoadImage(d.bytes);
        if (bTexture)
        {
          uiTexture.mainTexture = tex;
        }
      }
    }
    if (func != null)
    {
      // success reports the read or download and bTexture the decode, so a download with
      // undecodable bytes gives (true, false).
      func(callBackObject, success, bTexture);
    }
  }
}
