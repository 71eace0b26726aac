using System.Collections.Generic;
using UnityEngine;
using LitJson;

public sealed class BattleDataManager
{
  private BattleDataManager(){}

  // バトル終了時にPlayerPrefsに保存するキー名
  public static string KEY_NAME = "BattleResultData";

  /// <summary>
  /// Created eagerly in the static initializer; the private constructor keeps any other instance
  /// from being made.
  /// </summary>
  static BattleDataManager instance = new BattleDataManager();

  public struct UserListParam
  {
    public IdList req_rival_list;
    public IdList req_supporter_list;
    
    /// <summary>
    /// The arrays are assigned by reference, so later changes to the elements of Rivals or Friends
    /// show up in an already built param.
    /// </summary>
    public static UserListParam Create() {
      UserListParam o = new UserListParam{
        req_rival_list = new IdList{
          exclude_sns_id_list = BattleDataManager.I.Rivals
        },
        req_supporter_list = new IdList{
          exclude_sns_id_list = BattleDataManager.I.Friends
        }
      };
      return o;
    }
    
    public struct IdList
    {
      public string[] exclude_sns_id_list;
    }
  }
  
  /// <summary>
  /// バトルの結果データを扱うクラスです
  /// </summary>
  public class ResultData
  {
    public bool isPlayScript;       //脚本再生の必要がある（フラグ値が立っている）かどうか
    public int stage_open;          //ステージ解放数
    public List<GachaManager.ItemData> itemList = new List<GachaManager.ItemData>();       //獲得アイテムリスト
    public string script_file_name; //脚本のファイル名
    /// <summary>
    /// True only after SetBattleResult finishes; construction and Clear set it to false.
    /// </summary>
    public bool isSet;              //結果データの登録が行われたか

    public ResultData()
    {
      Clear();
    }

    public void Clear()
    {
      isPlayScript = false;
      stage_open = 0;
      itemList.Clear();
      script_file_name = string.Empty;
      isSet = false;
    }
  }

  /// <summary>
  /// ボーナスチャンス情報を扱うクラスです
  /// </summary>
  public class BonusChanceData
  {
    public bool isPlayChanceGame;   //ボーナスチャンスが出ている（フラグ値が立っている）かどうか
    public int comboCount;          //コンボ数
    public int reward;              //報酬。ラブポイント（LP）
    public int[] played_voices;     //演出用の台詞の通し番号

    /// <summary>
    /// Unlike the other records, this constructor does not call Clear, but the field defaults give
    /// the same values.
    /// </summary>
    public BonusChanceData()
    {

    }

    public void Clear()
    {
      isPlayChanceGame = false;
      comboCount = 0;
      reward = 0;
      played_voices = null;
    }
  }

  /// <summary>
  /// 結果画面で演出に使う各種情報を扱うクラス。
  /// </summary>
  public class BattleResultData {
    public int playerWins;          // 勝利数
    public int lovePoint;           // 獲得ラブポイント数
    public int coinNum;             // 獲得コイン数
    public int feverLovePoint;      // フィーバー中の獲得ラブポイント数
    public int feverCoinNum;        // フィーバー中の獲得コイン数
    public int gachaPoint;          // 獲得ガチャポイント数
    public int chatPoint;           // 獲得チャットポイント数

    public BattleResultData() {
    }

    public void Clear() {
      playerWins = 0;
      lovePoint = 0;
      coinNum = 0;
      feverLovePoint = 0;
      feverCoinNum = 0;
      gachaPoint = 0;
      chatPoint = 0;
    }
  }

  /// <summary>
  /// ステータス画面を更新するのに使用するクラス。
  /// </summary>
  public class StatusData {
    public int itemCounter;     // アイテムのカウンター
    public int voiceCounter;    // ボイスのカウンター
    public int stageCounter;    // ステージのカウンター

    public StatusData() {
      Clear();
    }

    public void Clear() {
      itemCounter = 0;
      voiceCounter = 0;
      stageCounter = 0;
    }
  }

  public string[] Rivals;
  public string[] Friends;
  public Texture2D RivalTexture;
  public Texture2D FriendTexture;
  public Texture2D RivalAvatarTexture;
  public bool DontUseBattleAPI;
  public string CharaComment;

  ResultData _Data = new ResultData();
  BonusChanceData _BonusData = new BonusChanceData();
  StatusData _Status = new StatusData();

  /// <summary>
  /// 勝敗情報を取得するプロパティ
  /// </summary>
  public ResultData Data {
    get { return _Data; }
  }

  public BonusChanceData BounsData {
    get { return _BonusData; }
  }

  /// <summary>
  /// Status is the only record with a setter, so it can be replaced outright, while the other
  /// records are only changed in place.
  /// </summary>
  public StatusData Status {
    get { return _Status; }
    set { _Status = value; }
  }

  public static BattleDataManager GetInstance()
  {
    return instance;
  }

  public static BattleDataManager I {
    get { return instance; }
  }


  /// <summary>
  /// Throws when data is null or its result is not 0. Otherwise it clears the record first, so a
  /// parse that throws partway leaves the record partly filled with isSet false.
  /// </summary>
  public void SetBattleResult( JsonData data )
  {
    if( data == null || (int)data["result"] != 0 )
      throw new System.Exception("login bonus data request is failed.");

    _Data.Clear();

    _Data.stage_open = int.Parse( data["stage_open"].ToString() );

    JsonData item_list = data["item_list"];
    if( item_list.IsArray )
      Utility.JsonToList<GachaManager.ItemData>( _Data.itemList, item_list );

    // Copies each entry's item_category_type into category by index, assuming itemList lines up
    // one-to-one with item_list. When item_list is not an array, itemList stays empty and this
    // loop does nothing.
    for( int i = 0; i < _Data.itemList.Count; ++i ) {
      _Data.itemList[i].category = 
        int.Parse( item_list[i]["item_category_type"].ToString() );
    }
    
    // stage_info is read only when stages opened; otherwise script_file_name stays empty from
    // Clear.
    if( _Data.stage_open > 0 ) {
      JsonData stage_info = data["stage_info"];
    
      _Data.script_file_name = stage_info["script_file_name"].ToString();
    }

    _Data.isSet = true;
  }


  /// <summary>
  /// Clears the three texture overrides and resets DontUseBattleAPI to false; the ID lists and
  /// CharaComment are left alone.
  /// </summary>
  public void ResetOverrides() {
    RivalTexture = FriendTexture = RivalAvatarTexture = null;
    DontUseBattleAPI = false;
  }

  public void SetCharaComment( JsonData data )
  {
    JsonData result;
    // Unlike SetBattleResult, this returns quietly on a missing, non-integer or nonzero result and
    // leaves CharaComment as it was.
    if(data == null || !data.TryGetValue("result", out result) || !result.IsInt || (int)result != 0) {
      return;
    }
    
    CharaComment = data["display_message"].ToString();
  }
}
