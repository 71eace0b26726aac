/*
 * Holds the personal and house rank tables loaded from the server in one eagerly created shared
 * instance. The Request methods add the list endpoints to an ApiRequest, and the Set methods parse
 * the responses, replacing the stored list each time. Lookups by charm walk a list in stored order
 * and treat each entry's Charm as the threshold for reaching that rank. They give sensible answers
 * only when the entries arrive sorted by ascending charm.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// ランク画面で使用するランク一覧クラス
/// </summary>
public sealed class RankManager
{
	/** 個人ランク一覧 */
	private List<RankData> selfList;

	/** お家ランク一覧 */
	private List<RankData> houseList;


	// シングルトンの作成
	private RankManager()
	{
		this.selfList = new List<RankData>();
		this.houseList = new List<RankData>();
	}

	private static RankManager instance = new RankManager();
	public static RankManager GetInstance()
	{
		return instance;
	}

	public static RankManager I
	{
		get
		{
			return instance;
		}
	}


	/** 取得済み個人ランクデータ一覧を取得する(ランク表示用) */
	public RankData GetSelfRankData(int index)
	{
		try
		{
			return selfList[index];
		}
		catch (ArgumentOutOfRangeException e)
		{
			// An out-of-range index asserts and then falls through to a new empty RankData instead
			// of throwing to the caller.
			Utility.ASSERT_MESS(false, e.ToString());
		}

		return new RankData();
	}

	/** 取得済み個人ランクデータ一覧を取得する(人気度表示用) */
	public List<RankData> SelfRankDatas
	{
		get
		{
			return this.selfList;
		}
	}

	/** 取得済みお家ランクデータ一覧を取得する(表示用) */
	public RankData GetHouseRankData(int index)
	{
		try
		{
			return houseList[index];
		}
		catch (ArgumentOutOfRangeException e)
		{
			Utility.ASSERT_MESS(false, e.ToString());
		}

		return new RankData();
	}

	/** 取得済みお家ランクデータ一覧を取得する(インテリア表示用) */
	public List<RankData> HouseRankDatas
	{
		get
		{
			return this.houseList;
		}
	}

	/** お家ランクデータのカウント取得 */
	public int HouseCount
	{
		get
		{
			return houseList.Count;
		}
	}

	/** リクエストに個人ランクデータ一覧取得リクエストを追加する */
	public void RequestSelfRankList(ApiRequest request)
	{
		request.AddPreRequest("/user/person/rank_list", null);
	}

	/** 結果から個人ランクデータ一覧を保存する */
	public void SetSelfRankList(JsonData data)
	{
		// A null payload or a nonzero result throws before the clear, so a failed response leaves
		// the previously stored ranks intact.
		if( null == data ||
			(int)data["result"] != 0 )
		{
			throw new System.Exception("request is failed.");
		}

		selfList.Clear();

		// ランク情報
		JsonData rankInfo;
		// If the response has no rank key, the list stays empty after the clear.
		if( data.TryGetValue("rank", out rankInfo) )
		{
			foreach( JsonData jsonData in rankInfo )
			{
				RankData info = new RankData();

				info.RankId   = Utility.JsonToInt("m_rank_id", jsonData);
				info.Charm    = Utility.JsonToInt("charm", jsonData);
				info.RankName = Utility.JsonToString("rank_name", jsonData);

				selfList.Add(info);
			}
		}
	}
	
	/** 現在の魅力からランク名を取得する */
	public string GetSelfRankName(int charm)
	{
		string rankName = string.Empty;
		// Exists stops at the first true, so rankName ends as the last entry whose Charm is at or
		// below charm. With thresholds 0, 100 and 300 and a charm of 150, the result is the 100
		// entry's name. A charm below the first threshold returns an empty string.
		selfList.Exists(
			(RankData rank) =>
			{
				// ランクデータの魅力より、現在の魅力が低い場合は終了
				if( rank.Charm > charm ) {
					return true;
				}
				rankName = rank.RankName;
				return false;
			}
		);

		return rankName;
	}

	/** リクエストにお家ランク情報取得リクエストを追加する */
	public static void RequestHouseRankList(ApiRequest request)
	{
		request.AddPreRequest("/user/person/house_rank_list", null);
	}

	/** 結果からお家ランク情報を保存する */
	public void SetHouseRankList(JsonData data)
	{
		if( null == data ||
			(int)data["result"] != 0 )
		{
			throw new System.Exception("request is failed.");
		}

		houseList.Clear();

		// ランク情報
		JsonData rankInfo;
		if( data.TryGetValue("rank", out rankInfo) )
		{
			foreach( JsonData jsonData in rankInfo )
			{
				RankData info = new RankData();

				info.RankId      = Utility.JsonToInt   ("m_room_rank_id" , jsonData);
				info.Charm       = Utility.JsonToInt   ("charm"          , jsonData);
				info.RankName    = Utility.JsonToString("rank_name"      , jsonData);
				info.EffectPoint = Utility.JsonToInt   ("effect_point"   , jsonData);

				houseList.Add(info);
			}
		}
	}

	/** 現在の魅力からお家ランク名を取得する */
	public string GetHouseRankName(int charm)
	{
		string rankName = string.Empty;
		houseList.Exists(
			(RankData rank) =>
			{
				// ランクデータの魅力より、現在の魅力が低い場合は終了
				if( rank.Charm > charm ) {
					return true;
				}
				rankName = rank.RankName;
				return false;
			}
		);

		return rankName;
	}


	/** 渡されたルームの魅力で現在のランクデータを取得 */
	public RankData GetRank(int roomCharm)
	{
		// Uses the same walk as GetHouseRankName but returns the entry itself; the result is null
		// when roomCharm is below the first threshold or the list is empty.
		RankData ret = null;
		foreach( RankData houseRank in HouseRankDatas )
		{
			if( roomCharm < houseRank.Charm )
			{
				break;
			}
			ret = houseRank;
		}
		return ret;
	}


	/** 渡されたルームの魅力で次回のランクデータを取得 */
	public RankData GetNextRank(int roomCharm)
	{
		// Returns the first entry whose threshold exceeds roomCharm, so thresholds 0, 100 and 300
		// with a charm of 150 give the 300 entry. At the top rank the result is null.
		RankData ret = null;
		foreach( RankData houseRank in HouseRankDatas )
		{
			if( roomCharm < houseRank.Charm )
			{
				ret = houseRank;
				break;
			}
		}
		return ret;
	}
}
