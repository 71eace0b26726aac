/*
 * Keeps the promotion list parsed from a JSON response in one static dictionary keyed by promotion
 * ID. SetPopup replaces the contents, and GetExecCount counts entries whose status is None.
 * GetExecPopup returns the first such entry in dictionary order and records it as Current through
 * GetPopup.
 */
using UnityEngine;
using LitJson;	// Json
using System.Collections.Generic;

public sealed class PopupPromotionManager
{
	private PopupPromotionManager () { this.list = new Dictionary<int, PopupPromotion>(); }
	public static PopupPromotionManager  GetInstance () { return instance; }
	public static PopupPromotionManager I { get { return PopupPromotionManager.instance; } }
	public int Count{ get{ return this.list.Count; } }
	public PopupPromotion Current { get{ return this.curPopup; } }

	public int GetExecCount () {
		int cnt = 0;
		foreach (int key in this.list.Keys) {
			if (this.list [key].status == PopupPromotion.EState.None)
				++cnt;
		}
		return cnt;
	}


	private PopupPromotion GetPopup(int id)
	{
		try {
			// On a missing ID, TryGetValue sets curPopup to null, so Current is cleared as well.
			this.list.TryGetValue(id, out this.curPopup);
			return curPopup;
		}
		catch(System.IndexOutOfRangeException ex)
		{
			Utility.ASSERT_MESS (false, ex.Message);
		}
		
		return null;
	}

	public PopupPromotion GetExecPopup() {
		foreach (int key in this.list.Keys) {
			if (this.list [key].status == PopupPromotion.EState.None)
				return GetPopup (this.list [key].promotionId);
		}
		Utility.ASSERT (false);
		// The fallback object is neither added to the list nor made Current.
		return new PopupPromotion ();
	}

	public void SetPopup (JsonData data) {
		// A null response or a nonzero result throws. A data field that is not an array returns
		// early and leaves the previous list untouched.
		if (data == null || (int)data ["result"] != 0) {
			// エラー
			throw new System.Exception ("request is failed.");
		}

		data = data ["data"];
		if (!data.IsArray)
			return;

		this.list.Clear ();
		int max = data.Count;
		for (int i = 0; i < max; i++) {
			int id = int.Parse (data [i] ["m_promotion_id"].ToString ());
			// When an ID repeats in the array, the first occurrence is kept.
			if (!this.list.ContainsKey (id)) {
				PopupPromotion p = new PopupPromotion ();
				p.promotionId = id;
				p.type = int.Parse (data [i] ["display_type"].ToString ());
				p.eImageType = (PopupPromotion.EImageType)int.Parse (data [i] ["image_type"].ToString ());
				p.eTransitType = (PopupPromotion.ETransitType)int.Parse (data [i] ["transit_type"].ToString ());
				p.filePath = data [i] ["image_path"].ToString ();
				p.status = PopupPromotion.EState.None;
				string url = data [i] ["transit_url"].ToString ();
				// If GameUtility.IsInValidText rejects the URL, url stays null. Web targets get
				// WebViewConfig.WEBVIEW_ENTRY_POINT prepended; other targets keep the raw value.
				if (!GameUtility.IsInValidText (url)) {
					if (p.eTransitType == PopupPromotion.ETransitType.Web)
						p.url = WebViewConfig.WEBVIEW_ENTRY_POINT + url;
					else
						p.url = url;
				}
				this.list.Add (id, p);
			}
		}
	}

	private static PopupPromotionManager instance = new PopupPromotionManager();
	private Dictionary <int, PopupPromotion> list;
	private PopupPromotion curPopup;
}
