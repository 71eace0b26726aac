/*
 * Holds the app's gacha state in a singleton created on first use: the banner list, a collection
 * sheet, the last play result and a status record. Each setter checks that the LitJson response's
 * result field is 0 and throws otherwise. Fields are parsed with int.Parse, so a non-numeric value
 * aborts partway through. SetGachaListData merges newly received entries with those already held,
 * keyed by series id, while the collection and result setters clear and refill their objects in
 * place. Query helpers filter the stored lists by rarity, new and bonus flags, story numbers or
 * sale ids.
 */
using LitJson;
using System;
using System.Collections.Generic;

public sealed class GachaManager
{
	#region enum

	/// <summary>
	/// ガチャカテゴリ
	/// </summary>
	public enum EGachaCategory : int
	{
		eInterior	= 1,
		eAvatar		= 2,
		ePackage	= 3,
	}

	/// <summary>
	///  レアリティ
	/// </summary>
	public enum EItemRarity : int
	{
		/// <summary>
		/// _GetCollectionItem compares these values against ItemData.rare, so they must match the
		/// rarity numbers in the collection data.
		/// </summary>
		eNormal		= 1,
		eRare		= 2,
		ePremiume	= 3,
	}
	/// <summary>
	/// 課金ポイントタイプ
	/// </summary>
	public enum EChargeType : int
	{
		eAppliPoint = 1,
		eDiaPoint	= 2,
	}
	/// <summary>
	/// セール・フィーバーフラグ
	/// </summary>
	public enum ESaleType : int
	{
		Sale		= 1,
	}

	#endregion

	#region data

	/// <summary>
	/// ガチャ一覧
	/// </summary>
	public class GachaListData
	{
		/// <summary>最新状態か</summary>
		public bool latest;
		/// <summary>
		///  TOP勧告文
		/// </summary>
		public string top_solicitation_text;
		/// <summary>
		/// ガチャ数量
		/// </summary>
		public int gacha_num;
		/// <summary>
		/// ガチャ詳細
		/// </summary>
		public List<GachaData> gacha_data = new List<GachaData>();

		/// <summary>
		/// ガチャ一覧データをクリアする
		/// </summary>
		public void Clear()
		{
			// Resets the text, count and entries but leaves latest as it was.
			top_solicitation_text = string.Empty;
			gacha_num = 0;
			gacha_data.Clear();
		}

		/// <summary>
		/// ガチャデータ
		/// </summary>
		public class GachaData
		{
			/// <summary>
			///  ガチャID
			/// </summary>
			public int m_collection_series_id;
			/// <summary>
			///  シリーズタイプ
			/// </summary>
			public int series_type;
			/// <summary>
			///  課金ポイントタイプ
			/// </summary>
			public int charge_type;
			/// <summary>
			///  回数(ガシャ１回の料金)
			/// </summary>
			public int expenditure;
			/// <summary>
			///  ガチャ数
			/// </summary>
			public int play_num;
			/// <summary>
			///  連続回数
			/// </summary>
			public int continuity_num;
			/// <summary>
			/// 連続消費料金
			/// </summary>
			public int continuity_expenditure;
			/// <summary>
			///  TOP画面バナー素材格納フォルダ
			/// </summary>
			public string ui_top_folder_path;
			/// <summary>
			///  バナーデータパス
			/// </summary>
			public string banner;
			/// <summary>
			///  勧告文
			/// </summary>
			public string solicitation_text;
			/// <summary>
			///  フィーバーフラグ
			/// </summary>
			public int fever_flag;
			/// <summary>
			///  最新フラグ
			/// </summary>
			public int new_flag;
			/// <summary>
			///  セールフラグ
			/// </summary>
			public int sale_flag;
			/// <summary>
			///  アイテム一覧へリンクURL
			/// </summary>
			public string pickup_url;
			/// <summary>
			///  ガチャ開催開始日時
			/// </summary>
			public DateTime start_date;
			/// <summary>
			///  ガチャ最終日
			/// </summary>
			public DateTime end_date;
			/// <summary>
			/// ガチャに出現するアイテム
			/// </summary>
			public List<ItemData> gacha_item = new List<ItemData>();

