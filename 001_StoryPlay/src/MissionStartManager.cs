using UnityEngine;

public sealed class MissionStartManager {

	public enum EBootType {
		LoveMission = 0,
		AvatarMission,
		Max
	};
	private EBootType eBootType;

	/// <summary>
	/// Num stands for no route chosen until the setter is called.
	/// </summary>
	private EAvatarMissionRoute eAvatarMissionRoute = EAvatarMissionRoute.Num; //!< アバターミッションルート
	
	private bool loveFever;							//!< 愛情度フィーバー状態
	private bool clearMission;						//!< クリア条件
	
	private int loveCurrent;						//!< 現在の愛情度
	private int loveClear;							//!< クリアするための愛情度
	
	private bool isDataReady;
	
	private MissionAvatarItemData sweetData;						//!< 甘いアバターのアイテムデータ
	private EAvatarMissionStatus eSweetStatus;						//!< 甘いアバターのアイテムデータ
	private MissionAvatarItemData normalData;						//!< 普通のアバターのアイテムデータ
	private EAvatarMissionStatus eNormalStatus;						//!< 普通のアバターのアイテムデータ

	/// <summary>
	/// Until setMissionData runs, the defaults are an avatar mission with loveness 5 of 25.
	/// </summary>
	private MissionStartManager() {
		eBootType = EBootType.AvatarMission;
		loveFever = false;
		clearMission = false;
		loveCurrent = 5;
		loveClear = 25;
		isDataReady = false;
	}
	
	private static MissionStartManager instance = new MissionStartManager();

	public void setMissionData( LitJson.JsonData data ) {
		data = data["mission_params"];
		
		// Any other type leaves the boot type and item data as they were, but can_start is still
		// read.
		if( data["type"].ToString() == "loveness" ) {
			eBootType = EBootType.LoveMission;
			// int.Parse on the text form accepts a number sent as a number or as a string; the
			// (int) casts below need integer JSON values.
			loveCurrent = int.Parse( data["user_loveness"].ToString() );
			loveClear = int.Parse( data["clear_loveness"].ToString() );
		} else if( data["type"].ToString() == "avatar" ) {
			eBootType = EBootType.AvatarMission;
			LitJson.JsonData sweetJson = data["avatar"]["SWEET"];
			LitJson.JsonData normalJson = data["avatar"]["NORMAL"];
			
			sweetData = new MissionAvatarItemData();
			sweetData.AvatarItemId = (int)sweetJson[ "ITEM_ID" ];
			sweetData.AvatarName = sweetJson[ "NAME" ].ToString();
			sweetData.Daia = (int)sweetJson[ "Daia" ];
			// The texture is left null here, and only the normal item reads a Coin price.
			sweetData.AvatarTexture = null;
			
			// "set" maps to Clear; an unknown state keeps the previous status.
			switch( sweetJson[ "state" ].ToString() ) {
			case "closet":
				eSweetStatus = EAvatarMissionStatus.Closet;
				break;
			case "none":
				eSweetStatus = EAvatarMissionStatus.None;
				break;
			case "set":
				eSweetStatus = EAvatarMissionStatus.Clear;
				break;
			}

			normalData = new MissionAvatarItemData();
			normalData.AvatarItemId = (int)normalJson[ "ITEM_ID" ];
			normalData.AvatarName = normalJson[ "NAME" ].ToString();
			normalData.Coin = (int)normalJson[ "Coin" ];
			normalData.Daia = (int)normalJson[ "Daia" ];
			normalData.AvatarTexture = null;

			switch( normalJson[ "state" ].ToString() ) {
			case "closet":
				eNormalStatus = EAvatarMissionStatus.Closet;
				break;
			case "none":
				eNormalStatus = EAvatarMissionStatus.None;
				break;
			case "set":
				eNormalStatus = EAvatarMissionStatus.Clear;
				break;
			}
		}
		// bool.Parse throws FormatException unless the text is true or false in any letter case.
		clearMission = bool.Parse( data["can_start"].ToString() );

		// Set last, so an exception above leaves the data not ready.
		isDataReady = true;
	}
	
	public static MissionStartManager GetInstance() {
		return instance;
	}
	
	public static MissionStartManager I { get { return instance; } }
	
	public EBootType BootType {
		get { return eBootType; }
		set { eBootType = value; }
	}
	
	public EAvatarMissionRoute AvatarMissionRoute {
		get{ return eAvatarMissionRoute; }
		set{ eAvatarMissionRoute = value; }
	}
	
	public bool LoveFever {
		get { return loveFever; }
		set { loveFever = value; }
	}
	
	public bool ClearMission {
		get { return clearMission; }
		set { clearMission = value; }
	}
	
	public int LoveCurrent {
		get { return loveCurrent; }
	}
	
	public int LoveClear {
		get { return loveClear; }
	}
	
	public bool IsDataReady {
		get { return isDataReady; }
	}

	/// <summary>
	/// Only the flag is cleared; earlier values stay readable.
	/// </summary>
	public void reset() {
		isDataReady = false;
	}

	public MissionAvatarItemData SweetData{
		get { return sweetData; }
	}
	
	public EAvatarMissionStatus SweetStatus{
		get { return eSweetStatus; }
	}
	
	public MissionAvatarItemData NormalData{
		get { return normalData; }
	}
	
	public EAvatarMissionStatus NormalStatus{
		get { return eNormalStatus; }
	}
}
