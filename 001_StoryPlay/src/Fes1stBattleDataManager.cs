/*
 * Keeps one shared store for festival battle data. SetBattleResult fills ResultData from a JSON
 * response and marks it as set. ResetOverrides clears the per-battle textures, flags and
 * before-battle point values. SetCharaComment keeps a display message only when the response
 * result is zero. UserListParam builds request parameters whose exclude lists are the Rivals and
 * Friends arrays held in the shared store, so those arrays should be assigned before Create is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Fes1stBattleDataManager
{
	public struct UserListParam
	{
		[Index(0)]
		public IdList req_rival_list;

		[Index(1)]
		public IdList req_supporter_list;

		[Index(2)]
		public int fes_stage_id;

		/// <summary>
		/// This overload leaves fes_stage_id at 0. Both overloads pass the store's array references
		/// as they are, so an unassigned Rivals or Friends gives a null exclude list.
		/// </summary>
		public static UserListParam Create()
		{
			return new UserListParam()
			{
				req_rival_list = new IdList()
				{
					exclude_sns_id_list = I.Rivals
				},
				req_supporter_list = new IdList()
				{
					exclude_sns_id_list = I.Friends
				}
			};
		}

		public static UserListParam Create(int fesStageId)
		{
			return new UserListParam()
			{
				req_rival_list = new IdList()
				{
					exclude_sns_id_list = I.Rivals
				},
				req_supporter_list = new IdList()
				{
					exclude_sns_id_list = instance.Friends
				},
				fes_stage_id = fesStageId
			};
		}

		public struct IdList
		{
			public int[] exclude_sns_id_list;
		}
	}
	
	#region Singleton
	private static Fes1stBattleDataManager instance = new Fes1stBattleDataManager();
	private Fes1stBattleDataManager() {}
	public static string KEY_NAME="Fes1stBattleResultData";
	#endregion
	
	#region Property
	public ResultData Data { get { return _Data; } }
	private ResultData _Data = new ResultData();

	public BonusChanceData BounsData { get { return _BonusData; } }
	private BonusChanceData _BonusData = new BonusChanceData();
	
	public StatusData Status { get { return _Status; } }
	private StatusData _Status = new StatusData();
	
	public int[] Rivals = null;
	
	public int[] Friends = null;
	
	public Texture2D RivalTexture = null;
	
	public Texture2D FriendTexture = null;
	
	public Texture2D RivalAvatarTexture = null;
	
	public bool DontUseBattleAPI = false;
	
	public int beforeLovePoint = 0;
	
	public int beforeAppliPoint = 0;
	
	public string CharaComment = null;
	#endregion
	
	#region Method
	public class ResultData
	{
		public bool isPlayScript = false;

		public int stage_open;

		public List<Fes1stBattleDataManager.ResultData.Fes1stItemData> itemList = new List<Fes1stBattleDataManager.ResultData.Fes1stItemData>();
		
		public StageData stageData = new StageData();
		
		public bool isSet = false;
		public ResultData () { Clear (); }
		
		public void Clear ()
		{
			isPlayScript = false;
			stage_open = 0;
			itemList.Clear ();
			stageData.Clear ();
			isSet = false;
		}
		
		public class StageData
		{
			
			public int stage_level_id;
			
			public string script_file_name;
			
			public string stage_file_name;
			
			public string dress_file_name;
			
			public int battle_game_score;
			
			public StageData()
			{
				
			}
			
			public void Clear ()
			{
				stage_level_id = 0;
				script_file_name = null;
				stage_file_name = null;
				dress_file_name = null;
				battle_game_score = 0;
			}
		}
		
		public class Fes1stItemData : GachaManager.ItemData
		{
			public int fes_point;

			public Fes1stItemData ()
			{
			}
			
			/// <summary>
			/// values and types are parallel arrays, and the first positive value in their order
			/// wins. For example, m_avatar_item_id 0 and m_avatar_room_item_id 12 yield Interior
			/// with id 12. Album ids and fes_point map to NotType. When no value is positive, the
			/// item's category and m_item_id are used instead.
			/// </summary>
			public void GetData (out Item.EItem type, out int id)
			{
				int[] values = { m_avatar_item_id, m_avatar_room_item_id, appli_point, gacha_point, love_point, m_voice_album_id, m_story_album_id, m_live2d_album_id, m_illustration_album_id, fes_point };
				Item.EItem[] types = { Item.EItem.Avatar, Item.EItem.Interior, Item.EItem.Coin, Item.EItem.GachaPoint, Item.EItem.LovePoint, Item.EItem.NotType, Item.EItem.NotType, Item.EItem.NotType, Item.EItem.NotType, Item.EItem.NotType };
				for( int i=0; i<types.Length; ++i )
				{
					if( values[i] > 0 )
					{
						type = types[i];
						id = values[i];
						return;
					}
				}
				type = (Item.EItem)category;
				id = m_item_id;
				return;
			}
		}
	}
	
	public class BonusChanceData
	{
		public bool isPlayChanceGame = false;
		public int comboCount;
		public int reward;
		public int[] played_voices = null;
		
		public BonusChanceData ()
		{
			
		}
		
		public void Clear ()
		{
			isPlayChanceGame = false;
			comboCount = 0;
			reward = 0;
			played_voices = null;
		}
	}
	
	public class BattleResultData
	{
		public int playerWins;
		public int lovePoint;
		public int coinNum;
		public int feverLovePoint;
		public int feverCoinNum;
		public int gachaPoint;
		public int chatPoint;
		
		public BattleResultData()
		{}
		
		public void Clear()
		{
			playerWins = 0;
			lovePoint = 0;
			coinNum = 0;
			feverLovePoint = 0;
			feverCoinNum = 0;
			gachaPoint = 0;
			chatPoint = 0;
		}
	}
	
	public static Fes1stBattleDataManager GetInstance()
	{
		return instance;
	}
	
	public static Fes1stBattleDataManager I
	{
		get
		{
			return instance;
		}
	}
	
	public void SetBattleResult( JsonData data )
	{
		// A null response or a nonzero result throws before Clear runs, so earlier result data is
		// kept.
		if( data == null || (int)data["result"] != 0 )
		{
			throw new System.Exception( "login bonus data request is failed." );
		}
		
		// Clearing happens before parsing. If a later step throws, Data is left partly filled and
		// isSet stays false.
		_Data.Clear ();
		_Data.stage_open = int.Parse( data["stage_open"].ToString() );
		JsonData itemList = data["item_list"];
		if( itemList.IsArray )
		{
			Utility.JsonToList (_Data.itemList, itemList);
		}
		// Each list entry reads item_category_type from the JSON element at the same index, which
		// assumes the list entries line up with the array elements.
		for (int i = 0; i < _Data.itemList.Count; ++i)
		{
			_Data.itemList [i].category = int.Parse (itemList[i]["item_category_type"].ToString ());
		}

		// stage_info is read only when stage_open is positive. Only script_file_name is copied,
		// and the other StageData fields keep their cleared values.
		if( 0 < _Data.stage_open )
		{
			JsonData stage_info = data["stage_info"];
			_Data.stageData.script_file_name = stage_info["script_file_name"].ToString();
		}
		_Data.isSet = true;
	}
	
	public void ResetOverrides()
	{
        // Data, BounsData, Status, Rivals, Friends and CharaComment are not reset here.
        RivalAvatarTexture = FriendTexture = RivalTexture = null;
        DontUseBattleAPI = false;
        beforeLovePoint = 0;
        beforeAppliPoint = 0;
	}
	
	public void SetCharaComment (JsonData data)
	{
		JsonData result;
		// A missing, non-integer or nonzero result leaves the previous CharaComment unchanged.
		if (data != null && data.TryGetValue ("result", out result) && result.IsInt && (int)result == 0)
		{
			CharaComment = data["display_message"].ToString ();
		}
	}
	
	public class StatusData
	{
		public int itemCounter;
		public int voiceCounter;
		public int stageCounter;
		
		public StatusData ()
		{
			Clear ();
		}
		
		public void Clear ()
		{
			itemCounter = 0;
			voiceCounter = 0;
			stageCounter = 0;
		}
	}
	#endregion
}