			/// <summary>
			///  初期化
			/// </summary>
			public void Clear()
			{
				// start_date and end_date are not reset here.
				m_collection_series_id	= 0;
				series_type				= 0;
				charge_type				= 0;
				expenditure				= 0;
				play_num				= 0;
				continuity_num			= 0;
				continuity_expenditure	= 0;
				ui_top_folder_path		= string.Empty;
				banner					= string.Empty;
				solicitation_text		= string.Empty;
				fever_flag				= 0;
				new_flag				= 0;
				sale_flag				= 0;
				pickup_url				= string.Empty;

				gacha_item.Clear();
			}
		}
	};
	/// <summary>
	///  コレクションシート
	/// </summary>
	public class CollectionSheatData
	{
		/// <summary>
		///  アイテム数
		/// </summary>
		public int item_num;
		/// <summary>
		/// キャラクタID
		/// </summary>
		public int m_chara_id;
		/// <summary>
		///  キャラクターのコメント
		/// </summary>
		public string chara_comment;

		/// <summary>
		/// アイテムデータ
		/// </summary>
		public List<ItemData> item_data = new List<ItemData>();

		/// <summary>
		///  初期化処理
		/// </summary>
		public void Clear()
		{
			// m_chara_id and chara_comment are left as they were; SetCollectionSheat overwrites
			// them right after calling this.
			item_num = 0;
			item_data.Clear();
		}
	};
	/// <summary>
	/// ガチャ一覧
	/// </summary>
	public class GachaResultData
	{
		/// <summary>
		/// アイテム数
		/// </summary>
		public int item_num;

		/// <summary>
		///  ボーナス詳細
		/// </summary>
		public string bonus_details;

		/// <summary>
		/// スペシャルアイテム売却金額
		/// </summary>
		public int sell_price;

		/// <summary>
		/// アイテムデータ
		/// </summary>
		public List<ItemData> item_data				= new List<ItemData>();
		/// <summary>
		/// Filled from the response's sale_data array and grouped by GetSaleItemList.
		/// </summary>
		public List<ItemData> sale_item_data		= new List<ItemData>();

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Clear()
		{
			// sell_price is not reset here; SetGachaResultPlay sets it right after.
			item_num = 0;
			bonus_details = string.Empty;

			item_data.Clear();
			sale_item_data.Clear();
		}
	};

