/*
 * Defines the record shapes and code constants for analytics events and user profiles, and wraps
 * the Growthy SDK calls that send them. A caller fills one of the LogData subclasses, whose
 * constructor already sets L_LOGTYPE, and passes it to TrackCustomEvent. That method serializes
 * the record with LitJson and uses L_LOGTYPE as the event type, while FlushCustomEvent forwards a
 * flush. Profiles travel the same way through SendProfile. The string constants are the values
 * meant for the L_TAG, L_EVT, L_MRSN and L_MRSN_DTL fields.
 */
using System.Collections.Generic;

public class SOLBENEXGrowthy {

    /// <summary>
    /// Set only by Initialize and never cleared; TrackCustomEvent, FlushCustomEvent and SendProfile
    /// do not check it.
    /// </summary>
    private static bool inInitGrowthy;

    /// <summary>
    /// Holds the base fields shared by every log record. LitJson writes public fields under their
    /// own names, so renaming a field changes the key that is sent.
    /// </summary>
    public class LogData
    {
        public string L_LOGTYPE;
        public string L_MID;
        public string L_CDT;
        public string L_ULV;

    }

    /// <summary>
    /// Int fields are serialized as JSON numbers and string fields as JSON strings, so L_SCR goes
    /// out as a number while L_ULV goes out as text.
    /// </summary>
    public class LogPlayEnd : LogData
    {
        public string L_TAG;
        public string L_ULV_S;
        public string L_GMOD;
        public int L_SCR;
        public int L_CASH_G;
        public int L_GOLD_G;
        public int L_EXPR_G;
        public int L_PTM;
        public string L_STG;
        public string L_PWIN;

        public LogPlayEnd()
        {
            L_LOGTYPE = "PLAYEND";
        }
    }

    /// <summary>
    /// Values for LogPlayEnd.L_TAG, kept as strings because L_TAG is a string field.
    /// </summary>
    public static string PLAYEND_L_TAG_NORMAL_END = "1";
    public static string PLAYEND_L_TAG_GIVE_UP = "2";
    public static string PLAYEND_L_TAG_TUTORIAL_END = "3";

    public class LogConnect : LogData
    {
        public string L_TAG;
        public int L_PCASH;
        public int L_FCASH;
        public int L_PGOLD;
        public int L_FGOLD;
        public int L_FPNT;
        public int L_APNT;
        public string L_INPATH;
        public int L_NUM1;
        public int L_NUM2;

        public LogConnect()
        {
            L_LOGTYPE = "CONNECT";
        }
    }

    /// <summary>
    /// CONNECT_ value for LogConnect.L_TAG; ITEM_L_TAG_ITEM is the value for LogItem.L_TAG.
    /// </summary>
    public static string CONNECT_L_TAG_CONNECT_SUCCESS = "1";
    public static string ITEM_L_TAG_ITEM = "1";
    public class LogItem : LogData
    {
        public string L_TAG;
        public string L_ITEM;
        public string L_ILV;
        public int L_ITEM_C;
        public string L_EVT;

        public LogItem()
        {
            L_LOGTYPE = "ITEM";
        }
    }

    /// <summary>
    /// Values for LogItem.L_EVT.
    /// </summary>
    public static string ITEM_L_EVT_LOGIN_BONUS = "LoginBonus";
    public static string ITEM_L_EVT_SHOP = "Shop";
    public static string ITEM_L_EVT_BATTLE_BONUS = "BattleBonus";
    public static string ITEM_L_EVT_GACHA = "Gacha";

    public static string ITEM_PREFIX_ITEM = "Item_";
    public static string ITEM_PREFIX_AVATAR = "Avatar_";
    public static string ITEM_PREFIX_ROOM = "RoomAvatar_";
    public static string ITEM_PREFIX_STAMP_SERIES = "StampSeries_";
    public static string ITEM_PREFIX_GACHA = "Gacha_";

    public class LogSocial : LogData
    {
        public string L_TAG;
        public string L_FRN_MID;

