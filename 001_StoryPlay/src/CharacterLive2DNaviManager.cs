/*
 * Holds the character's navi messages for playback. SetNaviData splits them by messageCategory
 * into login (1), tap (2) and auto (3) lists, and the controller asks for the next message of a
 * kind and reports when it ends. Tap and auto each keep an index that advances on each end call
 * and wraps to 0, so their messages rotate. A finished login message is recorded in playList, and
 * a static flag keeps the login navi from playing again even after the lists are reloaded. Getters
 * check IsInit first and return null or false when that check fails.
 */
using System.Collections.Generic;

public sealed class CharacterLive2DNaviManager
{
  /// <summary>
  /// Single shared instance, created when the type is first used and returned by both GetInstance
  /// and I.
  /// </summary>
  private static CharacterLive2DNaviManager instance	= new CharacterLive2DNaviManager();


  //どのメッセージを再生するかを決定するインデックス
  private List<CharacterMessage>  naviLoginList;
  private List<CharacterMessage>  naviTapList;
  private List<CharacterMessage>  naviAutoList;

  /// <summary>
  /// Keys are message ids and values their categories; only EndNavi adds entries, and Release
  /// clears them.
  /// </summary>
  private Dictionary<int, int>    playList;      //再生済みナビ（メッセージID:カテゴリ）

  private CharacterMessage        currentMsg;
  /// <summary>
  /// Next tap message: GetTapNavi returns naviTapList[loveIndex], and EndTapNavi wraps the index to
  /// 0 past the end.
  /// </summary>
  private int                     loveIndex;
  private int                     autoIndex;

  private bool                    isInit;

  /// <summary>
  /// Static, so it survives Release and SetNaviData: once a login navi ends, IsLoginNavi stays true
  /// for the rest of the process unless the property is reset.
  /// </summary>
  private static bool playLoginNavi = false;

  public static bool PlayLoginNavi
  {
    get { return playLoginNavi; }
    set { playLoginNavi = value; }
  }


  //-------------------------------------------------
  //コンストラクタ
  private CharacterLive2DNaviManager()
  {
    naviLoginList = new List<CharacterMessage>();
    naviTapList = new List<CharacterMessage>();
    naviAutoList = new List<CharacterMessage>();

    playList      = new Dictionary<int, int>();
  }     //CharacterLive2DNaviManager()


  //-------------------------------------------------
  //インスタンスの取得
  //-------------------------------------------------
  public static CharacterLive2DNaviManager GetInstance()
  {
    return instance;
  }     //GetInstance()


  //-------------------------------------------------
  public static CharacterLive2DNaviManager I
  {
    get
    {
      return instance;
    }
  }     //I


  private static int CompareHigh(CharacterMessage a, CharacterMessage b)
  {
    // Sorts ascending by messageSubCategory: comparing 2 with 5 gives -3, so the lower subcategory
    // comes first.
    return a.messageSubCategory - b.messageSubCategory;
  }     //CompareHigh()


  //-------------------------------------------------
  //キャラメッセージの更新
  //-------------------------------------------------
  public void SetNaviData(CharacterMessage[] msgList)
  {
    // Release clears every list and the played record, so each call replaces the previous data
    // instead of appending to it.
    Release();

    loveIndex   = 0;
    autoIndex   = 0;
    // Messages with any other category are dropped; a null msgList throws at Length.
    int num     = msgList.Length;
    for (int i=0; i<num; i++)
    {
      //ログインパターンの登録
      if (msgList[i].messageCategory == 1)
      {
        naviLoginList.Add(msgList[i]);
      }

      //タップパターンの登録
      if (msgList[i].messageCategory == 2)
      {
        naviTapList.Add(msgList[i]);
      }

      //オートパターンの登録
      if (msgList[i].messageCategory == 3)
      {
        naviAutoList.Add(msgList[i]);
      }
    }     //for

    // Only the auto list is sorted, so auto navis play in subcategory order while login and tap
    // keep their input order.
    naviAutoList.Sort(CompareHigh);
    
    isInit      = true;
  }     //SetNaviData()


  //-------------------------------------------------
  //ログインナビゲーションが残っているか返却する
  //-------------------------------------------------
  public bool IsLoginNavi()
  {
    if (Utility.VERIFY(IsInit()) == false) return (false);

    // True means a login navi has already been played, either through the static flag or through a
    // category-1 entry in playList.
    if ( PlayLoginNavi == true ) return (true);
    
    //再生したログインナビがあればtrue
    foreach (int id in playList.Keys )
    {
      if (playList[id] == 1)
        return (true);
    }     //foreach

    return (false);
  }     //IsLoginNavi()


