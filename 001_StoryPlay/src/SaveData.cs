/*
 * Keeps player settings in a singleton that is created on first use, and stores them in
 * PlayerPrefs as one JSON string. Save reflects over every instance field, private version and
 * userId included, turns each value into a string and writes the map under one key. Load parses
 * that map and sets each field by name, converting the string back to the field's type and
 * skipping names that no longer exist. Init supplies the defaults.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// 音量や描画クオリティなどの設定情報を記録するクラス
/// </summary>
public sealed class SaveData
{
    public const int CURRENT_VERSION = 1;

    private int version = CURRENT_VERSION;

    private static SaveData instance = null;
    private int userId;

    private SaveData()
    {
        Init();
    }

    private string SAVE_KEY { get { return "vnsaksave01"; } }

    /// <summary>
    /// UserID
    /// </summary>
    public int UserID
    {
        get { return userId; }
    }

    public int BgmVolume;
    public int SeVolume;
    public int VoiceVolume;
    public bool vibration;
    public bool pushNotifications;

    public bool invertMainButton;
    public bool skipLessonAnime;
    public bool skipGachaAnime;
    public bool autoGachaSale;
    public bool isFirstBoardMessage;

    #region 生年月日
    // 購入年齢区分(ShopAgeTypeの値. 0は未選択)
    public enum AGE_PUCHASE { SMALL = 1, MIDDLE, LARGE }
    public int ShopAgeType;
    public string ShopAgeDate;
    #endregion

    #region LGサービス公開連携
    /// <summary>
    /// LGサービス連携
    /// （プリファレンスにも反映）
    /// </summary>
    public bool LGPublishSetting;
    #endregion LGサービス公開連携

    public string user_hash = string.Empty;

    private void Init()
    {
        version = CURRENT_VERSION;
        userId = 0;
        user_hash = string.Empty;
        BgmVolume = 70;
        SeVolume = 100;
        VoiceVolume = 100;
        vibration = true;
        pushNotifications = true;
        invertMainButton = false;
        skipLessonAnime = false;
        skipGachaAnime = false;
        autoGachaSale = false;
        isFirstBoardMessage = true;
        ShopAgeType = 0;
        ShopAgeDate = string.Empty;
        LGPublishSetting = false;
    }

    /// <summary>
    /// セーブ
    /// </summary>
    public void Save()
    {
        Dictionary<string, string> saveData = new Dictionary<string, string>();
        foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            // Keys are field names, so renaming a field loses its saved value on the next Load.
            // Values are stored as strings such as "70" or "True".
            saveData.Add(f.Name, f.GetValue(this).ToString());
        }
        
        string saveJson = JsonMapper.ToJson(saveData);

        PlayerPrefs.SetString(SAVE_KEY, saveJson);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ロード
    /// </summary>
    public void Load()
    {
        string loadedJson = PlayerPrefs.GetString(SAVE_KEY);

        JsonData refMap;
        try
        {
            // A malformed string makes parsing throw; the error is logged and the current values
            // stay.
            refMap = JsonMapper.ToObject(loadedJson);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return;
        }

        foreach (System.Collections.DictionaryEntry entry in refMap as System.Collections.IDictionary)
        {
            string memberName = entry.Key.ToString();
            string value = entry.Value.ToString();
            FieldInfo f = GetType().GetField(memberName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (f != null)
            {
                // ChangeType parses each string back, for example "70" to int 70 and "True" to
                // true, so every field type must survive a round trip through ToString.
                object obj = System.Convert.ChangeType(value, f.FieldType);
                f.SetValue(this, obj);
            }
        }
    }

    public void Remove()
    {
        // Deletes every PlayerPrefs entry of the app, not only this key. Init then restores the
        // defaults, including userId 0, without saving them.
        PlayerPrefs.DeleteAll();
        Init();
    }

    /// <summary>
    /// UserIDをセットする
    /// </summary>
    /// <param name="userId"></param>
    public void SetUserId(int userId)
    {
        this.userId = userId;
    }

    public static SaveData GetInstance()
    {
        // Creation runs Init but not Load, so callers must call Load to see stored values.
        return instance ?? (instance = new SaveData());
    }

    public static SaveData I
    {
        get { return GetInstance(); }
    }
}
