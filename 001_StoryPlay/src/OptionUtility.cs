using UnityEngine;

public static class OptionUtility
{
  #region 振動
  public static bool IsVibration()
  {
    return SaveData.I.vibration;
  }
  public static void SetVibration(bool vibration)
  {
    SaveData.I.vibration = vibration;
  }
  #endregion 振動

  #region 音周りの設定
  /// <summary>
  /// BGMのボリューム
  ///   0.0fから1.0fの値を返す
  /// </summary>
  public static float GetBgmVolume()
  {
    // Stored as a whole percentage 0 to 100, so 75 becomes 0.75.
    return (float)SaveData.I.BgmVolume / 100;
  }
  /// <summary>
  /// BGMのボリュームを設定
  /// </summary>
  /// <param name="fVolume">0.0fから1.0f</param>
  public static void SetBgmVolume(float fVolume)
  {
    fVolume = Mathf.Clamp01(fVolume);
    // Clamped to 0..1 and floored to a percentage, so 0.999 is stored as 99 and the round trip can
    // lose up to 0.01.
    SaveData.I.BgmVolume = Mathf.FloorToInt(fVolume*100);
  }

  /// <summary>
  /// SEのボリューム
  ///   0.0fから1.0fの値を返す
  /// </summary>
  public static float GetSeVolume()
  {
    return (float)SaveData.I.SeVolume / 100;
  }
  /// <summary>
  /// SEのボリュームを設定
  /// </summary>
  /// <param name="fVolume">0.0fから1.0f</param>
  public static void SetSeVolume(float fVolume)
  {
    fVolume = Mathf.Clamp01(fVolume);
    SaveData.I.SeVolume = Mathf.FloorToInt(fVolume*100);
  }

  /// <summary>
  /// ボイスのボリューム
  ///   0.0fから1.0fの値を返す
  /// </summary>
  public static float GetVoiceVolume()
  {
    return (float)SaveData.I.VoiceVolume / 100;
  }
  /// <summary>
  /// ボイスのボリュームを設定
  /// </summary>
  /// <param name="fVolume">0.0fから1.0f</param>
  public static void SetVoiceVolume(float fVolume)
  {
    fVolume = Mathf.Clamp01(fVolume);
    SaveData.I.VoiceVolume = Mathf.FloorToInt(fVolume*100);
  }

  /// <summary>
  /// 保存
  /// </summary>
  public static void Save()
  {
    // The setters only change values in memory; they are written out only when this is called.
    SaveData.I.Save();
  }
  #endregion 音周りの設定
}