  //-------------------------------------------------
  //ログインナビの取得
  //-------------------------------------------------
  public CharacterMessage GetLoginNavi()
  {
    if (Utility.VERIFY(IsInit()) == false)               return (null);

    //Login設定のMessageをすべてチェックして、該当するものがあったら返却
    foreach (CharacterMessage msg in  naviLoginList)
    {
      // Every entry passes this check, since SetNaviData puts only category 1 into this list, so
      // the first login message is returned.
      if (msg.messageCategory == 1)
      {
        return (msg);
      }     //if
    }     //foreach

    return (null);
  }     //GetLoginNavi()


  //-------------------------------------------------
  //ログインナビゲーションの終了
  //-------------------------------------------------
  public void EndNavi(CharacterMessage msg)
  {
    if (Utility.VERIFY(IsInit()) == false)               return;
    if (Utility.VERIFY(msg != null) == false)           return;
    
    
    // Ending the same message twice trips the assert, and the check below then skips the duplicate
    // add.
    Utility.ASSERT_MESS(this.playList.ContainsKey(msg.messageId) == false, "InValid Access");

    if (this.playList.ContainsKey(msg.messageId) == false)
    {
      this.playList.Add(msg.messageId, msg.messageCategory);

      //ログインナビの，終了フラグを立て，ログインパターンのカテゴリのナビを再生させないようにする
      if (msg.messageCategory == 1)
      {
        PlayLoginNavi = true;
      }
    }     //if

    return;
  }     //EndNavi()



  //-------------------------------------------------
  //タップナビの取得
  //-------------------------------------------------
  public CharacterMessage GetTapNavi()
  {
    if (Utility.VERIFY(IsInit()) == false)             return (null);

    //これ以上ない場合は、returnする
    if (loveIndex >= naviTapList.Count)  return (null);

    // Because EndTapNavi wraps loveIndex, this lookup gives null only when there are no tap
    // messages.
    return (naviTapList[loveIndex]);
  }     //GetTapNavi()


  //-------------------------------------------------
  //タップナビゲーションの終了
  //-------------------------------------------------
  public void EndTapNavi(CharacterMessage msg)
  {
    if (Utility.VERIFY(IsInit()) == false)                   return;
    if (Utility.VERIFY(loveIndex < naviTapList.Count) == false)    return;

    //タップナビが終了した際は、次のナビ再生に切り替える
    loveIndex++;
    // For example, with three tap messages the index runs 0, 1, 2, 0.
    if (loveIndex >= naviTapList.Count)
    {
      loveIndex = 0;
    }
    return;
  }     //EndTapNavi()



  //-------------------------------------------------
  //オートナビの取得
  //-------------------------------------------------
  public CharacterMessage GetAutoNavi()
  {
    if (Utility.VERIFY(IsInit()) == false)     return (null);

    //これ以上ない場合は、returnする
    if (autoIndex >= naviAutoList.Count)  return (null);

    return (naviAutoList[autoIndex]);
  }     //GetAutoNavi()


  //-------------------------------------------------
  //オートナビの終了
  //-------------------------------------------------
  public void EndAutoNavi(CharacterMessage msg)
  {
    if (Utility.VERIFY(IsInit()) == false)                 return;
    if (Utility.VERIFY(autoIndex < naviAutoList.Count) == false)  return;

    autoIndex++;
    // Wraps like the tap index, so auto messages repeat in their sorted order.
    if (autoIndex >= naviAutoList.Count)
    {
      autoIndex = 0;
    }
    return;
  }     //EndAutoNavi()


  //-------------------------------------------------
  //初期化済みかどうかの取得
  //-------------------------------------------------
  public bool IsInit()
  {
    return (isInit);
  }     //IsInit()


  //-------------------------------------------------
  //破棄を行う
  //-------------------------------------------------
  public void Release()
  {
    // autoIndex is not reset here; SetNaviData resets it together with loveIndex.
    loveIndex     = 0;
    naviLoginList.Clear();
    naviTapList.Clear();
    naviAutoList.Clear();
    playList.Clear();

    isInit        = false;
  }     //Release()
}       //CharacterLive2DNaviManager
