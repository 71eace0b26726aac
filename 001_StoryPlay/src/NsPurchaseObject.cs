/*
 * Starts an Android purchase through a Java plugin and reports its end through OnCompleted.
 * StartPurchase sets a flag that drops further calls until EndPurchase clears it and hands its
 * string to subscribers.
 */
using UnityEngine;
using System;

public class NsPurchaseObject : MonoBehaviour {
	public event Action<string> OnCompleted;

	private bool _InTransaction = false;

	string ANDROID_API_START_URL {
		get { return GameConfig.APP_URL+"index.php/payment/googleplay/purchase_start"; }
	}
	string ANDROID_API_FINISH_URL {
		get { return GameConfig.APP_URL+"index.php/payment/googleplay/purchase_finish"; }
	}
	string IOS_API_FINISH_URL {
		get { return GameConfig.APP_URL+"index.php/payment/appstore/purchase"; }
	}

	void Awake () {
		Utility.ASSERT(gameObject.name == "NsPurchaseObject");
	}

	public void StartPurchase (string headerName, string headerParam, string productId) {
		if (_InTransaction)
			return;

		_InTransaction = true;
		AndroidJavaObject x = new AndroidJavaObject ("com.voltage.nspurchaseplugin.Purchase");
		// Passes the start and finish endpoints built from GameConfig.APP_URL to the plugin.
		x.Call ("startNsPurchase", headerName, headerParam, productId, ANDROID_API_START_URL, ANDROID_API_FINISH_URL);
	}
	
	public void EndPurchase (string param) {
		_InTransaction = false;
		if (OnCompleted != null)
			OnCompleted (param);
	}
}
