/*
 * Fetches resources for ResourceInfo records, preferring a cached .dat file and falling back to a
 * Downloader, then reports the outcome through each record's callback. Both LoadResource overloads
 * are coroutines; the list overload handles records one at a time and calls loadEndCallback once
 * after the last, whatever the outcomes. ReadLocal stores its bytes in the record and yields them,
 * which is how callers detect a cache hit.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public static class ResourceUtility
{
  public class ResourceInfo
  {
    public string url;
    public byte[] data;
    public OnLoadDelegate callBack;

    public void Set(byte[] bytes)
    {
      // Keeps the first bytes stored; later calls leave data unchanged.
      if (data == null)
      {
        data = new byte[bytes.LongLength];
        bytes.CopyTo(data, 0);
      }
    }
  }

  public delegate void OnLoadDelegate(bool success);

  public static IEnumerator LoadResource(string cacheFolder, ResourceInfo info)
  {
    string url = info.url;
    // The cache name is the URL's file name without extension, cut at any '?': ".../face01.png"
    // becomes cacheFolder + "face01.dat", so cacheFolder needs its own trailing separator.
    string path = cacheFolder + Path.GetFileNameWithoutExtension(url).Split('?')[0] + ".dat";
    bool success = false;
    Downloader dd = null;
    if (File.Exists(path))
    {
      var load = ReadLocal(path, info);
      while (load.MoveNext()) yield return load.Current;
      // Reads the last yielded value, which is the byte array on a cache hit and null when
      // ReadLocal broke out without data.
      success = load.Current != null;
    }
    
    if (success == false)
    {
      dd = new Downloader();
      var it = dd.StartDownload(url, path, 30f);
      while (it.MoveNext())   yield return it.Current;
      success = (dd.bytes != null);
      if (success)
      {
        info.Set(dd.bytes);
      }
    }
    
    if (info.callBack != null)
    {
      info.callBack(success);
    }
  }
  
  public static IEnumerator LoadResource(string cacheFolder, IEnumerable<ResourceInfo> list, System.Action loadEndCallback)
  {
    foreach(var info in list)
    {
      string url = info.url;
      string path = cacheFolder + Path.GetFileNameWithoutExtension(url).Split('?')[0] + ".dat";
      bool success = false;
      if (File.Exists(path))
      {
        var load = ReadLocal(path, info);
        while (load.MoveNext()) yield return load.Current;
        success = load.Current != null;
      }
      
      if (success == false)
      {
        Downloader dd = new Downloader();
        var it = dd.StartDownload(url, path, 30f);
        while (it.MoveNext())   yield return it.Current;
        success = (dd.bytes != null);
        if (success)
        {
          info.Set(dd.bytes);
        }
      }
      
      if (info.callBack != null)
      {
        info.callBack(success);
      }
    }
    
    if (loadEndCallback != null)
    {
      loadEndCallback();
    }
  }
  
  public static IEnumerator ReadLocal(string path, ResourceInfo info)
  {
    LocalFile2 localFile = new LocalFile2();
    byte[] data = localFile.Read(path);
    if (data == null) yield break;
    info.Set(data);
    yield return data;
  }
}
