/*
 * Keeps the game's friend lists in one shared instance. The set* methods check a server response's
 * result code, parse its JSON array into FriendData records and sort the new list, mostly by
 * latest login; the sort* methods reorder those same list objects in place. The static moveFriend
 * and removeByID helpers edit any list by sns id and raise a change flag, which is read and
 * cleared through the IsChangeFriendData overloads. Two static helpers build the popup shown when
 * the friend limit is full.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using LGUnity;

public class FriendDataManager
{
	private static FriendDataManager instance = new FriendDataManager();

	public static FriendDataManager I
	{
		get { return instance; }
	}

	/// <summary>
	/// GreetingDone, GreetingNotDone and LGFriend have no case in sortList and fall to its default,
	/// which rates every pair as equal.
	/// </summary>
	public enum SortOrder : int
	{
		Login = 0,
		GreetingDone = 1,
		GreetingNotDone = 2,
		Charm = 3,
		OldFriend = 4,
		NewFriend = 5,
		OldRequest = 6,
		NewRequest = 7,
		LGFriend = 8,
	}

	/// <summary>
	/// Fields whose JSON keys are absent keep their defaults, e.g. friendSince stays
	/// DateTime.MinValue when reg_date is missing.
	/// </summary>
	public class FriendData
	{
		//================
		// Data Members
		//================
		public int snsid;
		public int requestID;			// request_id for receive_only
		public string firstName;
		public string lastName;
		public int charm;
		public DateTime lastLogin;
		public DateTime friendSince;	// valid only if friend
		public DateTime requested;		// valid only if received or waiting
		public int number;				// in the list
		public int max_number;
		public int charID;
		public bool isGreetingDone;
		public string welcome_comment;
		public int battle_game_score;
		public int total_battle_game_score;
		public string rankName;
		public string houseRankName;

		public string mid;
		public string pictureUrl;
		public string displayName;

		public FriendData( JsonData data, int number )
		{
			// These keys are read without a presence check and parsed with int.Parse, which throws
			// on non-numeric text; the later keys are optional and read via TryGetValue.
			snsid      = int.Parse( data[ "sns_id" ].ToString() );
			firstName  = data[ "first_name" ].ToString();
			lastName   = data[ "last_name"  ].ToString();
			charm      = int.Parse( data[ "charm" ].ToString() );
			lastLogin  = Utility.UnixTimestampToDatetime( double.Parse( data[ "last_login" ].ToString() ), true );
			charID     = int.Parse( data[ "m_chara_id" ].ToString() );
			this.number = number;
			this.number = int.Parse( data[ "mate_count" ].ToString() );
			max_number = int.Parse( data[ "mate_count_max" ].ToString() );
			JsonData innerdata;
			if ( data.TryGetValue( "reg_date", out innerdata ) ) {
				friendSince = Utility.UnixTimestampToDatetime( double.Parse( innerdata.ToString() ), true );
			}
			if ( data.TryGetValue( "request_date", out innerdata ) ) {
				requested = Utility.UnixTimestampToDatetime( double.Parse( innerdata.ToString() ), true );
			}
			if ( data.TryGetValue( "u_mate_request_id", out innerdata ) ) {
				requestID = int.Parse( innerdata.ToString() );
			}
			if ( data.TryGetValue( "welcome_comment", out innerdata ) ) {
				welcome_comment = innerdata.ToString();
			}
			if ( data.TryGetValue( "battle_game_score", out innerdata ) ) {
				battle_game_score = int.Parse( innerdata.ToString() );
			}
			if ( data.TryGetValue( "total_battle_game_score", out innerdata ) ) {
				total_battle_game_score = int.Parse( innerdata.ToString() );
			}
			if ( data.TryGetValue( "rank_name", out innerdata ) ) {
				rankName = innerdata.ToString();
			}
			if ( data.TryGetValue( "room_rank_name", out innerdata ) ) {
				houseRankName = innerdata.ToString();
			}
			if ( data.TryGetValue( "greet_flag", out innerdata ) ) {
				// Only the exact text "1" marks the greeting as done.
				isGreetingDone = innerdata.ToString() == "1";
			}
			if ( data.TryGetValue( "mid", out innerdata ) ) {
				mid = innerdata.ToString();
			}
			// pictureUrl comes from the game friend whose mid matches, or the last one if several
			// do; with no match, a null mid or "UNKNOWN" it stays null.
			if ( (mid != "UNKNOWN") && mid != null)
			{
				IList<LGUnityFriendModel> lgFriends = SOLBENEXDataManager.I.GetMyGameFriends();

				for (int i = 0; i < lgFriends.Count; i++) {
				    if (mid == lgFriends[i].mid) {
					    pictureUrl = lgFriends[i].pictureUrl;
				    }
				}
			}
			else
			{
				pictureUrl = null;
			}
		}

		public FriendData()
		{
		}
	}


	//================
	// Data Members
	//================
	public List<FriendData>		friendList;//Lヒット無し仲間リスト
	public List<FriendData>		candidateList;
	public FriendData			searchResult;
	public List<FriendData>		requestList;
	public List<FriendData>		waitingList;
	public List<FriendData>     lgFriendList;

	//仲間リスト用tmp、LG化仲間リスト用tmp
	public List<FriendData> tmp_friendList;
	public List<FriendData> tmp_lgFriendList;

	// フィルタフラグ
	private bool lGFilterFlag ;
	private bool lGFilterFlagForSearch;
	private bool lGFilterFlagForRequest;	// for RequestList
	private bool lGFilterFlagForWaiting;	// for WaitingList

	public bool LGFilterFlag { get; set; }
	public bool LGFilterFlagForSearch { get; set; }
	public bool LGFilterFlagForRequest { get; set; }	// for RequestList
	public bool LGFilterFlagForWaiting { get; set; }	// for WaitingList

	// 招待ウィンドウが表示されているか
	public bool InvitePanelActiveFlag;

	//======================
	// Methods
	//======================
	private List<FriendData> setList( JsonData data, string arrayName )
	{
		// A null response or a result other than 0 throws before anything is stored, so the
		// previous list survives a failed request.
		if ( data == null || ( int )data[ "result" ] != 0 ) throw new Exception("FriendDataManager.setList failed");
		var list = new List<FriendData>();
		// A value that is not an array gives an empty list; each element gets its 1-based position
		// as number.
		if ( data[ arrayName ].GetJsonType() == JsonType.Array )
		{
			foreach ( JsonData data1 in data[ arrayName ] )
			{
				FriendData friend = new FriendData( data1, list.Count + 1 );
				list.Add( friend );
			}
		}
		return list;
	}
	private List<FriendData> setLGList( JsonData data, string arrayName )
	{
		if ( data == null || ( int )data[ "result" ] != 0 ) throw new Exception("FriendDataManager.setList failed");
		var list = new List<FriendData>();
		if ( data[ arrayName ].GetJsonType() == JsonType.Array )
		{
			foreach ( JsonData data1 in data[ arrayName ] )
			{
				FriendData friend = new FriendData( data1, list.Count + 1 );
				list.Add( friend );
			}
		}
		return list;
	}

	/// <summary>
	/// Each array is parsed twice so the tmp lists hold separate objects. Example: 3 mate_data and
	/// 2 lg_mate_data entries give tmp lists of 3 and 2, a friendList of 5 (its 3 plus
	/// lgFriendList's 2) and an lgFriendList of 5 (its 2 plus tmp_friendList's 3), so the merged
	/// lists share objects.
	/// </summary>
	public void setFriendList( JsonData data )
	{
		//Lヒット無し仲間リスト
		tmp_friendList   = setList( data, "mate_data" );
		friendList = setList( data, "mate_data" );

		//LG化リストセット
		lgFriendList = setList( data, "lg_mate_data" );
		tmp_lgFriendList  = setList( data, "lg_mate_data" );

		LGFilterFlag = false;

		// Must run before the next AddRange, or friendList would also take in the tmp_friendList
		// entries.
		friendList.AddRange(lgFriendList);

		lgFriendList.AddRange(tmp_friendList);

		sortFriendList(SortOrder.Login);
	}

	public void setCandidateList( JsonData data )
	{
		candidateList = setList( data, "mate_data" );
		sortCandidateList(SortOrder.Login);
	}
	public void setRequestList( JsonData data )
	{
		requestList = setList( data, "u_mate_request_data" );
		LGFilterFlagForRequest = false;
		sortRequestList(SortOrder.Login);
	}
	public void setWaitingList( JsonData data )
	{
		waitingList = setList( data, "u_mate_request_data" );
		LGFilterFlagForWaiting = false;
		sortWaitingList(SortOrder.Login);
	}
	/// <summary>
	/// A response without mate_data is not an error here: searchResult becomes null. Otherwise the
	/// out argument replaces data with that object, which is parsed as record 1.
	/// </summary>
	public void setIDSearchResult( JsonData data )
	{
		if ( data == null || ( int )data[ "result" ] != 0 ) throw new Exception("FriendDataManager.setList failed");
		if ( data.TryGetValue( "mate_data", out data ) )
		{
			searchResult = new FriendData( data, 1 );
		}
		else
		{
			searchResult = null;
		}
	}

	/// <summary>
	/// Sorts in place and returns the same list. Login, Charm, NewFriend and NewRequest put the
	/// largest value first; OldFriend and OldRequest put the earliest date first, so records
	/// lacking that date (DateTime.MinValue) lead.
	/// </summary>
	private List<FriendData> sortList( List<FriendData> list, SortOrder order )
	{
		list.Sort(( f1, f2 ) =>
		{
			switch ( order )
			{
			case SortOrder.Login:      return f2.lastLogin.CompareTo( f1.lastLogin );
			case SortOrder.Charm:      return f2.charm - f1.charm;
			case SortOrder.OldFriend:  return f1.friendSince.CompareTo( f2.friendSince );
			case SortOrder.NewFriend:  return f2.friendSince.CompareTo( f1.friendSince );
			case SortOrder.OldRequest: return f1.requested.CompareTo(   f2.requested   );
			case SortOrder.NewRequest: return f2.requested.CompareTo(   f1.requested   );
			default:                   return 0;
			}
		} );
		return list;
	}
	public List<FriendData> sortFriendList( SortOrder order )
	{
		return sortList( friendList, order );
	}
	/// <summary>
	/// Sorts the merged friendList by latest login.
	/// </summary>
	public List<FriendData> sortLGFriendList()
	{
		return sortList( friendList, SortOrder.Login );
	}
	public List<FriendData> sortLGCandidateList()
	{
		return sortList( candidateList, SortOrder.Login );
	}
	public List<FriendData> sortCandidateList( SortOrder order )
	{
		return sortList( candidateList, order );
	}
	public List<FriendData> sortRequestList( SortOrder order )
	{
		return sortList( requestList, order );
	}
	public List<FriendData> sortWaitingList( SortOrder order )
	{
		return sortList( waitingList, order );
	}

	//最大仲間数越えメッセージ
	public static GameObject ShowFriendRequestErrorPopup()
	{
		// Common style with no callback and panel depth 65 instead of the default 50.
		CreatePopupParam param = SettingPopupParamCommon(null,65);
		param.name = "ConfirmDelete";
		param.title = "最大仲間枠がいっぱいです";
		param.body = "[000000]最大仲間枠は\nラブ度ミッションクリアで\n増やすことができます[-]";
		return PopupUtility.ShowMiddleYesPopup( param );
	}

	//ポップアップパラメータ
	public static CreatePopupParam SettingPopupParamCommon( ScriptPopupButtonHandler callback, int panelDepth = 50 )
	{
		// Shared popup styling; callers fill in name, title and body afterwards.
		CreatePopupParam param = new CreatePopupParam();
		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.Negative;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.bodySpaceY = 10;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;
		param.showIcon = true;
		param.panelDepth = panelDepth;
		param.bottomAnchor = -224;
		param.topAnchorOffset = -195;
		param.callback = callback;
		return param;
	}

	public void setPublishFlag( JsonData data )
	{
		//取得
		if ( data == null || ( int )data[ "result" ] != 0 ) throw new Exception("FriendDataManager.setPublishFlag failed");
		// PlayerPrefs is updated only when the response has publish_flag; otherwise an earlier
		// stored value is used. A missing key reads as 0 and turns the setting off, while values
		// other than 0 or 1 leave it unchanged.
		if ( data.TryGetValue( "publish_flag", out data ) )
		{
			PlayerPrefs.SetInt("publish_flag", int.Parse( data.ToString() ));
		}
		//データセーブ
		if(PlayerPrefs.GetInt("publish_flag") == 1)
			SaveData.I.LGPublishSetting = true;	//公開中はフレンドリストで、縮小アイコンとLGステータスを表示
		else if(PlayerPrefs.GetInt("publish_flag") == 0)
			SaveData.I.LGPublishSetting = false;	//非公開中は、フレンドリスト初期表示のみ
	}

	//=================
	// Methods
	//=================
	bool changeFriendData = false;
	/// <summary>
	/// Set to true by moveFriend and removeByID; only the bool overload clears it.
	/// </summary>
	public bool IsChangeFriendData()
	{
		return changeFriendData;
	}
	public void IsChangeFriendData(bool change)
	{
		changeFriendData = change;
	}

	/// <summary>
	/// Moves the first record with the sns id to the end of dstList as the same object; with no
	/// match it returns false and changes neither list nor the flag.
	/// </summary>
	public static bool moveFriend( List<FriendData> srcList, List<FriendData> dstList, int snsID )
	{
		var f = findByID( srcList, snsID );
		if ( f == null ) return false;
		srcList.Remove( f );
		dstList.Add( f );

		// 変更通知
		I.IsChangeFriendData(true);

		return true;
	}

	/// <summary>
	/// Only the first match is removed; later duplicates stay.
	/// </summary>
	public static bool removeByID( List<FriendData> list, int snsID )
	{
		var f = findByID( list, snsID ); 
		if ( f == null ) return false;
		list.Remove( f );

		I.IsChangeFriendData(true);

		return true;
	}
	/// <summary>
	/// Linear scan returning the first record with the given snsid, or null.
	/// </summary>
	public static FriendData findByID( List<FriendData> list, int snsID )
	{
		FriendData f = null;
		foreach ( FriendData curF in list )
		{
			if ( curF.snsid != snsID ) continue;
			f = curF;
			break;
		}
		return f;
	}
}
