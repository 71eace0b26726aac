/*
 * Parses server JSON responses for album content (illustrations, stories, Live2D, voices and
 * lesson voices) into typed records, and holds them in a shared singleton reached through I. Each
 * kind is kept in a list and, except lesson voices, in a dictionary keyed by that record's album
 * ID. A set* method must run before the matching get* or find* method. Each set* method throws
 * when the response is null or its result is not 0, then rebuilds its collections from the
 * "album_data" array. setLive2DDressInfo instead merges dress fields into existing Live2D records
 * by ID, and getters filter the lists by character and category.
 */
using System.Collections.Generic;
using LitJson;

//===========================================================================
/// アルバム情報データ
/// アルバム情報(イラスト、ストーリー、Live2D、ボイス)に関するデータの保持と、
/// 情報の参照に関するデータ管理クラス
//===========================================================================
public class AlbumDataManager {

    #region Album

    /// アルバムカテゴリー種別
    public enum CategoryType
    {
        /// <summary>
        /// MainStory is 1, so Lesson is 2; these match the integer categoryType values read from
        /// JSON, and getCharVoice casts the enum to int to compare.
        /// </summary>
        MainStory = 1,              // メインストーリーコンテンツ
        Lesson,                     // 授業コンテンツ
    }

    /// 共通データ
    public class CommonData
    {
        /// <summary>
        /// true means still locked; the constructor defaults it to true when lock_flag is absent.
        /// </summary>
        public bool isLocked; 	    // アンロックフラグ（false:アンロック済み、true:未アンロック）
        public bool isNew;              // 新規取得フラグ（false:新規ではない、true:新規で取得したキャラクター）
        public int characterID;         // キャラクターID
        public int categoryType;        // カテゴリータイプ（1:メインストーリー、2:授業）
        public string title;            // コンテンツの名称
        public string unlockHintWord;   // ロック中のキャラクターカードに表示するヒント文言

        public CommonData(JsonData data)
        {
            // The bracketed prefix is stored as part of the title, so the field never equals the
            // raw JSON title.
            this.title = ("[ffffff]" + data["title"].ToString());
            // title, m_chara_id and category_type are required keys, read without TryGetValue;
            // int.Parse throws if the value is not a whole number.
            this.characterID = int.Parse(data["m_chara_id"].ToString());
            this.categoryType = int.Parse(data["category_type"].ToString());

            JsonData _work;
            // Only the value 1 locks; any other number unlocks, and a missing key locks.
            if (data.TryGetValue ("lock_flag", out _work)) {
				this.isLocked = int.Parse(_work.ToString()) == 1;
			} else {
				this.isLocked = true;
			}
            
		    //newフラグ
            if (data.TryGetValue("new_flag", out _work))
            {
                // Only 1 marks the record new; any other value or a missing key leaves it false.
                this.isNew = int.Parse(_work.ToString()) == 1;
            }
            else
            {
                this.isNew = false;
            }

            //未アンロック時表示文言
            if (data.TryGetValue("unlock_hint_word", out _work))
            {
                // The hint gets its own bracketed prefix; a missing key gives an empty string with
                // no prefix.
                this.unlockHintWord = "[000000]" + _work.ToString();
            }
            else
            {
                this.unlockHintWord = string.Empty;
            }
        }

        /// <summary>
        /// Leaves every field at its default, so isLocked is false and strings are null; derived
        /// parameterless constructors rely on it.
        /// </summary>
        public CommonData()
        {
        }
    }

    /// イラストタイプデータ
    public class IllustData: CommonData
    {
        public int illustID;
        public string filename;
        public string description;

		public IllustData(JsonData data)
            :base(data)
		{
           
            // Key under which setIllustData stores the record in illustDataDictionary.
            this.illustID = int.Parse(data["m_illust_album_id"].ToString());
            this.filename = data["illust_file_name"].ToString();
            this.description = "[000000]" + data["description"].ToString();
        }

        public IllustData()
        {
        }
    }

    /// ストーリータイプデータ
    public class StoryData : CommonData
    {
        public int storyID;
        public string filename;
        public int sheetNumber; // number of required textures for this sprite

        public StoryData( JsonData data ) 
            : base( data )
        {
            // Always 1 for records built from JSON; no key is read for it.
            sheetNumber = 1;
            // Key under which setStoryData stores the record in storyDataDictionary.
            storyID		= int.Parse( data[ "m_story_album_id" ].ToString() );
            filename	= data["story_file_name"].ToString();
        }