        public LogSocial()
        {
            L_LOGTYPE = "SOCIAL";
        }
    }

    /// <summary>
    /// Values for LogSocial.L_TAG; the numbering jumps from 7 to 11.
    /// </summary>
    public static string SOCIAL_L_TAG_SEND_INVITE = "1";
    public static string SOCIAL_L_TAG_ACCEPT_INVITE = "2";
    public static string SOCIAL_L_TAG_SHOW_OFF = "3";
    public static string SOCIAL_L_TAG_HELP = "4";
    public static string SOCIAL_L_TAG_GET_HELP = "5";
    public static string SOCIAL_L_TAG_SEND_PRESENT = "6";
    public static string SOCIAL_L_TAG_GET_PRESENT = "7";
    public static string SOCIAL_L_TAG_GREET = "11";
    public static string SOCIAL_L_TAG_GIMME_STAMINA = "12";
    public static string SOCIAL_L_TAG_RESPOND_GIMME_STAMINA = "13";

    public class LogMoney : LogData
    {
        public string L_TAG;
        public string L_MRSN;
        public string L_MRSN_DTL;
        public string L_EVT;
        public int L_PMONEY_C;
        public int L_FMONEY_C;
        public int L_PMONEY_A;
        public int L_FMONEY_A;

        public LogMoney()
        {
            L_LOGTYPE = "MONEY";
        }
    }

    /// <summary>
    /// Values for LogMoney.L_TAG.
    /// </summary>
    public static string MONEY_L_TAG_CASH = "1";
    public static string MONEY_L_TAG_GOLD = "2";
    public static string MONEY_L_TAG_FRIEND_POINT = "3";
    public static string MONEY_L_TAG_ACTION_POINT = "4";
    public static string MONEY_L_TAG_TICKET = "5";

    /// <summary>
    /// Reason codes for LogMoney.L_MRSN. Constants named GET carry codes starting with G, and those
    /// named USE carry codes starting with U.
    /// </summary>
    public static string MONEY_L_MRSN_GET_BUY_CASH_IN_SHOP = "G001";
    public static string MONEY_L_MRSN_GET_BUY_BY_CASH = "G002";
    public static string MONEY_L_MRSN_GET_BUY_BY_GOLD = "G003";
    public static string MONEY_L_MRSN_GET_BUY_BY_FRIENDPOINT = "G004";
    public static string MONEY_L_MRSN_GET_BUY_BY_ACTIONPOINT = "G005";

    public static string MONEY_L_MRSN_GET_FREE_OF_CHARGE = "G006";

    public static string MONEY_L_MRSN_GET_GAME_PLAY = "G007";
    public static string MONEY_L_MRSN_GET_TEAM_PLAY = "G008";
    public static string MONEY_L_MRSN_GET_GAME_FIRST_USE_REWARD = "G009";
    public static string MONEY_L_MRSN_GET_ATTENDANCE_REWARD = "G010";
    public static string MONEY_L_MRSN_GET_REVIEW_REWARD = "G011";
    public static string MONEY_L_MRSN_GET_SOCIAL_REWARD = "G012";
    public static string MONEY_L_MRSN_GET_LEVEL_UP_REWARD = "G013";
    public static string MONEY_L_MRSN_GET_RANKING_REWARD = "G014";
    public static string MONEY_L_MRSN_GET_COLLECTION_REWARD = "G015";
    public static string MONEY_L_MRSN_GET_EVENT_REWARD = "G016";
    public static string MONEY_L_MRSN_GET_OPERATOR_REWARD = "G017";
    public static string MONEY_L_MRSN_GET_COUPON_REGISTER = "G018";
    public static string MONEY_L_MRSN_GET_AUTO_REGENERATION = "G019";

    public static string MONEY_L_MRSN_GET_LOGIN_BONUS = "G101";
    public static string MONEY_L_MRSN_GET_RECEIVE_BOX = "G102";
    public static string MONEY_L_MRSN_GET_SELL_ITEM = "G103";
    public static string MONEY_L_MRSN_GET_SEND_SNAPSHOT = "G104";

