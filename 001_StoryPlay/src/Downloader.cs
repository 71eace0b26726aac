/*
 * Downloads a URL inside a coroutine and can write the bytes to a file, recording progress,
 * result, timings and the bytes themselves. StartDownload passes on every value that the timeout
 * and retry wrapper yields, taking float values as progress, then caches the data on success. On a
 * download or write failure it shows the matching error popup and waits until that popup closes.
 * Static lists shared by all instances make downloads of the same URL, and writes to the same
 * path, wait for each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダウンローダ。コルーチンでダウンロードを行う。
/// </summary>
public class Downloader
{
	/// <summary>
	/// ダウンロードの結果の値を示す列挙型
	/// </summary>
	public enum Result
	{
		NOT_STARTED,//ダウンロード開始前
		TRYING,		//ダウンロード・書き込み試行中
		OK,			//問題なく終了した
		DOWNLOAD_ERROR,//ダウンロードエラー
		STORAGE_ERROR,//ストレージエラー
	}

	private static List<string> loadUrlList = new List<string>();
	private static List<string> writePathList = new List<string>();

	/// <summary>
	/// コルーチンでのダウンロード量進捗
	/// </summary>
	public float Progress { get; private set; }
	
	/// <summary>
	/// コルーチンが終了したかどうかを示すbool値
	/// </summary>
	public bool IsDone { get; private set; }

	/// <summary>
	/// ダウンロードの結果
	/// </summary>
	public Result Status { get; private set; }
	
	/// <summary>
	/// ダウンロードした内容のbyte配列。Textureの場合はPNGフォーマットになる。
	/// また、指定したパスへの書き込みが終了するまではnullになっている。
	/// </summary>
	public byte[] bytes { get; private set; }

	public DownloadErrorPopupManager.BootType downloadErrorBehaviour;								//エラー発生時の動作
	public StorageErrorPopupManager.BootType bootType = StorageErrorPopupManager.BootType.TopType;	//ブートタイプ

	/// <summary>
	/// ダウンロードにかかった時間
	/// </summary>
	public float DownloadTime { get; private set; }
	
	/// <summary>
	/// キャッシュにかかった時間
	/// </summary>
	public float CacheTime { get; private set; }
	
	public Downloader()
	{
		Progress = 0;
		IsDone = true;
		Status = Result.NOT_STARTED;
		bytes = null;
	}

	public IEnumerator StartDownload(string url, string savePath , float timeOut = 30f , int tryNum = 1)
	{
		// One instance runs one download at a time; IsDone is true from construction and again at
		// the end of every run.
		if(!IsDone){ throw new Exception("ダウンロード中に次のダウンロードを開始することは出来ません。"); }
		IsDone = false;
		Status = Result.TRYING;
		Progress = 0;
		bytes = null;
		DownloadTime = 0;
		CacheTime = 0;
		float start;

		// The clock starts before waiting on a matching URL, so DownloadTime includes any time
		// spent queued behind another download of it.
		start = Time.unscaledTime;

		//=================================================================================
		// ダウンロード
		//=================================================================================
		WWW www = null;

		while(loadUrlList.Contains(url)){ yield return null; }
		loadUrlList.Add(url);

		// タイムアウトするか繰り返して実行設定
		var downlode = RequestExtension.WithTimoutAndTries(()=>www = new WWW(url) , timeOut , tryNum);

		while (downlode.MoveNext())
		{
			var cur = downlode.Current;

			if (cur is float)
			{
				Progress = (float)cur;
			}

			yield return cur;
		}

		loadUrlList.Remove(url);
		//=================================================================================

		// 正常応答
		if(downlode.GetResult() == RequestExtension.Result.Success)
		{		
			DownloadTime = Time.unscaledTime - start;
			Progress = 1;
			// bytes is set before caching, so it is available even when the write then fails.
			bytes = www.bytes;				
			www.Dispose();
			www = null;		

			//=================================================================================
			// キャッシュ
			//=================================================================================
			if (savePath != null)
			{
				while (writePathList.Contains(savePath))
				{
					yield return null;
				}
				writePathList.Add(savePath);

				start = Time.unscaledTime;
				LocalFile2 localFile = new LocalFile2();
				localFile.Write(savePath, bytes);
				// Write runs synchronously, so this loop normally ends on its first check.
				while (localFile.WriteIsDone() == false)
				{
					yield return null;
				}
				writePathList.Remove(savePath);

				// 書き込み成功？
				if (localFile.IsWriteError() == null)
				{
					CacheTime = Time.unscaledTime - start;	
					Status = Result.OK;
				}
				// 書き込み失敗
				else
				{
					// Only one storage popup is shown even if several downloads fail to write, and
					// each of them waits for it to close.
					if(!StorageErrorPopupManager.I.IsShowPopup)
					{
						StorageErrorPopupManager.I.ShowPopup(bootType);
					}
					Status = Result.STORAGE_ERROR;
					// ポップアップが閉じるまでフリーズさせる
					while(StorageErrorPopupManager.I.IsShowPopup)
					{
						yield return null;
					}
				}

			}
			else
			{
				Status = Result.OK;
			}
		}
		// エラー発生
		else
		{
			www.Dispose();
			// エラー表示
			DownloadErrorPopupManager.I.ShowPopup(downloadErrorBehaviour);
			Status = Result.DOWNLOAD_ERROR;
			// ポップアップが閉じるまでフリーズさせる
			while(DownloadErrorPopupManager.I.IsShowPopup)
			{
				yield return null;
			}
		}

		IsDone = true;
	}

	//アプリ起動時にキャッシュ保存を行っているのでここでキャッシュの状態を初期化
	public static void LoadUrlListClear()
	{
		// Only the URL markers are cleared; writePathList is left as it is.
		loadUrlList.Clear();
	}
}
