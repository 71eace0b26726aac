/*
 * Serves news text for Facebook posts: GetNewsAsync runs its callback at once without downloading,
 * and News returns a fixed array of four strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NewsGetter
{

    public string newsServer = string.Empty;

    public void GetNewsAsync(Action onDownloeded)
    {
        // A null callback throws here.
        onDownloeded();
    }

    /// <summary>Facebookへの投稿用の記事情報</summary> 
    static private string[] INFOS = new string[]{ 
        "テスト１テスト１テスト１テスト１テスト１テスト１テスト１", 
        "テスト２テスト２テスト２テスト２テスト２テスト２テスト２", 
        "テスト３テスト３テスト３テスト３テスト３テスト３テスト３", 
        "テスト４テスト４テスト４テスト４テスト４テスト４テスト４" }; 

    /// <summary>Facebookへの投稿用の記事情報</summary> 
    public IEnumerable<string> News
    {
        get { return INFOS; }
    }


}
