/*
 * Holds the campaign data received from the server in one shared instance, created on first use
 * and reached through GetInstance or I. SetCampaignCheck, SetCampaignEntry and
 * SetCampaignGetItemData each take a LitJson response, check it, and replace one stored object
 * with a newly built one, so readers always see the data from the last successful call. The
 * read-only properties return those objects as they are, and each is null until its setter has
 * run. The earned-reward data is kept until ClearGetItemData empties it and drops it; the reward
 * popup flow calls this once every popup has been shown.
 */
using System;
using LitJson;


/// <summary>
/// 現在開催中のキャンペーン情報
/// </summary>
public sealed class CampaignManager
{
	/// <summary>
	/// キャンペーンの確認処理の結果格納用データ
	/// </summary>
	public class CheckData
	{
		/// <summary>
		/// Set true only when the response's is_open is exactly 1. The three paths below are filled
		/// only in that case; otherwise they stay null.
		/// </summary>
		public bool is_open;
		public string image_path;
		public string button_image_path;
		public string popup_image_path;
	}
	/// <summary>
	/// キャンペーントップ画面情報格納用データ
	/// </summary>
	public class EntryData
	{
		public string			top_banner_path;		//	表示バナーの画像パス
		public string			bottom_banner_path;		//	裏面バナー画像パス(無い場合は空)
		public string			ticker_text;			//	お知らせテキスト
		/// <summary>
		/// Filled from next_item.hunt_item_score in SetCampaignEntry, separately from the generic
		/// field copy.
		/// </summary>
		public int				next_item_hunt_item_score;	//	次の報酬までに必要なポイント数
		public GachaManager.ItemData			next_item = new GachaManager.ItemData();				//	次のアイテム取得アイテム情報
		public int				special_chara_id ;		//	ガチャ演出に必要なcharacter_idの値(特別ガチャ時のみ)
		public string			special_chara_text;		//	特別ガチャ時の案内文言
		public string			how_to_play_url;		//	遊び方のURL
		public int				total_hunt_item_score;	//	現在未使用の獲得済みポイント数
		public int				end_time;				//	キャンペーン終了時間
		/// <summary>
		/// Runs in parallel with special_item_list_hunt_item_score: index i of each list comes from
		/// the same JSON element, and GetItemData relies on that pairing.
		/// </summary>
		public System.Collections.Generic.List<GachaManager.ItemData> special_item_list = new System.Collections.Generic.List<GachaManager.ItemData>();
		public System.Collections.Generic.List<int> special_item_list_hunt_item_score = new System.Collections.Generic.List<int>();
	}	
	// アニメーション演出クラス
	public class CampaignClearInfo
	{
		public string	all_get_message;	//3.16仕様書の「！obi-taroインフォメーション通知メッセージ」に記載
		public string	all_get_obi_comment;//3.16仕様書の「！キャンペーンクリア時のobi-taroコメント」に記載
	}
	public class CampaignItemData
	{
		public string hunt_name;									// ハントアイテムの名前
		public string hunt_point_name;								// ハントポイントの名前
		public int earn_hunt_item_score;							// 獲得したハントアイテムのスコア
		public int total_hunt_item_score;							// 獲得したハントアイテムのトータルスコア
		public string hunt_item_file_name;							// ハントアイテムの画像のパス
		public System.Collections.Generic.List<GachaManager.ItemData> point_bonus_list = new System.Collections.Generic.List<GachaManager.ItemData>();		// 獲得したキャンペーン報酬
		public System.Collections.Generic.List<GachaManager.ItemData> campaign_bonus_list = new System.Collections.Generic.List<GachaManager.ItemData>();	// 報酬数量アップボーナス
		
		/// <summary>
		/// Empties both lists in place rather than replacing them, so any code that still holds
		/// these list references also sees them empty.
		/// </summary>
		public void Clear()
		{
			hunt_name = string.Empty;
			hunt_point_name = string.Empty;
			earn_hunt_item_score = 0;
			total_hunt_item_score = 0;
			point_bonus_list.Clear();
			campaign_bonus_list.Clear();
		}
	}
	
	/// <summary>
	/// Created on the first GetInstance call and returned unchanged on every later call.
	/// </summary>
	private static CampaignManager instance = null;
	private CheckData checkData = null;
	private EntryData entryData = null;
	private CampaignItemData campaignItemData = null;
	private CampaignClearInfo	campaignClearInfo;
	
	static CampaignManager()
	{
	}
	private CampaignManager()
	{
	}
	
	public static CampaignManager GetInstance()
	{
			if (instance == null)
			{
				instance = new CampaignManager();
			}
			return instance;
	}
	
	public static CampaignManager I
	{
		get { return GetInstance(); }
	}
	
	/// <summary>
	/// キャンペーンの確認処理の結果を取得
	/// </summary>
	public CheckData GetCheckData
	{
		get { return this.checkData; }
	}
	
	/// <summary>
	/// キャンペーントップ画面情報を取得
	/// </summary>
	public EntryData GetEntryData
	{
		get { return this.entryData; }
	}
	
	/// <summary>
	/// キャンペーン情報を取得
	/// </summary>
	public CampaignItemData GetCampaignItemData
	{
		get { return this.campaignItemData; }
	}
	
	/// <summary>
	/// キャンペーンクリア演出情報
	/// </summary>
	public CampaignClearInfo	GetCampaignClearInfo
	{
		get { return campaignClearInfo; }
	}
	
