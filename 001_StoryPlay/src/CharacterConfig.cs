/// <summary>
/// キャラクター描画定数クラス.
/// </summary>
public static class CharacterConfig
{
    /// <summary>
    /// アイドルモーション用キー.
    /// </summary>
    public static string IDLE_MOTION_KEY = "00_idle.mtn";

    /// <summary>
    /// IDLEモーションファイル名取得.
    /// </summary>
    public static string GetIdleMotionName(int characterId)
    {
        // Zero-pads the id to three digits; e.g. 7 gives "character007_00_idle.mtn".
        return string.Format("character{0:D3}_{1}", characterId, IDLE_MOTION_KEY);
    }
}
