//-----------------------------------------------------------------
// LINE ガームズとの連携用define処理
//-----------------------------------------------------------------
public static class LGWeb
{
    //外部URL------------
    private const string LG_FAQ_ANDROID_ALPHA = "http://help2.line-beta.me/LGDEVIL/android/sp?lang=ja";
    private const string LG_FAQ_ANDROID_REAL = "https://help2.line.me/LGDEVIL/android/sp?lang=ja";

    private const string LG_FAQ_IOS_ALPHA = "http://help2.line-beta.me/LGDEVIL/ios/sp?lang=ja";
    private const string LG_FAQ_IOS_REAL = "http://help2.line.me/LGDEVIL/ios/sp?lang=ja";

    private const string LG_TERM_ALPHA = "http://terms2.line-beta.me/LGAPP_term/sp?lang=ja";
    private const string LG_TERM_REAL = "http://terms2.line.me/LGAPP_term/sp?lang=ja";

    private const string LG_EBIZ_RULES_ALPHA = "http://terms2.line-beta.me/LGAPP_ebiz_rules/sp?lang=ja";
    private const string LG_EBIZ_RULES_REAL = "http://terms2.line.me/LGAPP_ebiz_rules/sp?lang=ja";

    private const string LG_SHIKIN_ALPHA = "https://terms2.line-beta.me/LGDEVIL_sikin/sp?lang=ja";
    private const string LG_SHIKIN_REAL = "https://terms2.line.me/LGDEVIL_sikin/sp?lang=ja";

    /// <summary>
    /// Active addresses that the getters below return directly. They are all null until SetEnv
    /// receives a phase it recognises, so any getter called before that returns null.
    /// </summary>
    private static string LG_FAQ_ANDROID = null;
    private static string LG_FAQ_IOS = null;
    private static string LG_TERM = null;
    private static string LG_EBIZ_RULES = null;
    private static string LG_SHIKIN = null;


    /// <summary>
    /// Copies one of the two constant sets into the active fields, all five together. Sandbox and
    /// Alpha both choose the beta-host set, and Real chooses the live set. Any other phase goes to
    /// default and leaves the fields unchanged, so an earlier choice, or null, stays in effect.
    /// Calling it again with another known phase overwrites the earlier choice.
    /// </summary>
    public static void SetEnv(SOLBENEXDataManager.LgPhase env)
    {
        switch (env)
        {
            case SOLBENEXDataManager.LgPhase.Sandbox:
                LG_FAQ_ANDROID = LG_FAQ_ANDROID_ALPHA;
                LG_FAQ_IOS = LG_FAQ_IOS_ALPHA;
                LG_TERM = LG_TERM_ALPHA;
                LG_EBIZ_RULES = LG_EBIZ_RULES_ALPHA;
                LG_SHIKIN = LG_SHIKIN_ALPHA;
                break;
            case SOLBENEXDataManager.LgPhase.Alpha:
                LG_FAQ_ANDROID = LG_FAQ_ANDROID_ALPHA;
                LG_FAQ_IOS = LG_FAQ_IOS_ALPHA;
                LG_TERM = LG_TERM_ALPHA;
                LG_EBIZ_RULES = LG_EBIZ_RULES_ALPHA;
                LG_SHIKIN = LG_SHIKIN_ALPHA;
                break;
            case SOLBENEXDataManager.LgPhase.Real:
                LG_FAQ_ANDROID = LG_FAQ_ANDROID_REAL;
                LG_FAQ_IOS = LG_FAQ_IOS_REAL;
                LG_TERM = LG_TERM_REAL;
                LG_EBIZ_RULES = LG_EBIZ_RULES_REAL;
                LG_SHIKIN = LG_SHIKIN_REAL;
                break;
            default:
                //なにもしない
                break;
        }
    }
    //定義参照
    public static string GetFAQUrl()
    {
        // Returns the Android FAQ address picked by SetEnv, or null if no phase has been picked
        // yet.
        return LG_FAQ_ANDROID;
    }

    public static string GetTermUrl()
    {
        return LG_TERM;
    }

    public static string GetEbizRulesUrl()
    {
        return LG_EBIZ_RULES;
    }

    public static string GetShikinUrl()
    {
        // Like the other getters, this reflects whichever phase SetEnv last matched.
        return LG_SHIKIN;
    }
}
