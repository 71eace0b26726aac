/*
 * Keeps the current character's id, name and battle voice file names in a process-wide singleton,
 * filled from an API response by SetCharacterId. CharacterId stays 0 until a response names a
 * character, and the controller treats 0 as having no character.
 */
using System;
using LitJson;


public sealed class CharacterManager
{
  private static CharacterManager instance		= new CharacterManager();

  //-------------------------------------------------
  //プロパティ
  public  int         CharacterId         { get; private set; }                      //キャラクターID
  public  string      CharacterName       { get; private set; }

  public string BattleWinVoiceFileName
  {
    get;
    private set;
  }

  public string BattleBonusVoiceFileName
  {
    get;
    private set;
  }

  //-------------------------------------------------
  //コンストラクタ
  CharacterManager()
  {
    CharacterId     = 0;
  }     //CharacterManager()


  //-------------------------------------------------
  //インスタンスの取得
  //-------------------------------------------------
  public static CharacterManager I
  {
    get
    {
      return instance;
    }     //getter
  }     //I


  //-------------------------------------------------
  //キャラのIDをセット
  //-------------------------------------------------
  public void SetCharacterId(JsonData data)
  {
    //チェック
    if (data == null || (int)data["result"] != 0)
    {
      // A null response or a nonzero result throws instead of keeping the old values.
      throw new Exception("request is failed.");
    }

    //取得
    data  = data["data"];

    //キャラ
    if (data.Count > 0)
    {

      // Only the first element of the data array is read; an empty array leaves every property
      // unchanged.
      this.CharacterId   = Utility.JsonToInt("m_chara_id", data[0]);
      this.CharacterName = Utility.JsonToString("name", data[0]);

      if (this.CharacterId > 0)
      {
        // The voice names are set only for a positive id, so an id of 0 leaves them at their
        // earlier values.
        this.BattleWinVoiceFileName         = Utility.JsonToString("battle_win_voice_file_name", data[0]);
        this.BattleBonusVoiceFileName       = Utility.JsonToString("battle_bonus_voice_file_name", data[0]);
      }
    }   //if
  }     //SetCharacterId()

  //-------------------------------------------------
  //キャラIDを送るリクエストのパラメータ
  //-------------------------------------------------
  public class Param
  {
    /// <summary>
    /// Wraps a character id as a request parameter object.
    /// </summary>
    [Index(0)]
    public int character_id;

    public Param(int id)
    {
      this.character_id = id;
    }
  }

}       //CharacterManager