        public StoryData()
        {
        }
    }

    /// Live2Dタイプデータ
    public enum ELive2dCategoryType
    {
        // カテゴリータイプ
        eTypeMain = 1,  // メインコンテンツ
        eTypeEvent,     // イベントコンテンツ
        /// <summary>
        /// Value 3; the Live2DData constructor skips the script file for this category, and
        /// GetCurrentLive2DData searches for it.
        /// </summary>
        eTypeDressChange, // 着せ替え
    }

    public class Live2DData : CommonData 
	{
        public int live2DID;
        public int currentLive2DID;             // 現在の状態
        public string filename;                 // Sample用にスクリプトファイル名だけは残しておく
        public int sheetNumber;                 // number of required textures for this sprite
        public string model_file_name;          // モデルファイル名
        public string live2d_file_name;         // コントロールファイル名
        public string tex_file_name;            // テクスチャファイル名
        public string unlockPopupText;          //アンロック時に表示するポップアップ文言

        /// <summary>
        /// Set only by setLive2DDressInfo; GetDefaultLive2DData returns the ID of the first record
        /// with it set for a character.
        /// </summary>
        public bool initialFlag;

        /// <summary>
		/// コンストラクタ
		/// </summary>
		public Live2DData( JsonData data ) : base( data )
		{
            live2DID = int.Parse(data["m_live2d_album_id"].ToString());

            // categoryType was already filled by the base constructor; case 3 is eTypeDressChange,
            // so filename stays null for dress-change records.
            switch (categoryType)
            {
            case 3 :
                //  着せ替えの場合はスクリプトファイルなし
                break;
            default:
                // Every other category requires script_file_name.
                filename	= data["script_file_name"].ToString();
                break;
            }
		}

        public Live2DData()
        {
        }
    }
    
    /// ボイスタイプデータ
    public class VoiceData : CommonData
    {
        public int voiceID;
        public string filename;
        public string unlockPopupText;          //アンロック時に表示するポップアップ文言

        public VoiceData( JsonData data ) 
            : base( data )
        {
            // Key under which setVoiceData stores the record in voiceDataDictionary.
            voiceID = int.Parse(data["m_voice_album_id"].ToString());
            filename = data["voice_file_name"].ToString();
        }

        public VoiceData()
        {
        }
    }

    #endregion


    #region Lesson voice

    //授業ボイスデータ
    public class LessonVoiceData : CommonData 
	{
        public int voiceID;     // ボイスID
        public string filename; // ボイスファイルネーム
        public int order;       // 並び順

        public LessonVoiceData(JsonData data)
            : base(data)
		{
            this.filename = data["voice_file_name"].ToString();
            this.order = int.Parse(data["order"].ToString());
            // Overrides the lock state from the base constructor: open_flag 0 means locked, any
            // other value unlocked; the key is required.
            isLocked = int.Parse(data["open_flag"].ToString()) == 0;
		}

        public LessonVoiceData()
        {
        }
    }

    #endregion


	//---------------
	// Fields
	//---------------

	// データ
	
    /// <summary>
    /// イラストリスト
    /// </summary>
    public List<IllustData> illustDataList;
    
    /// <summary>
    /// 現在保持しているアルバム用データ
    /// </summary>
    private Dictionary<int, IllustData> illustDataDictionary;

    /// <summary>
    /// ストーリーリスト
    /// </summary>
    public List<StoryData> storyDataList;

    /// <summary>
    /// 現在保持しているアルバム用データ
    /// </summary>
    private Dictionary<int, StoryData> storyDataDictionary;
  
    /// <summary>
    /// Live2Dリスト
    /// </summary>
    public List<Live2DData> live2DDataList;

    /// <summary>
    /// Live2D用データ
    /// </summary>
    private Dictionary<int, Live2DData> live2DDataDictionary;

    /// <summary>
    /// ボイスリスト
    /// </summary>
    public List<VoiceData> voiceDataList;

    /// <summary>
    /// ボイス用データ
    /// </summary>
    private Dictionary<int, VoiceData> voiceDataDictionary;

    /// <summary>
    /// 授業ボイスリスト
    /// </summary>
    public List<LessonVoiceData> lessonVoiceDataList;


    //---------------
	// Singleton
	//---------------

	private static AlbumDataManager instance = new AlbumDataManager();
	/// <summary>
	/// シングルトンのインスタンス
	/// </summary>
	public static AlbumDataManager I
	{
		get
		{
			// The instance is created once when the class loads and never replaced, so all callers
			// share the same collections.
			return instance;
		}
	}
	
