/*
 * Shows one item in the heart shop. SetParameter stores the item data and its callback and fills
 * the cost label. The next Update then starts a one-time icon load, and the exchange button passes
 * the stored data back to the callback. The icon is first read from a file under the temporary
 * cache path. On a miss, a downloader prefab fetches it to that path and the file is read again.
 * When no texture ends up set, the whole item hides itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fes1stHeartItem : MonoBehaviour
{
	/// <summary>
	/// defaultのパラメータ表示用
	/// </summary>
	public const string paramTextDefault = "[ff4040]{0}個";

	//毎回読み込むのって重いしよくないので、Prefab側にアイコンとテキストを設定して、それを使うように変更。
    [SerializeField]private UITexture			iconTexture;		// パラメータページアイテムタブのアイテムアイコン
    [SerializeField]private UILabel				paramLabel;			// パラメータページアイテムタブのパラメータ表示テキスト

	private bool isLoadIcon = false;

	private Fes1stMyPageStatusPopupUnit.HeartExchangeData exchangeData = null;
	private Action<Fes1stMyPageStatusPopupUnit.HeartExchangeData> unitOnExchangeButton = null;

	public void SetParameter(Fes1stMyPageStatusPopupUnit.HeartExchangeData data,Action<Fes1stMyPageStatusPopupUnit.HeartExchangeData> action)
	{
		exchangeData = data;
		unitOnExchangeButton = action;

		// The cost is wrapped in an NGUI colour tag, so a cost of 30 shows "[ff4040]30個".
		paramLabel.text = string.Format(paramTextDefault,exchangeData.use_fes_point);
	}

	void Update()
	{
		if (!isLoadIcon && exchangeData != null)
		{
			// The flag is set before the load starts, so the load is started only once.
			// SetParameter does not reset it, so data passed in later does not reload the icon.
			isLoadIcon = true;
			LoadIconTexture(iconTexture,exchangeData.image_file_name,delegate(bool bLoadEnd, bool bSetTexture)
			                                                         	{
			                                                         		if (!bSetTexture)
			                                                         		{
			                                                         			gameObject.SetActive(false);
			                                                         		}
			                                                         	});
		}
	}

	/// <summary>
	/// OnExchange
	/// </summary>
	public void OnExchangeButton()
	{
		if (exchangeData == null)
		{
			return;
		}

		if (unitOnExchangeButton == null)
		{
			return;
		}

		unitOnExchangeButton(exchangeData);
	}

	#region Texture Load
	public void LoadIconTexture(UITexture uiTexture, string fileName, Action<bool, bool> callBackObject)
	{
		// 一時保存先
		string tmpPath = string.Format("{0}/{1}", Application.temporaryCachePath, fileName);
		// Appending the seconds since startup makes each request URL differ from the last.
		string baseUrl = string.Format("{0}?t={1}", fileName, Time.realtimeSinceStartup.ToString());

		// キャッシュ有無チェック
		StartCoroutine(LoadTexture(uiTexture,tmpPath, baseUrl, callBackObject));

	}

	public IEnumerator LoadTexture(UITexture uiTexture,string tmpPath, string url, Action<bool ,bool> callBackObject)
	{
		Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		// キャッシュがあったのでそれを適用
		if (LocalTexture.readTexture2D(tmpPath, ref tex))
		{
			uiTexture.mainTexture = tex;
			// The first argument is true only for a cache hit. The second tells whether a texture
			// was applied.
			callBackObject(true ,true);
			yield break;
		}

		GameObject texloader = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Common/DataDounloader"), Vector3.zero, Quaternion.identity);
		DataDownloader dounloader = texloader.GetComponent<DataDownloader>();
		dounloader.StartDownload(tmpPath, url);

		// ダウンロードの終了まで待つ
		while (!dounloader.isDone())
		{
			yield return null;
		}

		// エラー発生
		if (dounloader.isError())
		{
			Utility.ASSERT_MESS(dounloader.isError(), "TextureLoadError");
			// 更新無しステータスへ
			callBackObject(false ,false);
		}
		else
		{
			bool bTexture = false;
			// The downloader was given tmpPath, so the result is read back from that file. If no
			// readable file is left, false is reported and the item hides itself.
			if (LocalTexture.readTexture2D(tmpPath, ref tex))
			{
				uiTexture.mainTexture = tex;
				bTexture = true;
			}
			// 取得したテクスチャを反映
			callBackObject(false ,bTexture);
		}
		// Destroy
		GameObject.Destroy(dounloader);
		GameObject.Destroy(texloader);
	}
	#endregion
}
