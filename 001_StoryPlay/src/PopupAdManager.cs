/*
 * Process-wide singleton holding the ad popup parameters received at game start; PopupAdController
 * reads them through GetInfo and shares the same object.
 */
using UnityEngine;
using System;
using LitJson;

public class PopupAdManager : MonoBehaviour 
{
	public const string RECEIVEKEY_VISIBLE_FLAG			= "visible_flag";
	public const string RECEIVEKEY_PREREG_BYPASS_FLAG	= "prereg_bypass_flag";
	public const string RECEIVEKEY_ADV_TYPE				= "adv_type";
	public const string RECEIVEKEY_M_PREREG_ID			= "prereg_id";
	public const string RECEIVEKEY_LEAD_URL				= "lead_url";
	public const string RECEIVEKEY_LEAD_IMG_PATH		= "lead_img_path";

	/// <summary>
	/// Created with new when the type loads, so the private constructor leaves info non-null.
	/// </summary>
	private static PopupAdManager instance = new PopupAdManager();
	private AdPopUpParam info;
	public class AdPopUpParam{
		public bool visibleFlag; 			//表示フラグ　これをもとにTRUEならAPI実行
		public bool preregBypassFlag;		//事前登録バイパスフラグ　事前登録閉じた状態でこれがtureなら「事前登録見ませんか？」のバナー表示
		public int m_prereg_id;				//事前登録キー　adv_typeが2の時はこれ入りのJSONパラメータ
		public int advType;					//ADV TYPE
		public string leadUrl;				//リンク先
		public string leadImgPath;			//バナーパス
	}

	private PopupAdManager()
	{
		info = new AdPopUpParam();
	}

	public static PopupAdManager GetInstance(){ 
		return instance; 
	}
	
	public static PopupAdManager I { 
		get{ 
			return instance; 
		} 
	}
	
	public AdPopUpParam GetInfo{
		get {return info;}
	}
	
	//GameStartでのセットアップ（アドポップアップの情報を取る）
	public void SetRequestInfo(JsonData data)
	{	
		// Throws unless data exists and its result field is 0.
		if (data == null || (int)data["result"] != 0)
			throw new Exception("request is failed.");

		// Both flags are replaced on every call. Convert.ToBoolean accepts True or False in any
		// case and throws on other text.
		info.visibleFlag = Convert.ToBoolean(Utility.JsonToString(RECEIVEKEY_VISIBLE_FLAG, data));
		info.preregBypassFlag = Convert.ToBoolean(Utility.JsonToString(RECEIVEKEY_PREREG_BYPASS_FLAG, data));
		
		// The remaining fields change only when present and non-empty or non-zero, so a value set
		// by an earlier call persists.
		if(data.Keys.Contains(RECEIVEKEY_LEAD_URL) 
		&& Convert.ToString(data[RECEIVEKEY_LEAD_URL]) != string.Empty)
		{
			info.leadUrl = Convert.ToString(data[RECEIVEKEY_LEAD_URL]);
		}
		if(data.Keys.Contains(RECEIVEKEY_LEAD_IMG_PATH) 
		&& Convert.ToString(data[RECEIVEKEY_LEAD_IMG_PATH]) != string.Empty)
		{
			info.leadImgPath = Convert.ToString(data[RECEIVEKEY_LEAD_IMG_PATH]);
		}
		if(data.Keys.Contains(RECEIVEKEY_ADV_TYPE) 
		&& (int)data[RECEIVEKEY_ADV_TYPE] != 0)
		{
			info.advType = (int)data[RECEIVEKEY_ADV_TYPE];
		}
		if(data.Keys.Contains(RECEIVEKEY_M_PREREG_ID) 
		&& (int)data[RECEIVEKEY_M_PREREG_ID] != 0)
		{
			info.m_prereg_id = (int)data[RECEIVEKEY_M_PREREG_ID];
		}
	}        
}