	//---------------
	// Methods
	//---------------
    #region イラスト

    /// <summary>
    /// イラストリスト取得
    /// </summary>
    /// <param name="data"></param>
    public void setIllustData(JsonData data)
	{
        // The (int) cast needs result to hold an integer; a null response or any non-zero result
        // throws before existing data is touched.
        if (data == null || (int)data["result"] != 0)
		{
            throw new System.Exception("AlbumDataManager.setIllustData failed");
		}

        // Replaces rather than merges; if album_data is not an array, both collections end up
        // empty.
        illustDataList = new List<IllustData>();
        illustDataDictionary = new Dictionary<int, IllustData>();
        
        if (data["album_data"].GetJsonType() == JsonType.Array)
        {
            IllustData idata;
            for (int i = 0; i < data["album_data"].Count; i++)
            {
                idata = new IllustData(data["album_data"][i]);
                illustDataList.Add(idata);
                // Indexer assignment means a duplicate ID keeps the later record in the
                // dictionary, while the list holds both.
                illustDataDictionary[idata.illustID] = idata;
            }
        }
	}

    /// <summary>
    /// カテゴリとキャラクタを指定してイラスト情報を取り出す
    /// </summary>
    /// <param name="charID">キャラクターID</param>
    /// <param name="categoryType">カテゴリタイプ</param>
    /// <returns></returns>
    public List<IllustData> getCharIllust(int charID, int categoryType)
    {
        // Returns matches in list order; an empty list, never null, when nothing matches.
        Utility.ASSERT_MESS(illustDataList != null, "You must set illust data first. Did you process GameConfig.ALBUM_ILLUSTRATION_GET_LIST?");

		List<IllustData> ret = new List<IllustData>();

        foreach (var item in illustDataList)
        {
            if (item.characterID == charID && item.categoryType == categoryType)
            {
                ret.Add(item);
            }
        }

       return ret;
    }

    /// <summary>
    /// illustデータ取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public IllustData findIllustDataByID(int id)
    {
        // Throws KeyNotFoundException for an unknown ID, and NullReferenceException if
        // setIllustData has not run.
        return illustDataDictionary[id];
    }
    #endregion

	#region ストーリー



	/// <summary>
	/// ストーリーリスト取得
	/// </summary>
	/// <param name="data"></param>
    public void setStoryData(JsonData data)
	{
        // Same validation and rebuild pattern as setIllustData.
        if (data == null || (int)data["result"] != 0)
		{
			throw new System.Exception( "AlbumDataManager.setStoryData failed" );
		}

        storyDataList = new List<StoryData>();
        storyDataDictionary = new Dictionary<int, StoryData>();
	   
        if (data["album_data"].GetJsonType() == JsonType.Array)
        {
            StoryData sdata;
            for (int i = 0; i < data["album_data"].Count; i++)
            {
                sdata = new StoryData(data["album_data"][i]);
                storyDataList.Add(sdata);
                // Duplicate story IDs keep the later record here while the list keeps both.
                storyDataDictionary[sdata.storyID] = sdata;
            }
        }
	}

    /// <summary>
    /// カテゴリとキャラクタを指定してストーリー情報を取り出す
    /// </summary>
    /// <param name="charID">キャラクターID</param>
    /// <param name="categoryType">カテゴリタイプ</param>
    /// <returns></returns>
    public List<StoryData> getCharStory(int charID, int categoryType)
    {
        Utility.ASSERT_MESS(storyDataList != null, "You must set story data first. Did you process GameConfig.ALBUM_ILLUSTRATION_GET_LIST?");

		List<StoryData> ret = new List<StoryData>();

        foreach (var item in storyDataList)
        {
            if (item.characterID == charID && item.categoryType == categoryType)
            {
                ret.Add(item);
            }
        }

        return ret;
    }
    #endregion

	#region Live2D


	/// <summary>
	/// Live2Dデータ破棄
	/// </summary>
    public void ResetLive2dData()
    {
        // Clearing both together keeps setLive2DDressInfo's null check on the list enough to
        // recreate the dictionary as well.
        live2DDataList = null;

        live2DDataDictionary = null;
    }

    public void RequestLive2dDressInfo( ApiRequest request, int characterId )
    {
        // Adds the dress-info endpoint as a pre-request on the given request, with the character
        // ID as its parameter.
        request.AddPreRequest(
                "/album/live2d/get_dress_info",
                new AlbumLive2DMainController.DressInfoParam( characterId )
        );
    }

