/*
 * Static helpers shared by scenes: asserting lookups of objects and components, recursive setters
 * that walk a Transform hierarchy, and null-tolerant wrappers for NGUI labels, inputs and
 * animation components. It also covers URL building, instantiation, auth-parameter creation and
 * app shutdown. The hierarchy setters recurse depth first, handling every child before the object
 * itself, and treat a destroyed or missing object as nothing to do. Many wrappers return false or
 * do nothing when given a null target, so callers need not check first.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// ゲーム内便利メソッド集
/// Utilityクラスは基盤ライブラリファイルで使うようのものです。
/// Print等たくさんMonoBehaviour継承ありますのでファイルが分かれています
/// </summary>
static public class GameUtility
{
    /// <summary>
    /// ゲームオブジェクトの検索を行う
    /// </summary>
    /// <param name="strName">ゲームオブジェクト名</param>
    /// <returns>見つけたゲームオブジェクト</returns>
    static public GameObject FindGameObject(string strName)
    {
        // GameObject.Find only finds active objects; the assertion reports a failed lookup and the
        // result is returned as found.
        GameObject gameObject = GameObject.Find(strName);
        Utility.ASSERT_MESS(gameObject != null, "InValidAccess Not Find GameObject ' " + strName + "'");
        return gameObject;
    }

    /// <summary>
    /// ゲームオブジェクトの検索を行う
    /// </summary>
    /// <param name="parentObject">親Object</param>
    /// <param name="childName">子ゲームオブジェクト名</param>
    /// <returns>見つけたゲームオブジェクト</returns>
    static public GameObject FindChildGameObject(GameObject parentObject, string childName)
    {
        Utility.ASSERT_MESS(parentObject != null, "InValidAccess ParentObject is null");
        // FindChild takes a child name or slash-separated path relative to parentObject; it does
        // not search the whole subtree.
        Transform childTransform = parentObject.transform.FindChild(childName);
        Utility.ASSERT_MESS(childTransform != null, "InValidAccess Not Child Transform");
        GameObject childGameObject = childTransform.gameObject;

        Utility.ASSERT_MESS(childGameObject != null, "InValidAccess Not Find GameObject ' " + childName + "'");
        return childGameObject;
    }

    /// <summary>
    /// コンポーネントを取得する
    /// </summary>
    /// <returns></returns>
    static public T GetComponent<T>(GameObject gameObject) where T : Component
    {
        // Both a null object and a missing component are reported through ASSERT_MESS.
        Utility.ASSERT_MESS(gameObject != null, "InValidAccess GameObject is null");
        T component = gameObject.GetComponent<T>();

        Utility.ASSERT_MESS(component != null, "InValidAccess Component is null");
        return component;
    }

    /// <summary>
    /// 子ゲームオブジェクトからコンポーネントを取得する
    /// </summary>
    /// <param name="parentObject">親Object</param>
    /// <param name="childName">子ゲームオブジェクト名</param>
    /// <returns></returns>
    static public T FindChildComponent<T>(this GameObject parentObject, string childName) where T : Component
    {
        GameObject childGameObject = FindChildGameObject(parentObject, childName);
        return GetComponent<T>(childGameObject);
    }


    /// <summary>
    /// 各コンポーネントのEnableを設定する。子まで変更
    /// </summary>
    static public void SetActive(GameObject refObject, bool enable)
    {
        // The == false comparison uses Unity's object bool conversion, so destroyed objects are
        // skipped as well as null ones.
        if (refObject == false)
        {
            return;
        }

        Transform trans = refObject.transform;
        int count = trans.childCount;

        // Children are set before the parent, so every descendant's own active flag ends up equal
        // to enable, not just the root's.
        for (int i = 0; i < count; ++i)
        {
            GameObject childObject = trans.GetChild(i).gameObject;
            if (childObject == false)
            {
                continue;
            }

            SetActive(childObject, enable);
        }



        refObject.SetActive(enable);
    }
        /// <summary>
    /// 各コンポーネントのEnabledを設定する。子まで変更
    /// </summary>
    static public void SetEnableBoxCollider(GameObject refObject, bool enable)
    {
        if (refObject == false)
        {
            return;
        }

        Transform trans = refObject.transform;
        int count = trans.childCount;

        for (int i = 0; i < count; ++i)
        {
            GameObject childObject = trans.GetChild(i).gameObject;
            if (childObject == false)
            {
                continue;
            }

            SetEnableBoxCollider(childObject, enable);
        }

        // Only BoxCollider components are touched; other collider types in the subtree keep their
        // state.
        BoxCollider boxCollider = refObject.GetComponent<BoxCollider>();
        if (boxCollider)
        {
            boxCollider.enabled = enable;
        }
    }

    /// <summary>
    /// 各コンポーネントのAlphaを設定する。子まで変更
    /// </summary>
    static public void SetWidgetAlphaHierarchy<T>(GameObject refObject, float alpha) where T : UIWidget
    {
        if (refObject == false)
        {
            return;
        }

        Transform trans = refObject.transform;
        int count = trans.childCount;

        for (int i = 0; i < count; ++i)
        {
            GameObject childObject = trans.GetChild(i).gameObject;
            if (childObject == false)
            {
                continue;
            }

            SetWidgetAlphaHierarchy<T>(childObject, alpha);
        }

        // UI
        UIWidget uiWidget = refObject.GetComponent<T>();
        if (uiWidget)
        {
            uiWidget.alpha = alpha;
        }
    }


    /// <summary>
    /// UIButtonの表示(tweenTarget、無ければボタン自身)のWidgetのAlphaを設定する。子まで変更
    /// </summary>
    static public void SetUIButtonAlpha(GameObject refObject, float alpha)
    {
        if (refObject == false)
        {
            return;
        }
        // GetComponentsInChildren(true) includes inactive buttons and refObject itself. The alpha
        // goes to the widget on tweenTarget if set, else on the button's own object, and buttons
        // with no widget there are skipped.
        foreach (UIButton button in refObject.GetComponentsInChildren<UIButton>(true))
        {
            UIWidget uiWidget = (button.tweenTarget ? button.tweenTarget : button.gameObject).GetComponent<UIWidget>();
            if (uiWidget)
            {
                uiWidget.alpha = alpha;
            }
        }
    }
        
    //座標を設定する
    static public void SetLocalPosition(Transform refObject, float x, float y, float z)
    {
        if (refObject)
        {
            refObject.localPosition = new Vector3(x, y, z);
        }
    }

    //X座標のみ設定
    static public void SetLocalXPosition(Transform refObject, float x)
    {
        if (refObject)
        {
            Vector3 current = refObject.localPosition;
            // Keeps the current y and z.
            SetLocalPosition(refObject, x, current.y, current.z);
        }
    }

    //Y座標のみ設定
    static public void SetLocalYPosition(Transform refObject, float y)
    {
        if (refObject)
        {
            Vector3 current = refObject.localPosition;
            SetLocalPosition(refObject, current.x, y, current.z);
        }
    }

    //回転軸指定
    public static void SetRotation(Transform refObject, float xAngle, float yAngle, float zAngle)
    {
        if (refObject)
        {
            // Rotate adds to the current rotation, in local space by default, instead of replacing
            // it; two calls with 90 on y turn 180.
            refObject.Rotate(new Vector3(xAngle, yAngle, zAngle));
        }
    }

    //ラベルの文字をせっと
    static public bool SetLabelText(GameObject refObject, string text)
    {
        if (refObject)
        {
            // Returns true only when a UILabel is found; a null text is passed straight to the
            // label in this overload.
            UILabel label = refObject.GetComponent<UILabel>();
            if (label)
            {
                label.text = text;
                return true;
            }
        }
        return false;
    }

    //上のやつとアクセスできるものが変わってしまうので
    static public bool SetLabelText(UILabel refObject, string text)
    {
        // Unlike the GameObject overload, this one refuses a null text and returns false.
        if (refObject != null && text != null)
        {
            refObject.text = text;
            return true;
        }
        return false;
    }

    static public bool SetLabelText(UILabel refObject, string text, int limit, string replace)
    {
        if (refObject != null && text != null)
        {
            if (text.Length > limit)
            {
                // Over-long text keeps limit - 1 characters, then appends replace: "abcdefgh" with
                // limit 5 and "…" gives "abcd…", five characters when replace is one character.
                refObject.text = text.Substring(0, limit - 1) + replace;
                return true;
            }
            refObject.text = text;
            return true;
        }
        return false;
    }

    static public bool SetValidateText(UIInput refObject, int limit)
    {
        if (refObject != null && refObject.value != null)
        {
            // Cuts the input's value to limit characters, e.g. "abcde" with limit 3 becomes "abc";
            // returns true whenever a value exists, truncated or not.
            if (refObject.value.Length > limit)
            {
                refObject.value = refObject.value.Substring(0, limit);
                return true;
            }
            return true;
        }
        return false;
    }

    //UISimpleAnimeStart
    public static void StartUIAnime(UISimpleAnimation refAnime)
    {
        if (refAnime)
        {
            refAnime.Start();
        }
    }

    //UISimpleAnimeStart
    public static void StartUIAnime(UISimpleAnimationList refAnime)
    {
        if (refAnime)
        {
            refAnime.Start();
        }
    }

    //UISimpleAnimePlay
    public static bool PlayUIAnime(UISimpleAnimation refAnime)
    {
        return refAnime ? refAnime.Play() : false;
    }

    //UISimpleAnimeStop
    public static void StopUIAnime(UISimpleAnimation refAnime)
    {
        if (refAnime)
        {
            refAnime.Stop();
        }
    }

    // UISimpleのアニメーションをダンス切り替え
    public static void SwitchSimpleUIAnime(UISimpleAnimation refAnime,
                                            UISimpleAnimation.PlayMode mode, string animeName)
    {
        if (refAnime == null)
        {
            return;
        }

        // 再生中なら止める
        if (refAnime.IsPlay())
        {
            refAnime.Stop();
        }

        // 初期化されてないものは初期化
        if (refAnime.IsValid() == false)
        {
            refAnime.Start();
        }

        // モードと名前を変更
        refAnime.animeMode = mode;

        // 再生
        refAnime.Play(animeName);

    }

    //UISimpleAnimeStop中か
    public static bool IsPlayUIAnime(UISimpleAnimation refAnime)
    {
        // A null animation reports true, i.e. as still playing.
        return refAnime ? refAnime.IsPlay() : true;
    }

    //UIStartEndAnimeStartAnime
    public static bool PlayUIStartAnime(UIStartEndAnimation refAnime)
    {
        return refAnime ? refAnime.StartAnime() : false;
    }

    //UISimpleAnimeStartAnime
    public static bool PlayUIStartAnime(UISimpleAnimationList refAnime)
    {
        // The list variant always starts entry 0.
        return refAnime ? refAnime.StartAnime(0) : false;
    }

    //UIStartEndAnimeStartAnime
    public static bool PlayUIEndAnime(UIStartEndAnimation refAnime)
    {
        return refAnime ? refAnime.EndAnime() : false;
    }

    //UIStartEndAnimeStop中か
    public static bool IsPlayUIAnime(UIStartEndAnimation refAnime)
    {
        return refAnime ? refAnime.IsPlay() : true;
    }

    /// <summary>
    /// 任意の領域内に座標ヒットしているかどうか
    /// </summary>
    /// <param name="worldPos">スクリーン座標</param>
    /// <param name="coll">ヒット判定を行う対象領域</param>
    /// <returns>true:ヒット　false:何も当たってない</returns>
    static public bool IsHit(Vector3 worldPos, BoxCollider coll)
    {
        Utility.ASSERT_MESS(coll != null, "InValidAccess");
        // Bounds is the collider's world-space axis-aligned box, so worldPos is tested as a world
        // coordinate.
        return coll.bounds.Contains(worldPos);
    }

	/// <summary>
	/// PTを含んだ文字列を作成
	/// </summary>
	/// <param name="point"></param>
	/// <returns></returns>
	static public string MakeChatPointFormat(int point)
	{
		// e.g. 120 gives "120pt".
		return point + "pt";
	}

    /// <summary>
    /// APIから帰ってくる不正な文字かチェック
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    static public bool IsInValidText(string text)
    {
        // True only for the exact string "UNKNOWN"; null and any other text give false.
        return (text != null) && "UNKNOWN" == text;
    }

    /// <summary>
    /// 恋ルートかチェック
    /// </summary>
    /// <returns></returns>
    static public bool IsLovePath()
    {
        UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
        // A StoryPoint above 0 for the saved user ID gives true; 0 or less gives false.
        if (userStatus.storyStatus.StoryPoint > 0)
        {
            return true;
        }
        return false;
    }


    public static void DestoryAllChildren(GameObject gameObject)
    {
        if(gameObject == null)
        {
            return;
        }

        // GetComponentInChildren<Transform> yields gameObject's own Transform, and enumerating a
        // Transform visits its direct children, so each direct child is destroyed with its
        // subtree. Destroy takes effect at the end of the frame, so the children still exist right
        // after this call.
        foreach(Transform child in gameObject.GetComponentInChildren<Transform>())
        {
            if(child != null)
            {
                MonoBehaviour.Destroy(child.gameObject);
            }
        }
    }

    public static void AddChild(GameObject o_out, GameObject i_in)
    {
        // Local position, rotation and scale are saved first because assigning transform.parent
        // keeps the world transform and would rewrite them. Restoring them keeps o_out's prefab
        // offsets, now relative to i_in.
        Vector3 offsetPosion = o_out.transform.localPosition;
        Quaternion offsetRotation = o_out.transform.localRotation;
        Vector3 offsetScale = o_out.transform.localScale;

        o_out.transform.parent = i_in.transform;
        o_out.transform.localPosition = offsetPosion;
        o_out.transform.localRotation = offsetRotation;
        o_out.transform.localScale = offsetScale;
    }


    /// <summary>
    /// アセットユーティリティオブジェクトを取得する
    /// </summary>
    /// <returns></returns>
    public static AssetUtility GetAssetUtility()
    {
        // Reuses the first AssetUtility found in the scene, creating a host GameObject for one
        // when there is none.
        AssetUtility assetUtility = UnityEngine.Object.FindObjectOfType<AssetUtility>();

        if (assetUtility == null)
        {
            GameObject gameObject = new GameObject("AssetUtiltyGameObject");
            assetUtility = gameObject.AddComponent<AssetUtility>();
        }

        return assetUtility;
    }

    /// <summary>
    /// アプリイベントパスをもとに通常のパスを作る
    /// </summary>
    /// <param name="filePath">ファイルパス(フルパス)</param>
    /// <param name="notDomainPath">ドメインを除いたパス</param>
    /// <returns></returns>
    public static string CreateFilePath(string filePath, out string notDomainPath)
    {
        // Strips APP_URL and prefixes APP_CDN_URL; notDomainPath returns the stripped part.
        notDomainPath = filePath.Replace(GameConfig.APP_URL, string.Empty);
        string file = GameConfig.APP_CDN_URL + notDomainPath;
        // For http only, Substring(7) skips the seven-character scheme so its double slash
        // survives while each later "//" becomes "/". Replace works on non-overlapping pairs, so
        // "///" becomes "//". Other schemes are returned unchanged.
        if (file.StartsWith("http://"))
        {
            file = "http://" + file.Substring(7).Replace("//", "/");
        }
        return file;
    }

    /// <summary>
    /// アプリイベントパスをもとに通常のパスを作る
    /// </summary>
    /// <param name="filePath">ファイルパス(フルパス)</param>
    /// <returns></returns>
    public static string CreateFilePath(string filePath)
    {
        // Same result as the overload above, without returning the stripped path.
        string file = GameConfig.APP_CDN_URL + filePath.Replace(GameConfig.APP_URL, string.Empty);
        if (file.StartsWith("http://"))
        {
            file = "http://" + file.Substring(7).Replace("//", "/");
        }
        return file;
    }

	public static GameObject GameInstantiate(GameObject gameObject)
	{
        // A null prefab is reported by the assertion and yields null.
        Utility.ASSERT(gameObject != null);

		if (gameObject != null)
		{
			GameObject resultGameObject = UnityEngine.Object.Instantiate(gameObject) as GameObject;

			return resultGameObject;
		}
		return null;
	}

	public static GameObject GameInstantiate( GameObject gameObject, string name, Transform parent, Vector3 pos, Vector3 scale)
	{
        Utility.ASSERT(gameObject != null);

		if (gameObject != null)
		{
			GameObject resultGameObject = UnityEngine.Object.Instantiate(gameObject) as GameObject;

			if (resultGameObject != null)
			{
				resultGameObject.name = name;
				// Assigning parent keeps the world transform, then the local position and scale
				// are overwritten; rotation stays as instantiated.
				resultGameObject.transform.parent = parent;
				resultGameObject.transform.localPosition = pos;
				resultGameObject.transform.localScale = scale;
			}

			return resultGameObject;
		}
        return null;
	}

    public static string MakeAuthParam()
    {
        // The platform code is "1" on iPhone and "2" on every other platform. The JSON also
        // carries the user ID, login hash and user hash and is passed whole through
        // Crypt.CryptTkd.
        string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "1" : "2";
        string plain = JsonMapper.ToJson(new {
            uid = SaveData.I.UserID,
            cer = 1,
            sdkkind = platform,
            loginhash = UserManager.I.LoginHash,
            userhash = SaveData.I.user_hash,
        });
		return Crypt.CryptTkd(plain);
    }

    /// <summary>
    /// リクエストパラメータを付与する
    /// </summary>
    public static string AddRequestParam(string url,
                                                      string key,
                                                      string value)
    {
        // A null or empty url yields an empty string and is reported by Utility.VERIFY.
        if (Utility.VERIFY(url != null && url != string.Empty) == false)
        {
            return string.Empty;
        }

        // Key and value are appended exactly as given, with no escaping.
        string attachUrl = string.Copy(url);

        // URLにもともと"?"があるか
        if (attachUrl.IndexOf("?") >= 0)
        {
            // あればそのまま&をつける
            attachUrl += string.Format("&{0}={1}", key, value);
        }
        else
        {
            // なければ"?"をつける
            attachUrl += string.Format("?{0}={1}", key, value);
        }

        return attachUrl;
    }

    public static void Quit()
    {
        // Order: stamina notification, save, then Application.Quit as the last step.
        LocalNotificationManager.NotifyStaminaFill();
        SaveData.I.Save();
        Application.Quit();
    }
}