	/// <summary>
	/// アイテムデータ
	/// </summary>
	public class ItemData
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public int m_item_id;
		/// <summary>
		/// 着せ替えアイテムID
		/// </summary>
		public int m_avatar_item_id;
		/// <summary>
		/// 住宅アイテムID
		/// </summary>
		public int m_avatar_room_item_id;
		/// <summary>
		/// 交換ポイント
		/// </summary>
		public int appli_point;
		/// <summary>
		/// ガチャポイント
		/// </summary>
		public int gacha_point;
		/// <summary>
		/// ラブポイント
		/// </summary>
		public int love_point;
		/// <summary>
		/// 取得アイテムID(ボイスアルバムを取得)
		/// </summary>
		public int m_voice_album_id;
		/// <summary>
		///  取得アイテムID(シナリオアルバムを取得)
		/// </summary>
		public int m_story_album_id;
		/// <summary>
		///  取得アイテムID(イラストアルバムを取得)
		/// </summary>
		public int m_live2d_album_id;
		/// <summary>
		///  取得アイテムID(3Dアルバムを取得)
		/// </summary>
		public int m_illustration_album_id;
		/// <summary>
		///  アイテムカテゴリ
		/// 0:その他、1:ダイヤ、2:ラブポイント、3:バトルポイント、4:着せ替えアイテム枠数拡張、5:住宅アイテム枠数拡張、
		/// 6:問題解決ボックス、7:イタズラボックス、8:イベントアイテム、9.6：スキップチケット
		/// </summary>
		public int category;
		/// <summary>
		///  名称
		/// </summary>
		public string name;
		/// <summary>
		/// 詳細
		/// </summary>
		public string details;
		/// <summary>
		/// キャラクタID
		/// </summary>
		public int m_chara_id;
		/// <summary>
		/// 画像ファイル名
		/// </summary>
		public string image_file_name;
		/// <summary>
		/// ストーリー定義ファイルパス
		/// </summary>
		public string story_file_name;
		/// <summary>
		/// アイテムレアリティ
		/// </summary>
		public int rare;
		/// <summary>
		/// 取得アイテムの新規フラグ
		/// </summary>
		public int new_flag;
		/// <summary>
		/// ボーナスフラグ
		/// </summary>
		public int bonus_flag;
		/// <summary>
		/// アルバム取得済みフラグ
		/// </summary>
		public int get_flag;
		/// <summary>
		/// ボーナスコメント
		/// </summary>
		public string bonus_comment;
		/// <summary>
		/// チャーム値
		/// </summary>
		public int charm;
		/// <summary>
		/// Item.EItemに変換
		/// </summary>
		/// <param name="type"></param>
		/// <param name="id"></param>
		public void GetData(out Item.EItem type, out int id)
		{
			// Reports the first positive id in this fixed order, with the type at the same index
			// in type_array, so the two arrays must stay aligned. For example, m_avatar_item_id 0
			// and m_avatar_room_item_id 12 give Interior with id 12, and the four album ids map to
			// NotType.
			int []id_array = 
			{
				m_avatar_item_id, 
				m_avatar_room_item_id, 
				appli_point, 
				gacha_point,
				love_point,
				m_voice_album_id,
				m_story_album_id,
				m_live2d_album_id,
				m_illustration_album_id,
			};
			Item.EItem[] type_array =
			{
				Item.EItem.Avatar,
				Item.EItem.Interior,
				Item.EItem.Coin,
				Item.EItem.GachaPoint,
				Item.EItem.LovePoint,
				Item.EItem.NotType,
				Item.EItem.NotType,
				Item.EItem.NotType,
				Item.EItem.NotType,
			};

			for(int i=0; i<id_array.Length; ++i)
			{
				if( id_array[i] > 0 )
				{
					type = type_array[i];
					id = id_array[i];
					return;
				}
			}
			
			// Fallback when all nine ids are zero or less: category is cast directly, so 6 becomes
			// Item and 8 becomes EventItem, with m_item_id as the id.
			type = (Item.EItem)category;
			id = m_item_id;

		}

	};

	/// <summary>
	/// ガチャステータス
	/// </summary>
	public class SGachaStatus
	{
		/// <summary>
		/// Stored as an int through SetStatus; eWait is 0 and the rest count up from it, so eLoad
		/// is 6 and eAfterLimitedGacha is 7.
		/// </summary>
		public enum EDirectionStatus : int
		{
			eWait = 0,
			eStart,
			eBefore,
			eStory,
			eAfter,
			eGetShow,
			eLoad,					// 一覧を取得済み：一覧の通信をせずに読み込む
			eAfterLimitedGacha,		// 限定ガチャの後：演出画面から開く
		}

		/// <summary>
		///  演出ステータス
		/// </summary>
		public int eStatus;
		/// <summary>
		/// 対象のガチャID
		/// </summary>
		public int targetGachaId;
		/// <summary>
		/// 選択したアイテムの番号
		/// </summary>
		public int targetItemCounter;
		/// <summary>
		/// ガチャ画面を強制的に開くフラグ
		/// </summary>
		public bool forceTopScene;

		/// <summary>
		///  初期化
		/// </summary>
		public void Clear()
		{
			// -1 marks that no gacha and no item are selected; eStatus is not reset here.
			targetGachaId = -1;
			targetItemCounter = -1;
			forceTopScene = false;
		}
		/// <summary>
		/// ステータスの設定
		/// </summary>
		/// <param name="i_eStatus"></param>
		public void SetStatus( EDirectionStatus i_eStatus )
		{
			eStatus = (int)i_eStatus;
		}
	};

	#endregion

	#region method

	/*****************************************************************/
	private GachaManager()
	{
		// Runs once, when the singleton is created; _GachaStatus already exists because field
		// initializers run before the constructor body.
		GachaStatus.Clear();
	}

	/// <summary>
	///  ガチャステータスを取得
	/// </summary>
	public SGachaStatus GachaStatus
	{
		get { return _GachaStatus; }
		set { _GachaStatus = value; }
	}
	/// <summary>
	/// ガチャ一覧データを取得
	/// </summary>
	public GachaListData ListData
	{
		get { return _ListData; }
	}
	/// <summary>
	///  ガチャコレクションデータを取得
	/// </summary>
	public CollectionSheatData CollectionData
	{
		get { return _CollectionData; }
	}
	/// <summary>
	///  ガチャ結果データを取得
	/// </summary>
	public GachaResultData ResultData
	{
		get { return _ResultData; }
	}

	/// <summary>
	///  ガチャデータを取得
	/// </summary>
	public static GachaManager GetInstance()
	{
		// Created on first use; every later call returns the same object.
		if (instance == null)
		{
			instance = new GachaManager();
		}
		return instance; 
	}
	/// <summary>
	///  ガチャデータを取得
	/// </summary>
	public static GachaManager I
	{
		get
		{
			return GetInstance();
		}
	}

	/// <summary>
	///  ガチャリストから指定したガチャデータを取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public GachaListData.GachaData FindGachaData(int id)
	{
		// Returns the first entry with a matching series id, or null when none matches.
		foreach (GachaListData.GachaData data in ListData.gacha_data)
		{
			if(data.m_collection_series_id == id )
			{
				return data;
			}
		}

		return null;
	}
	/// <summary>
	/// セル限定配列をプレミアム配列に変換して戻す
	/// </summary>
	/// <returns></returns>
	public List<ItemData> getPremiumeItem(int id)
	{
		// Filters CollectionData.item_data to entries with rare equal to 3, returning a new list
		// that holds the same ItemData objects.
		return _GetCollectionItem(EItemRarity.ePremiume);
	}

	/// <summary>
	/// セル限定配列をレア配列に変換して戻す
	/// </summary>
	/// <returns></returns>
	public List<ItemData> getRareItem(int id)
	{
		return _GetCollectionItem(EItemRarity.eRare);
	}

	/// <summary>
	/// セル限定配列をノーマル配列に変換して戻す
	/// </summary>
	/// <returns></returns>
	public List<ItemData> getNormalItem(int id)
	{
		return _GetCollectionItem(EItemRarity.eNormal);
	}
	/// <summary>
	/// 結果から、新規で獲得したアイテム数を戻す
	/// </summary>
	/// <returns></returns>
	public int getResultNewItemNum()
	{
		//result_num とnewflagを見てカウントする。
		int num = 0;
		// Counts items with new_flag 1 and bonus_flag 0, the same test getResultNewItemList uses,
		// so bonus items are left out even when new.
		foreach (ItemData item in I.ResultData.item_data)
		{
			if (item.new_flag == 1 && item.bonus_flag == 0)
			{
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// 結果から、新規で獲得したアイテムデータを戻す.
	/// </summary>
	/// <returns></returns>
	public List<ItemData> getResultNewItemList()
	{
		List<ItemData> list = new List<ItemData>();
		foreach(var item in I.ResultData.item_data) {
			if(item.new_flag == 1 && item.bonus_flag == 0)
			{
				list.Add(item);
			}
		}

		return list;
	}

	/// <summary>
	/// 結果から、売却リストを取得
	/// </summary>
	/// <returns></returns>
	public List<SaleItem> GetSaleItemList()
	{
		// Groups sale items by avatar or room id and counts duplicates: two entries with
		// m_avatar_item_id 40 give one SaleItem with Num 2. Entries with neither id are skipped.
		var saleItemList = new List<SaleItem>();
		SaleItem saleItem;
		foreach(ItemData item in I.ResultData.sale_item_data) {
			if(item.m_avatar_item_id > 0 || item.m_avatar_room_item_id > 0) {
				saleItem = new SaleItem();
				saleItem.ItemName = item.name;
				saleItem.Num = 1;
				// When both ids are set, the avatar id is used.
				saleItem.ClosetItemId = item.m_avatar_item_id > 0 ? item.m_avatar_item_id : item.m_avatar_room_item_id;
				saleItem.SaleType = item.m_avatar_item_id > 0 ? SaleItem.ESaleType.Closet : SaleItem.ESaleType.House;

				// Exists doubles as the merge step: the predicate raises Num on the first entry
				// with the same id and stops, and only an unseen id is appended. Avatar and room
				// ids share one key here, so equal numbers from the two kinds are counted
				// together.
				if(!saleItemList.Exists( (SaleItem saleItem1) => {
					if(saleItem1.ClosetItemId == (item.m_avatar_item_id > 0 ? item.m_avatar_item_id : item.m_avatar_room_item_id)) {
						saleItem1.Num += 1;
						return true;
					}
					return false;
				})) {
					saleItemList.Add(saleItem);
				}
			}
		}

		return saleItemList;
	}
	/// <summary>
	///  獲得アイテムからストーリーIDを返す。
	///  今は、最大３つまで。
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public int getResultStoryId(int num)
	{
		// Walks the result items in order and returns the story number of the num-th new item
		// (counting from zero) whose story_file_name parses to a positive int, or 0 when there are
		// fewer. New items named "0", "12" and "15" with num 1 return 15.
		int id = 0;
		int cnt = 0;
		foreach (ItemData item in I.ResultData.item_data)
		{
			// A name that does not parse sets cnt to 0, so that item is skipped.
			int.TryParse(item.story_file_name.ToString(), out cnt);

			//とにかくまずは、　ストーリーあり　と　新規　
			if (cnt > 0 && item.new_flag == 1)	
			{
				if (id == num)
				{
					return cnt;
				}
				id++;
			}
		}

		return 0;
	}

	/// <summary>
	/// ガチャリスト
	/// </summary>
	public void ClearGachaList()
	{
		_ListData.Clear();
	}
	public void SetGachaListData(JsonData data)
	{
		// A non-zero result code throws before any stored state is touched.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("gacha list data request is failed.");
		}
		_ListData.top_solicitation_text =	data["top_solicitation_text"].ToString();
		_ListData.gacha_num				=	int.Parse(data["gacha_num"].ToString());
		
		JsonData gcData	=	data["gacha_data"];

		GachaListData listData = new GachaListData();
		GachaListData.GachaData gachaData = null;

		// gacha_num bounds the loop, so the array must hold at least that many entries; when
		// gacha_data is not an array, no entry is parsed.
		for (int i = 0; i < _ListData.gacha_num; ++i)
		{
			if(gcData.IsArray)
			{
				gachaData			= new GachaListData.GachaData();
				int series_id		= int.Parse(gcData[i]["m_collection_series_id"].ToString());
				gachaData.m_collection_series_id = series_id;
				SetGachaList(gcData[i], gachaData);

				listData.gacha_data.Add(gachaData);
			}
		}

		//登録されている物と、新規に追加された物を整理する
		_ListData.gacha_data.ForEach((GachaListData.GachaData oldData) =>
		{
			// Appends every earlier entry whose series id is missing from the new response after
			// the new ones, so old entries survive a refresh until ClearGachaList runs; when an id
			// repeats, the new data wins.
			if( (gachaData = listData.gacha_data.Find((GachaListData.GachaData newData) =>
            {
                return oldData.m_collection_series_id == newData.m_collection_series_id;
            })) == null)
			{
				listData.gacha_data.Add(oldData);
			}
		});

		// Recounted after the merge, so it can be larger than the count the server sent.
		listData.gacha_num = listData.gacha_data.Count;
		_ListData = null;
		_ListData = listData;
		// Marks the list as freshly fetched.
		_ListData.latest = true;
	}
	private void SetGachaList(JsonData json, GachaListData.GachaData data)
	{
		// Each numeric field goes through ToString and int.Parse, so a JSON number 3 and a string
		// "3" are both accepted, and non-numeric text throws a FormatException.
		data.series_type			= int.Parse(json["series_type"].ToString());
		data.charge_type			= int.Parse(json["charge_type"].ToString());
		data.expenditure			= int.Parse(json["expenditure"].ToString());
		data.play_num				= int.Parse(json["play_num"].ToString());
		data.continuity_num			= int.Parse(json["continuity_num"].ToString());
		data.continuity_expenditure = int.Parse(json["continuity_expenditure"].ToString());
		data.ui_top_folder_path		= json["ui_top_folder_path"].ToString();
		data.banner					= json["banner_file_path"].ToString();
		data.solicitation_text		= json["solicitation_text"].ToString();
		data.fever_flag				= int.Parse(json["fever_flag"].ToString());
		data.new_flag				= int.Parse(json["new_flag"].ToString());
		data.sale_flag				= int.Parse(json["sale_flag"].ToString());
		data.pickup_url				= json["pickup_url"].ToString();

		DateTime dt;
		// A date is set only when it parses; otherwise a new GachaData keeps DateTime.MinValue.
		if(DateTime.TryParse(json["start_date"].ToString(), out dt))
		{
			data.start_date = DateTime.Parse(json["start_date"].ToString());
		}
		
		if (DateTime.TryParse(json["end_date"].ToString(), out dt))
		{
			data.end_date = DateTime.Parse(json["end_date"].ToString());
		}

		JsonData itemArray	= json["gacha_item"];
		if (itemArray.IsArray)
		{
			Utility.JsonToList<ItemData>(data.gacha_item, itemArray);
		}
	}

	/// <summary>
	///  コレクションシートのセットアップ
	/// </summary>
	/// <param name="data"></param>
	public void SetCollectionSheat(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("gacha list data request is failed.");
		}
		JsonData array = data["item_data"];
		// The array is checked before anything is cleared, so broken data throws and the previous
		// sheet is kept.
		if (array.IsArray)
		{
			_CollectionData.Clear();

			_CollectionData.item_num	= int.Parse(data["item_num"].ToString());
			_CollectionData.m_chara_id	= int.Parse(data["m_chara_id"].ToString());

			_CollectionData.chara_comment = data["chara_comment"].ToString();

			Utility.JsonToList<ItemData>(_CollectionData.item_data, array);
		}
		else
		{
			throw new Exception("broken collectionSeet data.");
		}
	}

	/// <summary>
	/// ガチャプレイ結果のデータをセットアップ
	/// </summary>
	public void SetGachaResultPlay(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("gacha list data request is failed.");
		}
		// Unlike the list, the result is cleared and refilled in the same object, so references
		// held elsewhere see the new values.
		_ResultData.Clear();

		_ResultData.item_num = int.Parse(data["item_num"].ToString());
		_ResultData.sell_price = int.Parse(data["sell_price"].ToString());
		_ResultData.bonus_details = data["bonus_details"].ToString();
		JsonData itemArray = data["item_data"];
		if (itemArray.IsArray)
		{
			_ResultData.item_num = int.Parse(data["item_num"].ToString());
			Utility.JsonToList<ItemData>(_ResultData.item_data, itemArray);
		}
		// When sale_data is not an array, sale_item_data stays empty from the Clear above.
		itemArray = data["sale_data"];
		if (itemArray.IsArray)
		{
			Utility.JsonToList<ItemData>(_ResultData.sale_item_data, itemArray);
		}
		
	}

	/// <summary>
	/// セル限定配列を変換して戻す
	/// </summary>
	/// <param name="rarity"></param>
	/// <returns></returns>
	private List<ItemData> _GetCollectionItem(EItemRarity rarity)
	{
		// Compares the raw rare int with the enum value, so a rare outside 1 to 3 matches no
		// query.
		List<ItemData> list = new List<ItemData>();

		foreach (ItemData item in CollectionData.item_data)
		{
			if(item.rare == (int)rarity)
			{
				list.Add(item);
			}
		}

		return list;
	}

	/// <summary>
	/// 外部からのデバッグ用アクセス
	/// </summary>
	/// <param name="id"></param>
	public void SetTest(int id)
	{
		// Writes straight into the status object and changes nothing else.
		_GachaStatus.targetGachaId = id;
	}



	#endregion

	#region member

	private static	GachaManager			instance;
	private			SGachaStatus			_GachaStatus			= new SGachaStatus();
	/// <summary>
	/// SetGachaListData swaps in a new object here, so a ListData reference taken earlier keeps the
	/// old list; the collection and result objects are refilled in place instead.
	/// </summary>
	private			GachaListData			_ListData				= new GachaListData();
	private			CollectionSheatData		_CollectionData			= new CollectionSheatData();
	private			GachaResultData			_ResultData				= new GachaResultData();

	#endregion
}