    public void setLive2DData(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new System.Exception("AlbumDataManager.setLive2DData failed");
        }

        // Replaces any records merged earlier by setLive2DDressInfo.
        live2DDataList = new List<Live2DData>();
        live2DDataDictionary = new Dictionary<int, Live2DData>();

        if (data["album_data"].GetJsonType() == JsonType.Array)
        {
            Live2DData d;
            for (int i = 0; i < data["album_data"].Count; i++)
            {
                d = new Live2DData(data["album_data"][i]);
                live2DDataList.Add(d);
                live2DDataDictionary[d.live2DID] = d;
            }
        }
    }

    /// <summary>
    /// Unlike setLive2DData, this does not reset; it updates or appends records, so calling it
    /// after setLive2DData enriches those records with dress fields.
    /// </summary>
    public void setLive2DDressInfo(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new System.Exception("AlbumDataManager.setLive2DAcquiredData failed");
        }

        if (data["live2d_data"].GetJsonType() == JsonType.Array)
        {
            if (live2DDataList == null)
            {
                live2DDataList = new List<Live2DData>();
                live2DDataDictionary = new Dictionary<int, Live2DData>();
            }
            
            Live2DData d;
            for (int i = 0; i < data["live2d_data"].Count; i++)
            {
                int live2dId = int.Parse(data["live2d_data"][i]["m_live2d_album_id"].ToString());
                // Example: if ID 5 came from setLive2DData, that same object is reused and its
                // fields overwritten; the dictionary link is restored if missing.
                if (live2DDataList.Exists(x => x.live2DID == live2dId))
                {
                    if (!live2DDataDictionary.ContainsKey(live2dId))
                    {
                        live2DDataDictionary[live2dId] = live2DDataList.Find(x => x.live2DID == live2dId);
                    }
                }
                else
                {
                    // Records created here have no title, hint or script filename, and isLocked is
                    // false.
                    d = new Live2DData();
                    d.live2DID = live2dId;
                    live2DDataList.Add(d);
                    live2DDataDictionary[live2dId] = d;
                }

                live2DDataDictionary[live2dId].characterID = int.Parse(data["live2d_data"][i]["m_chara_id"].ToString());
                live2DDataDictionary[live2dId].categoryType = int.Parse(data["live2d_data"][i]["category_type"].ToString());
                // Read from the top level of the response, not the element, so every record in one
                // response gets the same current ID.
                live2DDataDictionary[live2dId].currentLive2DID = int.Parse(data["cur_m_live2d_album_id"].ToString());
                live2DDataDictionary[live2dId].model_file_name = data["live2d_data"][i]["model_file_name"].ToString();
                live2DDataDictionary[live2dId].live2d_file_name = data["live2d_data"][i]["live2d_file_name"].ToString();
                live2DDataDictionary[live2dId].tex_file_name = data["live2d_data"][i]["tex_file_name"].ToString();
                // Only 1 sets the flag.
                live2DDataDictionary[live2dId].initialFlag = (int.Parse(data["live2d_data"][i]["initial_flag"].ToString()) == 1);
            }
        }
    }

    /// <summary>
    /// カテゴリとキャラクタを指定してLive2D情報を取り出す
    /// </summary>
    /// <param name="charID">キャラクターID</param>
    /// <param name="categoryType">カテゴリタイプ</param>
    /// <returns></returns>
    public List<Live2DData> getCharLive2d(int charID, ELive2dCategoryType categoryType)
    {
        // Casts the enum to int, so eTypeDressChange matches categoryType 3.
        Utility.ASSERT_MESS(live2DDataList != null, "You must set live2D data first. Did you process GameConfig.ALBUM_LIVE2D_GET_LIST?");

		List<Live2DData> ret = new List<Live2DData>();

        foreach (var item in live2DDataList)
        {
            if (item.characterID == charID && item.categoryType == (int)categoryType)
            {
                ret.Add(item);
            }
        }

        return ret;
    }

    /// <summary>
    ///  Live2Dデータ取得
    /// </summary>
    /// <param name="characterId"></param>
    /// <returns></returns>
    public Live2DData GetCurrentLive2DData(int characterId)
    {
        try
        {
            if (live2DDataDictionary == null)
            {
                return null;
            }

            // Takes the first dress-change record for the character; its currentLive2DID names the
            // record actually shown, which may be a different entry.
            Live2DData data = live2DDataList.Find(x => ( x.characterID == characterId && x.categoryType > 0 && x.categoryType == (int)ELive2dCategoryType.eTypeDressChange));
            if (data == null)
            {
                return null;
            }
            // An ID missing from the dictionary throws KeyNotFoundException, which the catch turns
            // into null.
            return findLive2DDataByID(data.currentLive2DID);
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }

    /// <summary>
    /// Live2Dデフォルト
    /// </summary>
    /// <param name="characterId"></param>
    /// <returns></returns>
    public int GetDefaultLive2DData(int characterId)
    {
        try
        {
            // 0 doubles as the "not found" result, both here and when no record matches.
            if (live2DDataList == null)
            {
                return 0;
            }

            // The first match in list order wins if several records have initialFlag set.
            foreach (var data in live2DDataList)
            {
                if (data.initialFlag && data.characterID == characterId)
                {
                    return data.live2DID;
                }
            }
        }
        catch (KeyNotFoundException)
        {
            // no operation
        }  

        return 0;
    }

    /// <summary>
    /// Live2D取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Live2DData findLive2DDataByID(int id)
    {
        // Throws KeyNotFoundException for an unknown ID, and NullReferenceException when the
        // dictionary is null.
        return live2DDataDictionary[id];
    }
    #endregion

	#region ボイス


	/// <summary>
			/// ボイスリスト取得
			/// </summary>
			/// <param name="data"></param>
    public void setVoiceData(JsonData data)
    {
        // Same validation and rebuild pattern as setIllustData.
        if (data == null || (int)data["result"] != 0)
        {
            throw new System.Exception("AlbumDataManager.setVoiceData failed");
        }

        voiceDataList = new List<VoiceData>();
        voiceDataDictionary = new Dictionary<int, VoiceData>();

        if (data["album_data"].GetJsonType() == JsonType.Array)
        {
            VoiceData d;
            for (int i = 0; i < data["album_data"].Count; i++)
            {
                d = new VoiceData(data["album_data"][i]);
                voiceDataList.Add(d);
                voiceDataDictionary[d.voiceID] = d;
            }
        }
	}

    /// <summary>
    /// カテゴリとキャラクタを指定してボイス情報を取り出す
    /// </summary>
    /// <param name="charID">キャラクターID</param>
    /// <param name="categoryType">カテゴリタイプ</param>
    /// <returns></returns>
    public List<VoiceData> getCharVoice(int charID, CategoryType categoryType)
    {
        Utility.ASSERT_MESS(voiceDataList != null, "You must set voice data first. Did you process GameConfig.ALBUM_ILLUSTRATION_GET_LIST?");

        List<VoiceData> ret = new List<VoiceData>();

        foreach (var item in voiceDataList)
        {
            if (item.characterID == charID && item.categoryType == (int)categoryType)
            {
                ret.Add(item);
            }
        }

        return ret;
    }

    /// <summary>
    /// ボイスデータ取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public VoiceData findVoiceDataByID(int id)
    {
        return voiceDataDictionary[id];
    }
    #endregion

    #region 授業ボイス

    /// <summary>
                /// 授業ボイスリスト取得
                /// </summary>
                /// <param name="data"></param>
    public void setLessonVoiceAcquiredData(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new System.Exception("AlbumDataManager.setLessonVoiceAcquiredData failed");
        }

        // Lesson voices have no dictionary, so they can only be looked up by character.
        lessonVoiceDataList = new List<LessonVoiceData>();

        if (data["album_data"].GetJsonType() == JsonType.Array)
        {
            LessonVoiceData d;
            for (int i = 0; i < data["album_data"].Count; i++)
            {
                d = new LessonVoiceData(data["album_data"][i]);
                lessonVoiceDataList.Add(d);
            }
        }
    }

    /// <summary>
    /// キャラクタを指定して授業ボイス情報を取り出す
    /// </summary>
    /// <param name="charID">キャラクターID</param>
    /// <returns></returns>
    public List<LessonVoiceData> getCharLessonVoice(int charID)
    {
        Utility.ASSERT_MESS(lessonVoiceDataList != null, "You must set lesson voice data first. Did you process GameConfig.ALBUM_ILLUSTRATION_GET_LIST?");

        List<LessonVoiceData> ret = new List<LessonVoiceData>();
        foreach (var item in lessonVoiceDataList)
        {
            // Filters only by character, with no category check; results stay in response order,
            // and the order field is not used to sort.
            if (item.characterID == charID)
            {
                ret.Add(item);
            }
        }
        return ret;
    }
    #endregion
}
