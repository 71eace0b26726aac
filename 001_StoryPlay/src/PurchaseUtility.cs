/*
 * Starts a native purchase through a shared scene object carrying an NsPurchaseObject, which it
 * finds or creates. The login and user hashes are serialized to JSON and encrypted with
 * Crypt.CryptTkd before being handed over with the product id. When the purchase reports
 * completion, the caller's callback receives the result string and the component is destroyed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// 購入ユーティリティ.
/// </summary>
public static class PurchaseUtility {

    	/// <summary>
    /// オブジェクト名.
    /// </summary>
    const string PURCHASE_INSTANCE_NAME = "NsPurchaseObject";

    /// <summary>
    /// 購入エラー
    /// </summary>
    public const string PURCHASE_RESULT_ERROR_CODE = "-1";
    /// <summary>
    /// 購入成功
    /// </summary>
    public const string PURCHASE_RESULT_SUCCESS_CODE = "0";
    /// <summary>
    /// 購入成功（コイン商品）
    /// </summary>
    public const string PURCHASE_RESULT_SUCCESS_COIN_CODE = "1";

	/// <summary>
	/// 購入シーケンスを開始します.
	/// </summary>
	/// <param name="productId">プロダクトID.</param>
	public static void StartPurchase(string productId, Action<string> callBack)
	{
		// Reuses an object with this name if one is in the scene, so purchases share one host.
		GameObject instance = GameObject.Find(PURCHASE_INSTANCE_NAME) ?? new GameObject(PURCHASE_INSTANCE_NAME);
		NsPurchaseObject purchaseObject = instance.GetComponent<NsPurchaseObject>() ?? instance.AddComponent<NsPurchaseObject>();

		// The handler is added on each call; it runs the callback before destroying the component.
		purchaseObject.OnCompleted += (param) =>
		{
			if (callBack != null)
			{
				callBack.Invoke(param);
			}

            //購入シーケンスオブジェクト消去.
			UnityEngine.Object.Destroy(purchaseObject);
		};
		
        //認証情報を暗号化.
        Dictionary<string, string> auth = new Dictionary<string, string>
        {
            {"login_hash", UserManager.I.LoginHash},
            {"user_hash", SaveData.I.user_hash}
        };
        // The auth data is sent only in encrypted form.
        string authJson = JsonMapper.ToJson(auth);
        string encryptedAuth = Crypt.CryptTkd(authJson);

        //ネイティブ購入シーケンスを開始.
        purchaseObject.StartPurchase("akuma_ns_app_auth", encryptedAuth, productId);
	}

}
