using UnityEngine;
using System.Collections;

public class AssetBundleLoader
{
	//AssetBundleのリクエストデータ
	private WWW www = null;

	//AssetBundleからアセットをロードする
	public IEnumerator LoadAssetBundle(string url, int version )
	{
		//キャッシュ機能が有効になるまで待つ
		while( !Caching.ready )
		{
			//何フレーム後に処理を再開するのか
			yield return null;
		}

		//指定したパスからファイルを読み込みキャッシュに保存する
		www = WWW.LoadFromCacheOrDownload(url, version);

		//ファイルの再開地点
		yield return www;
		//エラーがあるなら出力する
		if( www.error != null )
		{
			// Only logged; callers see the failure through GetError or a null GetAssetBundle.
			Debug.Log("LoadError: " + www.error.ToString() );
		}
	}

	//ロードが完了したかどうか
	public bool IsDone()
	{
		return (www != null && www.isDone == true);
	}

	//ロード中のエラーを取得する
	public string GetError()
	{
		if (www != null)
		{
			return www.error;
		}

		return null;
	}

	//ロードの進捗を取得する
	public float GetProgress()
	{
		if (www != null)
		{
			return www.progress;
		}

		return 0.0f;
	}

	//AssetBundleを取得する
	public AssetBundle GetAssetBundle()
	{
		if (www != null)
		{
			return www.assetBundle;
		}

		return null;
	}

	//AssetBundleをアンロードする
	public void UnloadAssetBundle(bool bAllObject = false)
	{
		if (www != null && www.assetBundle != null)
		{
			www.assetBundle.Unload(bAllObject);
		}
	}

	//キャッシュをすべて削除する
	public static bool CleanCache()
	{
		return Caching.CleanCache();
	}
}
