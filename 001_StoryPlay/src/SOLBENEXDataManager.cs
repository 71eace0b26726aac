/*
 * Keeps one shared store of session data for a native platform plugin: it sends requests through
 * an LGUnityBehavior, routes each JSON reply back to the caller's handler by serviceId, and copies
 * reply fields into profile, locale, phase and friend-list state. A request goes out through
 * callNative, which stores the caller's handler in jobContainer and hooks Callback. When a reply
 * string arrives, Callback finds that handler, runs it and drops it. Handlers parse the reply with
 * GetResponseModel, check it with ErrorCheck and pass it to SetData. SetLGUnityBehavior must be
 * called first, or each callNative only logs and sends nothing. The two coroutines page through
 * friend lists by chaining such requests and waiting one frame at a time for each reply.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using LGUnity;
using UnityJson;
using System.Text;


public class SOLBENEXDataManager
{
    /// <summary>
    /// Set by SetLGUnityBehavior; while it is null, all three callNative overloads log a message
    /// and return without sending anything.
    /// </summary>
    private LGUnityBehavior mBehavior;
    private string VerifyToken;
    public enum LgPhase
    {
        Sandbox,
        Alpha,
        Real
    }
    private bool isGuest;
    
    /// <summary>
    /// Written only by SetData for the "init" reply. Until then, or if the phase string matches
    /// none of the three names, it keeps its earlier value, which starts as Sandbox because that is
    /// the enum's first member.
    /// </summary>
    private LgPhase NowLgPhase;
    private int MyFriendTotalCount;
    private List<LGUnity.LGUnityFriendModel> MyFriendList = new List<LGUnity.LGUnityFriendModel>();
    /// <summary>
    /// True once GetMyFriends_All has finished a full fetch; a later call with is_force_get false
    /// then returns a copy of the cached list without sending requests. Clear does not reset it.
    /// </summary>
    private bool IsEndGetMyFriend;
    
    private int MyGameFriendTotalCount;
    private List<LGUnity.LGUnityFriendModel> MyGameFriendList = new List<LGUnity.LGUnityFriendModel>();
    private bool IsEndGetMyGameFriend;
    
    /// <summary>
    /// Starts as an empty model. The getMyProfile reply fills its fields in place, while login and
    /// guestLogin replace the whole object.
    /// </summary>
    private LGUnity.LGUnityProfileModel MyProfile = new LGUnity.LGUnityProfileModel();
    private string LocationCode = string.Empty;
    private string LanguageCode = string.Empty;
    
    /// <summary>
    /// Maps a serviceId to the handler of the one pending request for that service. Dictionary.Add
    /// throws ArgumentException if a second request for the same serviceId is sent before the first
    /// reply has been handled.
    /// </summary>
    private Dictionary<string, System.Action<string>> jobContainer;

    private System.Random random = new System.Random();
    /// <summary>
    /// Transaction id of the most recent request; every callNative overwrites it.
    /// </summary>
    public string txid;

    private SOLBENEXDataManager()
    {
        jobContainer = new Dictionary<string, System.Action<string>>();
    }
    private static SOLBENEXDataManager instance = new SOLBENEXDataManager();
    public static SOLBENEXDataManager GetInstance()
    {
        return instance;
    }
    public static SOLBENEXDataManager I
    {
        get { return instance; }
    }

    
    
    /// <summary>
    /// Resets login, profile, locale and friend data. The phase, verify token, fetch-complete
    /// flags, txid and pending handlers are left as they are.
    /// </summary>
    public void Clear()
    {
        this.isGuest = false;
        this.MyFriendList.Clear();
        this.MyGameFriendList.Clear();
        this.MyProfile = new LGUnity.LGUnityProfileModel();
        this.LocationCode = string.Empty;
        this.LanguageCode = string.Empty;
        this.MyFriendTotalCount = 0;
        this.MyGameFriendTotalCount = 0;
    }
    
    public LGUnity.LGUnityProfileModel GetMyProfile()
    {
        if (MyProfile != null)
        {
            return MyProfile;
        }
        return null;
    }

    public string GetLocationISO3166()
    {
        return LocationCode;
    }

    public string GetLanguageCode()
    {
        return LanguageCode;
    }

    public LgPhase GetPhase()
    {
        return NowLgPhase;
    }

    public int GetMyFriendTotalCount()
    {
        return MyFriendTotalCount;
    }

    public List<LGUnity.LGUnityFriendModel> GetMyFriends()
    {
        if (MyFriendList != null)
        {
            return MyFriendList;
        }
        return null;
    }

    public int GetMyGameFriendTotalCount()
    {
        return MyGameFriendTotalCount;
    }

    public List<LGUnity.LGUnityFriendModel> GetMyGameFriends()
    {
        if (MyGameFriendList != null)
        {
            return MyGameFriendList;
        }
        return null;
    }

    public bool IsGuest()
    {
        return this.isGuest;
    }

    /// <summary>
    /// Copies the fields of a parsed reply into this object's state, choosing the branch by
    /// serviceId. A non-null serviceId argument overrides the one in the reply, and ids not listed
    /// below are ignored. For "getMyFriends" the total arrives as a string, e.g. "1234" → 1234, and
    /// the list is replaced by the page in "userList", so after each paged reply MyFriendList holds
    /// only that page.
    /// </summary>
    public void SetData(LGUnity.LGUnityResponseModel responseModel, string serviceId = null)
    {
        if (serviceId == null)
        {
            serviceId = responseModel.serviceId;
        }
        switch (serviceId)
        {
            case "init":
            {
                LocationCode = (string)responseModel.RstMsg["countryCode"];
                LanguageCode = (string)responseModel.RstMsg["languageCode"];

                string phase = (string)responseModel.RstMsg["phase"];
                // Matching is exact and case-sensitive, so a value such as "real" leaves
                // NowLgPhase unchanged.
                if (phase.Equals("SANDBOX"))
                {
                    NowLgPhase = LgPhase.Sandbox;
                }
                else if (phase.Equals("ALPHA"))
                {
                    NowLgPhase = LgPhase.Alpha;
                }
                else if (phase.Equals("REAL"))
                {
                    NowLgPhase = LgPhase.Real;
                }
            }
                break;
            case "getMyProfile":
            {
                this.MyProfile.statusMessage = (string)responseModel.RstMsg["statusMessage"];
                this.MyProfile.displayName = (string)responseModel.RstMsg["displayName"];
                this.MyProfile.mid = (string)responseModel.RstMsg["mid"];
                this.MyProfile.pictureUrl = (string)responseModel.RstMsg["pictureUrl"];
            }
                break;

            case "getMyFriends":
            {
                MyFriendTotalCount = System.Convert.ToInt32((string) responseModel.RstMsg["total"]);
                this.MyFriendList.Clear();
                LGUnity.LGUnityFriendModel[] Friends =
                    UnityJson.JsonMapper.ToObject<LGUnity.LGUnityFriendModel[]>(responseModel.RstMsg["userList"].ToString());
                for (int i = 0; i < Friends.Length; i++)
                {
                    this.MyFriendList.Add(Friends[i]);
                }
            }
                break;
            case "getMyGameFriends":
            {
                MyGameFriendTotalCount = System.Convert.ToInt32((string) responseModel.RstMsg["total"]);
                this.MyGameFriendList.Clear();
                LGUnity.LGUnityFriendModel[] Friends =
                    UnityJson.JsonMapper.ToObject<LGUnity.LGUnityFriendModel[]>(
                        responseModel.RstMsg["userList"].ToString());
                for (int i = 0; i < Friends.Length; i++)
                {
                    this.MyGameFriendList.Add(Friends[i]);
                }
            }
                break;
            // Both login branches replace MyProfile with a whole object, read from "profileModel"
            // for a guest and from "profile" otherwise. Any fields set earlier by getMyProfile are
            // dropped.
            case "guestLogin":
            {
                this.MyProfile = UnityJson.JsonMapper.ToObject<LGUnity.LGUnityProfileModel>(
                    responseModel.RstMsg["profileModel"].ToString());
                isGuest = true;
            }
                break;
            case "login":
            {
                    this.MyProfile = UnityJson.JsonMapper.ToObject<LGUnity.LGUnityProfileModel>(
                        responseModel.RstMsg["profile"].ToString());
                    isGuest = false;
                }
                break;
        }
    }

    //서비스 에러에 관련된 코드 정보들을 반환.
    private string ErrorCheck(int status)
    {
        // Status 0 means success and yields the empty string, which callers test for. Any other
        // value is looked up among the LGUnityStatus members, and if one has that value, its name
        // is returned.
        if (status == 0)
        {
            return string.Empty;
        }

        foreach (LGUnityStatus unityStatus in Enum.GetValues(typeof(LGUnityStatus)))
        {
            if (status == (int)unityStatus)
            {
                return unityStatus.ToString();
            }
        }
        // Non-zero values outside the enum still return a non-empty string, so callers treat them
        // as errors too.
        return "UNKNOWN ERROR";
    }
    
    /*
     * 친구 리스트 전체를 요청합니다.
     */
    public IEnumerator GetMyFriends_All(System.Action<List<LGUnity.LGUnityFriendModel>> end_action, bool is_force_get = true)
    {
        // Collects pages into return_list and hands it to end_action at the end. With is_force_get
        // false and an earlier full fetch done, no request is sent and a copy of the cached list
        // is returned.
        List<LGUnity.LGUnityFriendModel> return_list = new List<LGUnity.LGUnityFriendModel>();

        if (is_force_get)
        {
            IsEndGetMyFriend = false;
        }

        if (IsEndGetMyFriend == false)
        {
            bool is_end_load = false;

            {
                // The first request asks for one entry from position 1. Its purpose is to let
                // SetData record the total count before the page size is chosen.
                Dictionary<string, object> json = new Dictionary<string, object>();
                json.Add("display", 1);
                json.Add("start", 1);
                I.callNative(json, "getMyFriends", (aParam) =>
                {
                    // The flag is set before the error check, so the waiting loop below resumes
                    // even when the reply is an error. In that case SetData is skipped, and the
                    // count and list keep their earlier values.
                    is_end_load = true;
                    LGUnity.LGUnityResponseModel response = GetResponseModel(aParam);
                    string error = ErrorCheck(response.status);
                    if (error != string.Empty)
                    {
                        Debug.LogError("GetMyFriends_All first error...");
                        return;
                    }

                    SetData(response);
                });
            }

            // Runs as a Unity coroutine: yield return null resumes on the next frame, so this
            // keeps polling until the handler has run.
            while (is_end_load == false)
            {
                yield return null;
            }
            
            int friend_count = GetMyFriendTotalCount();
            
            if (friend_count > 0)
            {
                // Fetches at most 5000 entries, in pages of at most 500, starting from 1-based
                // positions. A total of 1234 gives max 1234 and page 500; 1234/500 = 2, plus 1 for
                // the remainder 234, so 3 requests start at 1, 501 and 1001. A total of 300 gives
                // one request of 300. A total of 6000 is capped to 10 requests of 500.
                int max_count = Math.Min(friend_count, 5000);
                int one_get_count = Math.Min(friend_count, 500); 
                int access_count = (max_count / one_get_count);
                access_count += ((max_count % one_get_count) > 0) ? 1 : 0;
                for (int i = 0; i < access_count; ++i)
                {
                    is_end_load = false;
                    Dictionary<string, object> json = new Dictionary<string, object>();
                    json.Add("display", one_get_count);
                    json.Add("start", (one_get_count * i) + 1);
                    callNative(json, "getMyFriends", (aParam) =>
                    {
                        is_end_load = true;
                        LGUnity.LGUnityResponseModel response = GetResponseModel(aParam);
                        string error = ErrorCheck(response.status);
                        if (error != string.Empty)
                        {
                            Debug.LogError("GetMyFriends_All error...");
                            return;
                        }

                        SetData(response);
                    });

                    while (is_end_load == false)
                    {
                        yield return null;
                    }

                    // Each reply replaced MyFriendList with just its own page, so the page is
                    // copied out here before the next request clears it.
                    List<LGUnity.LGUnityFriendModel> friend_list = GetMyFriends();

                    foreach (LGUnity.LGUnityFriendModel friend in friend_list)
                    {
                        return_list.Add(friend);
                    }
                }
            }

            // After the loop, the stored list holds the whole collected result rather than only
            // the last page.
            this.MyFriendList.Clear();
            this.MyFriendList.AddRange(return_list);
            IsEndGetMyFriend = true;
        }
        else
        {
            List<LGUnity.LGUnityFriendModel> friend_list = GetMyFriends();
            foreach (LGUnity.LGUnityFriendModel friend in friend_list)
            {
                return_list.Add(friend);
            }
        }

        if (end_action != null)
        {
            end_action(return_list);
        }
    }

    /// <summary>
    /// Follows the same paging flow as GetMyFriends_All, but uses the "getMyGameFriends" service,
    /// MyGameFriendTotalCount, MyGameFriendList and IsEndGetMyGameFriend.
    /// </summary>
    public IEnumerator GetMyGameFriends_All(System.Action<List<LGUnity.LGUnityFriendModel>> end_action, bool is_force_get = true)
    {
        List<LGUnity.LGUnityFriendModel> return_list = new List<LGUnity.LGUnityFriendModel>();

        if (is_force_get)
        {
            IsEndGetMyGameFriend = false;
        }

        if (IsEndGetMyGameFriend == false)
        {
            bool is_end_load = false;

            {
                Dictionary<string, object> json = new Dictionary<string, object>();
                json.Add("display", 1);
                json.Add("start", 1);
                I.callNative(json, "getMyGameFriends", (aParam) =>
                {
                    is_end_load = true;
                    LGUnity.LGUnityResponseModel response = GetResponseModel(aParam);
                    string error = ErrorCheck(response.status);
                    if (error != string.Empty)
                    {
                        Debug.LogError("GetMyGameFriends_All first error...");
                        return;
                    }

                    SetData(response);
                });
            }

            while (is_end_load == false)
            {
                yield return null;
            }

            int friend_count = GetMyGameFriendTotalCount();
            if (friend_count > 0)
            {
                int max_count = Math.Min(friend_count, 5000);
                int one_get_count = Math.Min(friend_count, 500);
                int access_count = (max_count / one_get_count);
                access_count += ((max_count % one_get_count) > 0) ? 1 : 0;
                for (int i = 0; i < access_count; ++i)
                {
                    is_end_load = false;
                    Dictionary<string, object> json = new Dictionary<string, object>();
                    json.Add("display", one_get_count);
                    json.Add("start", (one_get_count * i) + 1);
                    callNative(json, "getMyGameFriends", (aParam) =>
                    {
                        is_end_load = true;
                        LGUnity.LGUnityResponseModel response = GetResponseModel(aParam);
                        string error = ErrorCheck(response.status);
                        if (error != string.Empty)
                        {
                            Debug.LogError("GetMyGameFriends_All error...");
                            return;
                        }

                        SetData(response);
                    });

                    while (is_end_load == false)
                    {
                        yield return null;
                    }
					
                    List<LGUnity.LGUnityFriendModel> friend_list = GetMyGameFriends();

                    foreach (LGUnity.LGUnityFriendModel friend in friend_list)
                    {
                        return_list.Add(friend);
                    }
                }
            }

            this.MyGameFriendList.Clear();
            this.MyGameFriendList.AddRange(return_list);
            IsEndGetMyGameFriend = true;
        }
        else
        {
            List<LGUnity.LGUnityFriendModel> friend_list = GetMyGameFriends();
            foreach (LGUnity.LGUnityFriendModel friend in friend_list)
            {
                return_list.Add(friend);
            }
        }

        if (end_action != null)
        {
            end_action(return_list);
        }
    }

    //응답 문자열을 LGUnityResponseModel 형태로 변환
    public LGUnityResponseModel GetResponseModel(String aParam)
    {
        // Parses the raw reply with LGUnityJSONUtil. Status, command, transactionId and serviceId
        // are copied as plain values, and RstMsg is kept as a JSON node for SetData to index;
        // command is converted to Int16.
        LGUnityJSONUtil jsonUtil = new LGUnityJSONUtil();
        jsonUtil.jsonString = aParam;
        jsonUtil.makeReader();
        LGUnityResponseModel responseModel = new LGUnityResponseModel();

        responseModel.status = Convert.ToInt32(jsonUtil.GetVal("status"));
        responseModel.command = Convert.ToInt16(jsonUtil.GetVal("command"));
        responseModel.transactionId = jsonUtil.GetVal("transactionId");
        responseModel.serviceId = jsonUtil.GetVal("serviceId");
        responseModel.RstMsg = jsonUtil.GetValJsonNode("RstMsg");
        return responseModel;
    }

    /*
     * 사용자 요청 관련
     */
    public void callNative(Dictionary<string,object> requestData, string serviceId, System.Action<string> callBack)
    {
        // Serializes requestData with makeJsonString. A "txid" key is therefore used as the
        // transaction id and also sent in the request body; without one, a random id in
        // 0..99999999 is used.
        if (mBehavior != null)
        {
            if (requestData.ContainsKey("txid"))
            {
                this.txid = requestData["txid"].ToString();
            }
            else
            {
                txid = random.Next(0, 100000000).ToString();
            }
            LGUnityRequestDataModel requestDataModel = new LGUnityRequestDataModel();
            requestDataModel.serviceId = serviceId;
            requestDataModel.transactionId = txid;
            requestDataModel.request = makeJsonString(requestData);
            // Registration and subscription both happen before the send, so a reply that arrives
            // at any point after the send finds its handler.
            System.Action<string> action = new System.Action<string>(Callback);
            jobContainer.Add(serviceId, callBack);
            // Each send adds one more subscription of Callback to SOLBENEXListener.EOnTaskEnd, and
            // each run of Callback removes one.
            SOLBENEXListener.EOnTaskEnd += this.Callback;
            mBehavior.callNative(action, requestDataModel);
        }else{
            Debug.Log("mBehavior is not find");
        }
    }

    /*
     * string 테스트를 위한 장치.
     */
    public void callNative(StringBuilder sReqBuffer, string serviceId, System.Action<string> callBack)
    {
        if (mBehavior != null)
        {
            // Sends the buffer text unchanged as the request body and always uses a random
            // transaction id.
            txid = random.Next(0, 100000000).ToString();
            LGUnityRequestDataModel requestDataModel = new LGUnityRequestDataModel();
            requestDataModel.serviceId = serviceId;
            requestDataModel.transactionId = txid;
            requestDataModel.request = sReqBuffer.ToString();
            System.Action<string> action = new System.Action<string>(Callback);
            jobContainer.Add(serviceId, callBack);
            SOLBENEXListener.EOnTaskEnd += this.Callback;

            
            mBehavior.callNative(action, requestDataModel);
        }else{
            Debug.Log("mBehavior is not find");
        }
    }

    /*
     * string 테스트를 위한 장치.
     */
    public void callNative(string requestString, string serviceId, System.Action<string> callBack)
    {
        if (mBehavior != null)
        {
            // Works like the StringBuilder overload but takes the body as a string.
            txid = random.Next(0, 100000000).ToString();
            LGUnityRequestDataModel requestDataModel = new LGUnityRequestDataModel();
            requestDataModel.serviceId = serviceId;
            requestDataModel.transactionId = txid;
            requestDataModel.request = requestString;
            System.Action<string> action = new System.Action<string>(Callback);
            jobContainer.Add(serviceId, callBack);
            SOLBENEXListener.EOnTaskEnd += this.Callback;
            
            
            mBehavior.callNative(action, requestDataModel);
        }else{
            Debug.Log("mBehavior is not find");
        }
    }

    /// <summary>
    /// Reads only serviceId from the reply to choose the handler, so replies are matched per
    /// service, not per transactionId. The handler runs before its entry is removed. A reply for an
    /// unregistered id only leads to the unsubscribe at the end.
    /// </summary>
    public void Callback(string aParam)
    {
            
            LGUnityJSONUtil jsonUtil = new LGUnityJSONUtil();
            jsonUtil.jsonString = aParam;
            jsonUtil.makeReader();
            
            string serviceId = jsonUtil.GetVal("serviceId");
        
            if (jobContainer.ContainsKey(serviceId))
            {
                Debug.Log("SOLBENEXDataManager CallBack :" +serviceId);
            
                System.Action<string> callback = jobContainer[serviceId];
                callback(aParam);
                jobContainer.Remove(serviceId);
        }
        SOLBENEXListener.EOnTaskEnd -= this.Callback;
    }

    /// <summary>
    /// Must be called before any request is sent.
    /// </summary>
    public void SetLGUnityBehavior(LGUnityBehavior behavior)
    {
        this.mBehavior = behavior;
    }
    

    /*
     * VerifyToken Getter/Setter
     */
    public void SetVerifyToken(string verifyToken)
    {
        this.VerifyToken = verifyToken;
    }

    public string GetVerifyToken()
    {
        return this.VerifyToken;
    }
    
    /// <summary>
    /// Writes a flat JSON object with one property per dictionary entry, in the dictionary's
    /// enumeration order, passing each value through JsonWriter.Write, e.g.
    /// {"display":500,"start":501}.
    /// </summary>
    private string makeJsonString(Dictionary<string, object> param)
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        foreach (var kvPair in param)
        {
            writer.WritePropertyName(kvPair.Key);
            writer.Write(kvPair.Value);
        }
        writer.WriteObjectEnd();
        return sb.ToString();
    }
    
    
    /// <summary>
    /// Stores mid under the PlayerPrefs key "Mid"; a null mid leaves any saved value unchanged.
    /// </summary>
    public static void SaveMid(string mid)
    {
        if (mid != null)
        {
            PlayerPrefs.SetString("Mid", mid);
        }
    }

    /// <summary>
    /// Returns "0" when nothing has been saved yet.
    /// </summary>
    public static string GetSavedMid() {
        if (PlayerPrefs.HasKey("Mid"))
        {
            return PlayerPrefs.GetString("Mid");
        }
        return "0";
    }
}