	/// <summary>
	/// キャンペーン獲得アイテムがあるかどうか
	/// </summary>
	/// <returns>獲得アイテムがある場合はtrue</returns>
	public bool IsCampaignGetItem()
	{
		// Returns true when either reward list has entries or any hunt points were earned. For
		// example, earn_hunt_item_score 0 with one campaign bonus still returns true.
		// CampaignPopup.LoadImage uses this to decide whether any popup is shown.
		if (this.GetCampaignItemData == null)
		{
			return false;
		}
				
		return	this.GetCampaignItemData.point_bonus_list.Count > 0
			|| this.GetCampaignItemData.campaign_bonus_list.Count > 0
			|| this.GetCampaignItemData.earn_hunt_item_score > 0;
	}

	//--------------------- キャンペーントップ画面情報Get用 ---------------------
	
	//	特別アイテム一覧情報数
	public int GetItemCount()
	{
		// Reads entryData directly, so SetCampaignEntry must have run before this is called.
		return this.entryData.special_item_list.Count;
	}
	
	//	特別アイテム一覧情報取得
	public void GetItemData(int idx, out GachaManager.ItemData item, out int huntScore )
	{
		// idx indexes both parallel lists and must be below GetItemCount().
		item = this.entryData.special_item_list[idx];
		huntScore = this.entryData.special_item_list_hunt_item_score[idx];
	}

	//--------------------- 特別アイテム一覧情報Get用 ---------------------
	
	public void SetCampaignCheck(JsonData data)
	{	
		// A null response or any result other than 0 throws before the stored data is touched, so
		// a failed request leaves the previous checkData in place.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}
						
		this.checkData = null;

		// JSonデータを分割してキャンペーンデータ変数に入れてく
		this.checkData = new CampaignManager.CheckData();
			
		this.checkData.is_open = ((int)data["is_open"] == 1)? true : false;
								
		if (this.checkData.is_open)
		{
			this.checkData.image_path			= data["image_path"].ToString();
			this.checkData.button_image_path	= data["button_image_path"].ToString();
			this.checkData.popup_image_path		= data["popup_image_path"].ToString();
		}
	}


	//【キャンペーンコード 3.8追加分】
	public void SetCampaignEntry(JsonData data)
	{	
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}

		// JSonデータを分割してキャンペーンデータ変数に入れてく
		this.entryData = null;
		this.entryData = new CampaignManager.EntryData();

		// Top-level values go into entryData first. The nested next_item object is then applied to
		// the ItemData instance that EntryData already created, and its hunt_item_score is parsed
		// on its own.
		Utility.JsonToObject( this.entryData, data );
		var jsonNextItem = data["next_item"];
		Utility.JsonToObject(this.entryData.next_item , jsonNextItem);
		this.entryData.next_item_hunt_item_score	= int.Parse(jsonNextItem["hunt_item_score"].ToString());
		var jsonSpecialItem = data["special_item_list"];
		// If special_item_list is not an array, both parallel lists stay empty. Otherwise each
		// element adds one ItemData and one score parsed from its hunt_item_score text; for
		// example, an element with 30 adds 30 at the same index.
		if (jsonSpecialItem.IsArray)
		{
			Utility.JsonToList(this.entryData.special_item_list,jsonSpecialItem);
			foreach (JsonData jsonItem in jsonSpecialItem)
			{
				int huntScore = int.Parse(jsonItem["hunt_item_score"].ToString());
				this.entryData.special_item_list_hunt_item_score.Add(huntScore);
			}
		}
		
		// Reset before the lookup and rebuilt only when clear_info comes back non-null, so an
		// entry response without it drops any clear info from an earlier response.
		this.campaignClearInfo = null;
		JsonData jsonClaearInfo;
		data.TryGetValue("clear_info", out jsonClaearInfo);
		if (jsonClaearInfo != null)
		{
			this.campaignClearInfo = new CampaignManager.CampaignClearInfo();
			this.campaignClearInfo.all_get_message		= jsonClaearInfo["all_get_message"].ToString();
			this.campaignClearInfo.all_get_obi_comment	= jsonClaearInfo["all_get_obi_comment"].ToString();
		}
	}
		
	public void SetCampaignGetItemData(JsonData data)
	{	
		// Unlike the other two setters, this one rejects only null and does not check a result
		// code.
		if (data == null)
		{
			throw new Exception("request is failed.");
		}

		this.campaignItemData = null;
		this.campaignItemData = new CampaignManager.CampaignItemData();

		Utility.JsonToObject( this.campaignItemData, data );

		// Each bonus list is filled only when its JSON value is an array; otherwise it stays
		// empty.
		var item_bonus = data["point_bonus_list"];
		if (item_bonus.IsArray)
		{
			Utility.JsonToList(this.campaignItemData.point_bonus_list,item_bonus);
		}
		
		var campaign_bonus = data["campaign_bonus_list"];
		if (campaign_bonus.IsArray)
		{
			Utility.JsonToList(this.campaignItemData.campaign_bonus_list,campaign_bonus);
		}
	}	
	
	/// <summary>キャンペーン報酬を消して良い場合はnullにする</summary>
	public void ClearGetItemData()
	{
		// campaignItemData must be non-null here; CampaignPopup checks for null before calling.
		this.campaignItemData.Clear();
		this.campaignItemData = null;
	}
}