    public static string MONEY_L_MRSN_USE_BUY_GOLD = "U001";
    public static string MONEY_L_MRSN_USE_BUY_FRIENDPOINT = "U002";
    public static string MONEY_L_MRSN_USE_BUY_ACTIONPOINT = "U003";

    public static string MONEY_L_MRSN_USE_GAME_PLAY = "U004";
    public static string MONEY_L_MRSN_USE_TEAM_PLAY = "U005";

    public static string MONEY_L_MRSN_USE_BUY_ITEM = "U006";
    public static string MONEY_L_MRSN_USE_BUY_CHARACTERS = "U007";
    public static string MONEY_L_MRSN_USE_CHARACTERS_UPGRADE = "U008";
    public static string MONEY_L_MRSN_USE_GACHA = "U009";

    public static string MONEY_L_MRSN_USE_STORY_ROUTE_CHANGE = "U101";
    public static string MONEY_L_MRSN_USE_TICKET_CHARGE = "U102";
    public static string MONEY_L_MRSN_USE_STAMINA = "U103";
    public static string MONEY_L_MRSN_USE_EXTEND_AVATAR = "U104";
    public static string MONEY_L_MRSN_USE_EXTEND_ROOM_AVATAR = "U105";
    public static string MONEY_L_MRSN_USE_CHAT_REPLY = "U106";

    /// <summary>
    /// Detail strings for LogMoney.L_MRSN_DTL.
    /// </summary>
    public static string MONEY_L_MRSN_DTL_BONUS_GAME_PLAY = "BattleBonus";
    public static string MONEY_L_MRSN_DTL_SOCIAL_FRIEND_GREET = "FriendGreet";

    /// <summary>
    /// Calls Growthy.initialize with the given ids, then marks the wrapper as initialized; if that
    /// call throws, the flag stays false.
    /// </summary>
    public static void Initialize(string appId, string configKey)
    {
        Growthy.Growthy.initialize(appId, configKey);
        inInitGrowthy = true;
    }

    public static bool IsInitialized()
    {
        return inInitGrowthy;
    }

    public static void TrackCustomEvent(LogData param)
    {
        // The JSON holds the whole record, including L_LOGTYPE, which is also passed separately as
        // the event type.
        string json = LitJson.JsonMapper.ToJson(param);
        Growthy.Growthy.trackCustomEvent(json, param.L_LOGTYPE);
    }

    public static void FlushCustomEvent()
    {
        Growthy.Growthy.flushCustomEvents();
    }

    public static void SendProfile(ProfileData param)
    {
        string json = LitJson.JsonMapper.ToJson(param);
        // Sends the serialized profile, with the flag argument always set to true.
        Growthy.Growthy.sendProfile(json, true);
    }

    /// <summary>
    /// Base of the profile records. ProfileUserInfo adds the counters and L_CHAR, which LitJson
    /// writes as an array of ProfileUserInfoChar objects.
    /// </summary>
    public class ProfileData
    {
        public string L_MID;
        public string L_CDT;
    }

    public class ProfileUserInfo : ProfileData
    {
        public string L_ULV;
        public int L_PCASH;
        public int L_FCASH;
        public int L_PGOLD;
        public int L_FGOLD;
        public int L_FPNT;
        public int L_APNT;
        public int L_FRN;
        public string L_TUTORIAL;
        public List<ProfileUserInfoChar> L_CHAR;
        public string L_GUID;
        public int L_NUM1;
        public int L_NUM2;
    }

    public class ProfileUserInfoChar
    {
        public string L_CID;
        public int L_CLV;
        public int L_CBT;

        /// <summary>
        /// Puts route_id into L_CLV and branch_type into L_CBT, so the route and branch values are
        /// sent under those field names.
        /// </summary>
        public ProfileUserInfoChar(string chara_id, int route_id, int branch_type)
        {
            this.L_CID = chara_id;
            this.L_CLV = route_id;
            this.L_CBT = branch_type;
        }
    }
}
