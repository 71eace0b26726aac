/*
 * Runs a server-driven tutorial. A single persistent TutorialEngine fetches the current step, flag
 * values and task scripts from the tutorial API, passes the tasks JSON to a TutorialScript
 * interpreter, and lets that interpreter call the named condition and command methods registered
 * in Awake. Conditions read state that callers set only briefly: the pending scene in SceneChange,
 * and the event name and id in FireEvent. Update also re-evaluates the script every frame.
 * Commands show overlays, popups, finger guides and locks, or send more requests on the shared
 * ApiRequest captured in PreRequest, so PreRequest must run before any command that sends. Each
 * response handler subscribes alongside its request and unsubscribes on its first call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// チュートリアルエンジン
public class TutorialEngine : UnitBehaviour
{
	const string TUTORIAL_API_FLOW_GET_LIST = "tutorial/flow/get_list";
	public const string TUTORIAL_API_GET_FLAG = "/tutorial/flow/get_status";
	public const string TUTORIAL_API_SET_FLAG = "/tutorial/flow/set_status";
	public const string TUTORIAL_API_GET_SCRIPT = "/tutorial/flow/get_script";
	public const string TUTORIAL_API_FRIEND_REQUEST = "/mate/request/apply_random"; // チュートリアル仲間申請
	public const string TUTORIAL_API_NEXT_STEP = "/tutorial/flow/next";
	public const string TUTORIAL_API_GIVE_DIA = "/tutorial/flow/give_dia"; // チュートリアルダイア付与
	public const string TUTORIAL_API_LESSON_INFO = "/tutorial/lesson/get_list";

	// チュートリアルスクリプト取得API用
	private class GetScriptParam
    {
        public int m_tutorial_id;

        public GetScriptParam( int m_tutorial_id )
        {
            this.m_tutorial_id = m_tutorial_id;
        }
    }

	/// <summary>
	/// Per-flag values indexed from 0, where index i holds the server key tutorial_status(i+1)
	/// written by request_ResultReceivedGetFlag.
	/// </summary>
	public short[] FlagArray
	{
		get
		{
			return flagArray;
		}
	}
	/// <summary>
	/// Sized for 64 flags, matching the 64 trigger-id keys scanned in
	/// request_ResultReceivedGetFlag.
	/// </summary>
	private short[] flagArray = new short[64];
	/// <summary>
	/// Tutorial id to start for each flag index; GetTutorialId returns it only while the matching
	/// flag equals 1.
	/// </summary>
	private int[] triggerTutorialIdArray = new int[64];
	/// <summary>
	/// The pending end callback of CommandSendFlag, run once by request_ResultReceivedGetFlag and
	/// then cleared.
	/// </summary>
	private System.Action setFlagResultAction = null;
	private static TutorialEngine instance = null;
	private TutorialScript interpreter = null;
	/// <summary>
	/// Non-null only while SceneChange is evaluating or until Reload consumes it; ConditionScene
	/// and CommandSceneChange change behaviour on it.
	/// </summary>
	private string currentScene = null;
	/// <summary>
	/// Set only for the duration of a FireEvent call, so event conditions cannot match during the
	/// per-frame Update evaluation.
	/// </summary>
	private string currentEvent = null;
	private int currentId = 0;
	/// <summary>
	/// Shared request object stored by PreRequest; every command that talks to the server queues on
	/// it and sends it.
	/// </summary>
	private ApiRequest request = null;
    private GameObject blocker = null;
    private TutorialGetDiaPopup diaGetPopupScript = null;
	/// <summary>
	/// Holds the last step_progress value from get_list, not the script text, although getScript
	/// returns it. CommandNextStep sends it back.
	/// </summary>
	private string script = null;
	public string getScript()
	{
		return script;
	}

	/// <summary>
	/// Registers the single instance, then maps every script-visible condition and command name to
	/// a method. DontDestroyOnLoad keeps the engine and its flags alive across scene loads.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// A second engine would trip this assertion; BootTutorial avoids it by creating one only
		// when instance is unset.
		Utility.ASSERT(instance == null);
		instance = this;
		interpreter = new TutorialScript();
		interpreter.AddCondition("scene", ConditionScene);
		interpreter.AddCondition("event", ConditionEvent);
		interpreter.AddCondition("eventParamOne", ConditionEventParamOne);
		interpreter.AddCondition("checkTutorialFlag", ConditionCheckTutorialFlag);

		interpreter.AddCommand("sceneChange", CommandSceneChange);
		interpreter.AddCommand("overlay", CommandOverlay);
		interpreter.AddCommand("constraint", CommandConstraint);
		interpreter.AddCommand("wait", CommandWait);
		interpreter.AddCommand("blocker", CommandBlocker);
		interpreter.AddCommand("prefab", CommandPrefab);
		interpreter.AddCommand("playStory", CommandPlayStory);
		interpreter.AddCommand("forceGachaTop", CommandForceGachaTop);
		interpreter.AddCommand("agentHand", CommandAgentHand);
		interpreter.AddCommand("setAllHandIcon", CommandSetAllHandIcon);
		interpreter.AddCommand("releaseHand", CommandReleaseHand);
		interpreter.AddCommand("sendFlag", CommandSendFlag);
		interpreter.AddCommand("tutorialLessonRequest", CommandTutorialLessonRequest);
        interpreter.AddCommand("launchTutorialLessonPopup", CommandLaunchTutorialPopup);
        interpreter.AddCommand("createTutorialGetLaveTicketPopup", CommandCreateTutorialGetLaveTicketPopup);
        interpreter.AddCommand("createTutorialLoveTicketPopup", CommandCreateTutorialLaveTicketPopup);
        interpreter.AddCommand("createTutorialTextPopup", CommandCreateTutorialTextPopup);
        interpreter.AddCommand("createTutorialGetDiaPopup", CommandCreateTutorialGetDiaPopup);
		interpreter.AddCommand("friendRequestPopup", CommandFriendRequest);
		interpreter.AddCommand("nextStep", CommandNextStep);
        interpreter.AddCommand("showHelpPopup", CommandWebViewPopup);
		interpreter.AddCommand("showFriendMaxUpPopup", CommandFriendMaxUpPopup);

		DontDestroyOnLoad(this.gameObject);
	}

    /// <summary>
    /// Queues get_list and get_status onto the caller's request before it is sent. It also queues
    /// get_script for the free-tutorial start when the flags held at this moment allow it.
    /// </summary>
    override public void PreRequest(ApiRequest request)
    {
		// Stored before the early return so commands still have a request to use in the
		// TutorialConnect scene.
		this.request = request;

        if (Application.loadedLevelName.Equals("TutorialConnect"))
        {
            // チュートリアル接続中は、飛ばす
            return;
        }

		// get_list
        request.ResultReceived += request_ResultReceived;
        request.AddPreRequest(TUTORIAL_API_FLOW_GET_LIST, null);

		// get_flag
		request.ResultReceived += request_ResultReceivedGetFlag;
		request.AddPreRequest(TUTORIAL_API_GET_FLAG, null);

		//	チュートリアルスタートフラグを正しくチェック
		//	なので起動時のスクリプト実行をここで移行
		if( FlagArray[ 0 ] == 1 )
		{
			int tutorialId = GetTutorialId(TutorialConfig.ETutorialFlag.startFreeTutorial);
			nextScript(tutorialId);
		}
	}

    /// <summary>
    /// Handles get_list. A finish_flag of 1 destroys the engine and ends the tutorial. Otherwise,
    /// when step_progress differs from the stored step, it loads the response as the new script
    /// when tasks is an array, or empties the interpreter. The step is then remembered so the same
    /// step is not reloaded.
    /// </summary>
    IEnumerator request_ResultReceived(ApiRequest.ReceiveEvent e)
    {
		request.ResultReceived -= request_ResultReceived;

		if (e.Success)
        {
            foreach (ApiRequest.Response res in e)
            {
				if (TUTORIAL_API_FLOW_GET_LIST.Equals(res.method))
                {
					if ((int)res.data["finish_flag"] == 1)
                    {
						// After destruction, instance still refers to the destroyed object.
						// Unity's overloaded bool check treats it as false, so FireEvent and
						// SceneChange become no-ops.
						Destroy(this.gameObject);
						yield break;
					}

					var step = res.data["step_progress"].ToString();
					if (step != script)
                    {
                        if (res.data["tasks"].IsArray)
                        {
                            SetScript(res.data.ToJson());
                        }
                        else
                        {
                            interpreter.ClearScript();
                        }

						script = step;
					}
				}
            }
        }
    }
	
	/// <summary>
	/// Handles both get_status and set_status, because CommandSendFlag subscribes this handler too.
	/// When result is 0, flags are copied by position; for example, with three entries,
	/// tutorial_status01..03 go into flagArray[0..2]. Trigger ids are looked up for all 64 keys,
	/// and missing keys keep their previous value. The pending SendFlag callback runs after the
	/// flags are updated, even when result is not 0.
	/// </summary>
	IEnumerator request_ResultReceivedGetFlag(ApiRequest.ReceiveEvent e)
    {
		request.ResultReceived -= request_ResultReceivedGetFlag;

		if (e.Success)
        {
            foreach (ApiRequest.Response res in e)
            {
				if (TUTORIAL_API_GET_FLAG.Equals(res.method) || TUTORIAL_API_SET_FLAG.Equals(res.method))
                {
					if ((int)res.data["result"] == 0)
                    {
                        LitJson.JsonData td = res.data["tutorial_status"];
						for (var i = 0;i < td.Count; ++i)
                        {
                            string key = string.Format("tutorial_status{0:D2}", i + 1);
                            flagArray[i] = Int16.Parse(td[key].ToString());
						}
                        LitJson.JsonData tt = res.data["trigger_tutorial_id_list"];
                        for (int i = 0; i < 64; i++)
                        {
                            LitJson.JsonData idData;
                            bool success = tt.TryGetValue(string.Format("tutorial_status{0:D2}", i + 1), out idData);
                            if (success)
                            {
                                string idString = idData.ToString();
                                triggerTutorialIdArray[i] = Int32.Parse(idString);
                            }
                        }
					}
					// Only runs inside a successful batch; on a failed one setFlagResultAction
					// stays set.
					if (setFlagResultAction != null)
					{
						setFlagResultAction();
					}
					setFlagResultAction = null;
				}
            }
        }
        yield return null;
	}

	/// <summary>
	/// Handles get_script queued by nextScript, loading the tasks as the interpreter script or
	/// clearing it when tasks is not an array. Unlike get_list, it does not touch the stored step.
	/// </summary>
	IEnumerator request_ResultReceivedGetScript(ApiRequest.ReceiveEvent e)
    {
		request.ResultReceived -= request_ResultReceivedGetScript;

		if (e.Success)
        {
            foreach (ApiRequest.Response res in e)
            {
				if (TUTORIAL_API_GET_SCRIPT.Equals(res.method))
                {
                    if (res.data["tasks"].IsArray)
                    {
                        SetScript(res.data.ToJson());
                    }
                    else
                    {
                        interpreter.ClearScript();
                    }
                }
            }
        }
        yield break;
	}

	/// <summary>
	/// Handles give_dia: once its response arrives, the dia popup opened by
	/// CommandCreateTutorialGetDiaPopup is told it is done.
	/// </summary>
	IEnumerator request_ResultReceivedGiveDia(ApiRequest.ReceiveEvent e)
	{
		request.ResultReceived -= request_ResultReceivedGiveDia;

		if (e.Success)
        {
            foreach (ApiRequest.Response res in e)
            {
				if (TUTORIAL_API_GIVE_DIA.Equals(res.method))
				{
					if (diaGetPopupScript != null)
					{
						diaGetPopupScript.SetStateDone();
					}
                }
            }
        }
        yield return null;
	}

	override public void OnRequestCompleted()
    {
        base.OnRequestCompleted();
    }

    /// <summary>
    /// Evaluates the script every frame with no event and no pending scene, so only conditions that
    /// read the loaded level or the flags can match here.
    /// </summary>
    protected override void Update()
	{
		base.Update();

		interpreter.Evaluate();
	}

    /// <summary>
    /// Entry point for starting the tutorial; AddComponent triggers Awake, which sets instance.
    /// </summary>
    static public void BootTutorial()
    {
        if (!instance)
        {
            new GameObject("TutorialEngine").AddComponent<TutorialEngine>();
        }
    }

	static public TutorialEngine I
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// The event name is visible to ConditionEvent only during this synchronous Evaluate call, then
	/// cleared.
	/// </summary>
	static public void FireEvent(string name)
	{
		if (instance)
        {
			instance.currentEvent = name;
			instance.interpreter.Evaluate();
			instance.currentEvent = null;
		}
	}

	/// <summary>
	/// Same as FireEvent(name), but also exposes id to ConditionEventParamOne; id is reset to 0
	/// afterwards.
	/// </summary>
	static public void FireEvent(string name, int id)
	{
		if (instance)
        {
			instance.currentEvent = name;
			instance.currentId = id;
			instance.interpreter.Evaluate();
			instance.currentEvent = null;
			instance.currentId = 0;
		}
	}

	/// <summary>
	/// Lets scripts intercept a scene change; with no engine the scene passes through unchanged.
	/// For example, SceneChange("Home") with a matching sceneChange to "Gacha" rewrites
	/// currentScene, so the comparison fails and "Gacha" is returned. If a matching task does not
	/// rewrite the scene, "TutorialReload" is returned instead, and currentScene is kept for
	/// Reload.
	/// </summary>
	static public string SceneChange(string scene)
	{
		if (instance)
        {
			instance.currentScene = scene;
			if (instance.interpreter.Evaluate() && scene == instance.currentScene && Application.loadedLevelName != "TutorialReload" && instance.currentScene != "Maintenance")
            {
				// シーン変更通知を受けた時に条件成立していたら強制的にロード
				scene = "TutorialReload";
			}
            else
            {
				// Returns the possibly rewritten target and clears the pending scene so
				// ConditionScene goes back to checking the loaded level.
				scene = instance.currentScene;
				instance.currentScene = null;
			}
		}

		return scene;
	}

	public void ClearCurrentScript()
	{
		this.script = null;
		interpreter.ClearScript();
	}

	/// <summary>
	/// Re-runs SceneChange on the remembered target, records it in the scene history only when it
	/// names a GameScene.EScene value, then loads it.
	/// </summary>
	public void Reload()
	{
		string scene = SceneChange(currentScene);
		if (Enum.IsDefined(typeof(GameScene.EScene), scene))
        {
			GameSceneController.PushBackScene(scene);
		}

		Downloader.LoadUrlListClear();
		Application.LoadLevel(scene);
		currentScene = null;
	}

	/// <summary>
	/// Replaces any existing overlay with a new TutorialBlocker instance under the UI root. When
	/// there is nothing to show, meaning no speakers, no stop and no tap target found, it calls
	/// endCB at once instead of creating one.
	/// </summary>
	static public void StartOverlay(string[] speakers, string[] messages, Vector2[] positions, bool stopTheWorld, string tapButton, Vector2 position = default(Vector2), float rotation = 0.0f, Action endCB = null)
	{
		Transform ui_root = Component.FindObjectOfType<UIRoot>().transform;
		Transform old = ui_root.FindChild("generated_tutorial_overlay");

		if (old && old.GetComponent<TutorialOverlay>()) {
			GameObject.DestroyImmediate(old.gameObject);
		}

        // GameObject.Find returns null when the named object is absent or inactive, which counts
        // as no tap target.
        GameObject forceTap = tapButton != null ? GameObject.Find(tapButton) : null;
		if ((speakers == null || speakers.Length == 0) && !stopTheWorld && forceTap == null) {
            if (endCB != null) {
                endCB();
            }
			return;
		}

		TutorialOverlay o = ((GameObject)GameObject.Instantiate(Resources.Load("TutorialBlocker"))).GetComponent<TutorialOverlay>();
		o.gameObject.name = "generated_tutorial_overlay";
		o.transform.parent = ui_root;
		o.transform.localScale = Vector3.one;
		// Half a second during which the new overlay is meant to ignore touches, set before it
		// starts.
		o.untouchableTime = 0.5f;
		o.StartOverlay(speakers, messages, positions, stopTheWorld, forceTap, position, rotation,  endCB);
	}

	public void SetScript(string script)
	{
		interpreter.SetScript(script);
	}

    /// <summary>
    /// Queues get_script for the given tutorial id on the shared request; the response is applied
    /// by request_ResultReceivedGetScript.
    /// </summary>
    private void nextScript(int id)
    {
		request.ResultReceived += request_ResultReceivedGetScript;
		request.AddPreRequest(TUTORIAL_API_GET_SCRIPT, new GetScriptParam(id));
	}

	//TutorialFlag取得
	public int GetTutorialId(TutorialConfig.ETutorialFlag idx)
	{
		int id = (int)idx;
		if (FlagArray[id] != 1)
		{
			return 0;
		}
		return triggerTutorialIdArray[id];
	}

	/// <summary>
	/// Shows or hides the shared UI input blocker.
	/// </summary>
	public void Blocker(bool enabled)
    {
		if (enabled)
        {
            UIUtility.ShowBlocker(5000);
		}
        else
        {
            UIUtility.HideBlocker();
		}
	}

	/// <summary>
	/// Matches a scene name. With no pending change, it compares the loaded level, and an "after"
	/// condition fails while a level is still loading. During SceneChange, it matches the target
	/// scene, but only for conditions without "after".
	/// </summary>
	bool ConditionScene(LitJson.JsonData param)
    {
		string scene = param["scene"].ToString();
		bool after = false;
        {
            LitJson.JsonData v;
            param.TryGetValue("after", out v);
            after = (v != null && bool.Parse(v.ToString()));
        }
        if (null == currentScene)
        {
			if (after && Application.isLoadingLevel)
            {
				return false;
			}

			return Application.loadedLevelName.Equals(scene);
		}
        else
        {
			return !after && currentScene.Equals(scene);
		}
	}

	bool ConditionEvent(LitJson.JsonData param)
    {
		if (null == currentEvent)
        {
			return false;
		}

		string name = param["name"].ToString();
		return currentEvent.Equals(name);
	}

	/// <summary>
	/// Requires both the event name and the integer id passed to FireEvent(name, id).
	/// </summary>
	bool ConditionEventParamOne(LitJson.JsonData param)
    {
		if (null == currentEvent)
        {
			return false;
		}

		string name = param["name"].ToString();
		int id = int.Parse(param["id"].ToString());
		return currentEvent.Equals(name) && currentId.Equals(id);
	}

	/// <summary>
	/// flagId is 1-based, so flagId 3 reads flagArray[2], the value of tutorial_status03; "bool" is
	/// compared as an integer.
	/// </summary>
	bool ConditionCheckTutorialFlag(LitJson.JsonData param)
    {
		int flagId = int.Parse(param["flagId"].ToString());// TutorialConfig.ETutorialFlag
		int flagCheck = int.Parse(param["bool"].ToString());
		return flagArray[flagId - 1] == flagCheck;
	}

	/// <summary>
	/// Inside a SceneChange evaluation, it only redirects the pending target so SceneChange returns
	/// it. Otherwise it loads the scene through FadeController.
	/// </summary>
	void CommandSceneChange(LitJson.JsonData param, System.Action end)
    {
		string scene = param["scene"].ToString();
		if (null == currentScene)
        {
			FadeController.loadScene(scene);
		}
        else
        {
        	currentScene = scene;
		}

		end();
	}

	/// <summary>
	/// Each "message" entry is [speaker, text, x, y] and "forceTap" is [objectName, x, y,
	/// rotation]. Its end is handed to StartOverlay, which calls it at once when nothing is shown.
	/// </summary>
	void CommandOverlay(LitJson.JsonData param, System.Action end)
    {
		List<string> names = new List<string>();
		List<string> messages = new List<string>();
		List<Vector2> positions = new List<Vector2>();
		{
            LitJson.JsonData array;
            param.TryGetValue("message", out array);
    		if (array != null && array.IsArray)
            {
				foreach (LitJson.JsonData item in array)
                {
					names.Add(item[0].ToString());
					messages.Add(item[1].ToString());
					positions.Add(new Vector2(float.Parse(item[2].ToString()), float.Parse(item[3].ToString())));
				}
			}
		}

		bool stop = false;
		{
            LitJson.JsonData v;
            param.TryGetValue("stop", out v);
            stop = (v != null && v.IsBoolean && (bool) v);
		}

        string forceTap;
        Vector2 p;
        float rotation;
        {
            LitJson.JsonData array;
            param.TryGetValue("forceTap", out array);
            if (array != null && array.IsArray) {
                forceTap = array[0].ToString();
                p = new Vector2(float.Parse(array[1].ToString()), float.Parse(array[2].ToString()));
                rotation = float.Parse(array[3].ToString());
			} else {
                forceTap = null;
                p = new Vector2();
                rotation = 0.0f;
            }
        }

		StartOverlay(names.ToArray(), messages.ToArray(), positions.ToArray(), stop, forceTap, p, rotation, end);
	}

	/// <summary>
	/// Names under "release" are set to true and names under "lock" to false in TutorialLock; both
	/// are applied before end.
	/// </summary>
	void CommandConstraint(LitJson.JsonData param, System.Action end)
    {
		LitJson.JsonData array;
		param.TryGetValue("release", out array);
		if (array != null && array.IsArray) {
			foreach (LitJson.JsonData item in array) {
				TutorialLock.SetState(item.ToString(), true);
			}
		}
		param.TryGetValue("lock", out array);
		if (array != null && array.IsArray) {
			foreach (LitJson.JsonData item in array) {
				TutorialLock.SetState(item.ToString(), false);
			}
		}
		end();
	}

	void CommandWait(LitJson.JsonData param, System.Action end)
    {
		StartCoroutine(WaitEnd(float.Parse(param["time"].ToString()), end));
	}

	/// <summary>
	/// Uses unscaled time so the wait still runs when Time.timeScale is changed, checking once per
	/// frame.
	/// </summary>
	static IEnumerator WaitEnd(float time, System.Action end)
    {
		float start = Time.unscaledTime;
		while (Time.unscaledTime - start < time)
        {
			yield return 0;
		}
		end();
	}

	void CommandBlocker(LitJson.JsonData param, System.Action end)
    {
		Blocker(bool.Parse(param["enabled"].ToString()));
		end();
	}

	void CommandPrefab(LitJson.JsonData param, System.Action end)
    {
		string name = param["name"].ToString();
		Instantiate(Resources.Load(name));
		end();
	}

	// チュートリアルレッスン情報取得
	void CommandTutorialLessonRequest(LitJson.JsonData param, System.Action end)
    {
		Blocker(true);
		LoadingIconManager.I.ShowLoadingIconAnime();
		request.AddPreRequest(TUTORIAL_API_LESSON_INFO, new TutorialLessonParam(end));
		request.ResultReceived += Receive_TutorialLesson;

		StartCoroutine(request.SendRequests());
	}

	/// <summary>
	/// Stores the lesson data, then calls the carried end and removes the loading icon and blocker,
	/// only for a successful lesson response.
	/// </summary>
	IEnumerator Receive_TutorialLesson(ApiRequest.ReceiveEvent e)
	{
		request.ResultReceived -= Receive_TutorialLesson;
		if (e.Success)
		{
			foreach (var response in e)
			{
				if (response.method == TUTORIAL_API_LESSON_INFO)
				{
					TutorialLessonDataManager.I.SetData(response.data);

					var param = (TutorialLessonParam)response.@params;
					param.end();
					LoadingIconManager.I.HideLoadingIconAnime();
					Blocker(false);
				}
			}
		}
		yield break;
	}

    /// <summary>
    /// Shows the beginner lesson popup under the UI camera when the prefab loads, then clears the
    /// lesson popup request and ends at once without waiting for the popup.
    /// </summary>
    void CommandLaunchTutorialPopup(LitJson.JsonData param, System.Action end)
    {
        GameObject beginerLessonPopup = (GameObject)Resources.Load("BiginnerLesson");
        if (beginerLessonPopup)
        {
            GameObject go = GameUtility.GameInstantiate(beginerLessonPopup);
            if (go != null)
            {
                GameObject uiroot = GameUtility.FindGameObject("UI Root");
                Utility.ASSERT(uiroot != null);
                var camera = uiroot.transform.FindChild("Camera").gameObject;
                if (camera != null)
                {
                    go.transform.parent = camera.transform;
                }
                go.transform.localPosition = new Vector3(0f, 0f, 0f);
                go.transform.localScale = new Vector3(1f, 1f, 1f);

                go.GetComponent<BeginnerLessonController>().Show();
            }
        }

        TutorialLessonDataManager.I.ClearPopupRequest();

		end();
    }

	/// <summary>
	/// Opens the ticket popup under the UI root; the script step ends when the popup's default
	/// button action fires.
	/// </summary>
	void CommandCreateTutorialGetLaveTicketPopup(LitJson.JsonData param, System.Action end)
	{
		var go = GameUtility.GameInstantiate((GameObject)Resources.Load("TutorialGetLaveTicketPopup"));
		go.transform.parent = GameUtility.FindGameObject("UI Root").transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		CommonPopupBaseControllr popup = GameUtility.GetComponent<CommonPopupBaseControllr>(go);
		popup.defaultAction = (btn) =>
		{
			end();
			return;
		};
		Popup3DAnimator animator = GameUtility.GetComponent<Popup3DAnimator>(go);
		animator.showPopup(false, 0);
	}

	/// <summary>
	/// The counter popup shows fixed values. The Yes button starts the charge request, which
	/// carries end, so the step ends only after the charge succeeds.
	/// </summary>
	void CommandCreateTutorialLaveTicketPopup(LitJson.JsonData param, System.Action end)
	{
		var go = GameUtility.GameInstantiate((GameObject)Resources.Load("TutorialLoveTicketPopup"));
		go.transform.parent = GameUtility.FindGameObject("UI Root").transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		CounterPopupController counter = go.GetComponent<CounterPopupController>();
		counter.counterAction = (button, count) =>
		{
			BeginChargeLovePass(button, end);
			return;
		};

        // 固定値を設定
        GameObject countObj = GameUtility.FindChildGameObject(go, "Counter/Number/Label");
        UILabel countLabel = GameUtility.GetComponent<UILabel>(countObj);
        // Shown count matches the count of 5 that ChargeLovePassParam sends.
        countLabel.text = "5";
        GameObject totalObj = GameUtility.FindChildGameObject(go, "Counter/Total");
        UILabel totalLabel = GameUtility.GetComponent<UILabel>(totalObj);
        totalLabel.text = "所持： 0個";

		counter.Show();
	}

	/// <summary>
	/// Any button other than Yes does nothing here, so end is not called.
	/// </summary>
	void BeginChargeLovePass(ScriptPopupButton button, System.Action end)
	{
		if (button == ScriptPopupButton.Yes)
		{
			Blocker(true);
			request.AddPreRequest("/item/self/charge_ticket", new ChargeLovePassParam(end));
			request.ResultReceived += ChargeLovePass;

			StartCoroutine(request.SendRequests());
		}
	}

	/// <summary>
	/// Calls the end carried in the charge parameters and hides the blocker once the charge
	/// response arrives.
	/// </summary>
	IEnumerator ChargeLovePass(ApiRequest.ReceiveEvent e)
	{
		request.ResultReceived -= ChargeLovePass;
		if (e.Success)
		{
			foreach (var response in e)
			{
				if (response.method == "/item/self/charge_ticket")
				{
					var param = (ChargeLovePassParam)response.@params;
					param.end();
					Blocker(false);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// With "textL", only the long label is shown. Otherwise caption and text are shown, and "text"
	/// must be present.
	/// </summary>
	void CommandCreateTutorialTextPopup(LitJson.JsonData param, System.Action end)
	{
		var go = GameUtility.GameInstantiate((GameObject)Resources.Load("TutorialTextPopup"));

		GameObject caption = GameUtility.FindChildGameObject(go, "Caption");
		LitJson.JsonData v;
		if (param.TryGetValue("caption", out v))
		{
			GameUtility.GetComponent<UILabel>(caption).text = v.ToString();
		}

		GameObject text = GameUtility.FindChildGameObject(go, "Text");
		GameObject textL = GameUtility.FindChildGameObject(go, "TextL");
		// Cleared so the visibility choice below depends only on whether "textL" was found.
		v = null;
		if (param.TryGetValue("textL", out v))
		{
			GameUtility.GetComponent<UILabel>(textL).text = v.ToString();
		}
		else
		{
			GameUtility.GetComponent<UILabel>(text).text = param["text"].ToString();
		}
		if (v != null)
		{
			textL.gameObject.SetActive(true);
			text.gameObject.SetActive(false);
			caption.gameObject.SetActive(false);
		}
		else
		{
			textL.gameObject.SetActive(false);
			text.gameObject.SetActive(true);
			caption.gameObject.SetActive(true);
		}
		TutorialTextPopup popup = GameUtility.GetComponent<TutorialTextPopup>(go);
		GameObject camera = GameUtility.FindGameObject("UI Root").transform.FindChild("Camera").gameObject;
		go.transform.parent = camera.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		popup.gameObject.SetActive(true);
		popup.defaultAction = (button) =>
		{
			end();
			return;
		};
	}

	/// <summary>
	/// Opens the dia popup and sends the request handed to Show, with request_ResultReceivedGiveDia
	/// marking it done. Its button queues get_list so a step change made by the server is picked
	/// up, then ends.
	/// </summary>
	void CommandCreateTutorialGetDiaPopup(LitJson.JsonData param, System.Action end)
	{
		var go = GameUtility.GameInstantiate((GameObject)Resources.Load("TutorialGetDiaPopup"));
		go.transform.parent = GameUtility.FindGameObject("UI Root").transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		diaGetPopupScript = GameUtility.GetComponent<TutorialGetDiaPopup>(go);
		diaGetPopupScript.defaultAction = (btn) =>
		{
			// 付与後、フラグ等を書いての次へを促すためのレスポンス処理追加
			request.ResultReceived += request_ResultReceived;
			request.AddPreRequest(TUTORIAL_API_FLOW_GET_LIST, null);
			// リクエストを送る
			StartCoroutine(request.SendRequests());

			end();
			return;
		};
		diaGetPopupScript.Show(request);

		request.ResultReceived += request_ResultReceivedGiveDia;
		StartCoroutine(request.SendRequests());
	}

    private void CommandDummy(LitJson.JsonData param, System.Action end)
    {
        end();
    }

    /// <summary>
    /// Every parameter is required; a missing key fails before the finger is created. end is called
    /// as soon as the finger starts.
    /// </summary>
    private void CommandAgentHand(LitJson.JsonData param, System.Action end)
    {
        int x = int.Parse(param["x"].ToString());
        int y = int.Parse(param["y"].ToString());
        int r = int.Parse(param["r"].ToString());
        bool l = bool.Parse(param["lock"].ToString());
        bool c = bool.Parse(param["clip"].ToString());
        bool co = bool.Parse(param["center"].ToString());
        string target = param["target"].ToString();
        string endEvent = param["endEvent"].ToString();

        TutorialAgentFinger finger = ((GameObject)Instantiate(Resources.Load("TutorialAgentFinger"))).GetComponent<TutorialAgentFinger>();
        GameObject ui_root = GameObject.Find("UI Root");
        GameUtility.AddChild(finger.gameObject, ui_root);
        finger.Start(x, y ,r, target, l, c, co, endEvent, false, null, false);
        end();
    }

    private void CommandPlayStory(LitJson.JsonData param, System.Action end)
    {
		string scenarioId = param["storyId"].ToString();
		string scene = param["scene"].ToString();

		Dictionary<string, object> value = new Dictionary<string, object>();
		value["vid"] = "0";
		value["story_type"] = "3";
		value["scenario_id"] = scenarioId;
		value["sheet_number"] = 1;
		value["first_name"] = UserManager.I.Me.FirstName;
		value["last_name"] = UserManager.I.Me.LastName;
		value["return_view_name"] = scene;
		string mjson = Util.MiniJson.Serialize(value);
		PermanentMemory.Singleton().Set("Story", mjson);

		//	ロード画面無しでストーリーへ
		FadeController.FadeOutApplicationLoadLevelNoWait(GameScene.EScene.Story, 0.3f, true);

		end();
    }

    private void CommandForceGachaTop(LitJson.JsonData param, System.Action end)
    {
        GachaManager.I.GachaStatus.forceTopScene = true;
        GachaManager.I.GachaStatus.targetGachaId = int.Parse(param["gachaId"].ToString());
        end();
    }

    /// <summary>
    /// Points a finger at "Items" children, skipping any object named avatarSort through the
    /// filter.
    /// </summary>
    private void CommandSetAllHandIcon(LitJson.JsonData param, System.Action end)
    {
        GameObject ui_root = GameObject.Find("UI Root");

        TutorialAgentFinger finger = ((GameObject)Instantiate(Resources.Load("TutorialAgentFinger"))).GetComponent<TutorialAgentFinger>();
        GameUtility.AddChild(finger.gameObject, ui_root);
        finger.Start(50, 30, 90, "Items", false, false, false, null, true, (GameObject obj) => !obj.name.Equals("avatarSort"), true);
        end();
    }

    /// <summary>
    /// Removes every active finger guide created by the agent-hand commands.
    /// </summary>
    private void CommandReleaseHand(LitJson.JsonData param, System.Action end)
    {
        TutorialAgentFinger[] area = FindObjectsOfType<TutorialAgentFinger>();
        if (area != null)
        {
            foreach (TutorialAgentFinger item in area)
            {
                Destroy(item.gameObject);
            }
        }
        end();
    }

	//特定フラグ設定
	private void CommandSendFlag(LitJson.JsonData param, System.Action end)
	{
		int setFlagNo = int.Parse(param["setFlagNo"].ToString());
		int flag = int.Parse(param["flag"].ToString());
		//フラグを2つ送る場合
		LitJson.JsonData v;
		if (param.TryGetValue("setFlagNo2", out v))
		{
			int setFlagNo2 = int.Parse(v.ToString());
			int flag2 = int.Parse(param["flag2"].ToString());
			request.AddPreRequest(TUTORIAL_API_SET_FLAG, new Dictionary<string, string> {
				{string.Format("tutorial_status{0:D2}", setFlagNo), flag.ToString()},
				{string.Format("tutorial_status{0:D2}", setFlagNo2), flag2.ToString()}
			}
			);
		}
		else
		{
			request.AddPreRequest(TUTORIAL_API_SET_FLAG, new Dictionary<string, string> {
				{string.Format("tutorial_status{0:D2}", setFlagNo), flag.ToString()}
			}
			);
		}
		request.ResultReceived += request_ResultReceivedGetFlag;
		// end is deferred until the set_status response has refreshed flagArray.
		setFlagResultAction = end;
		StartCoroutine(request.SendRequests());
	}

	private void CommandFriendRequest(LitJson.JsonData param, System.Action end)
	{
        GameObject win = GameUtility.GameInstantiate((GameObject)Resources.Load("TutorialFriendPopup"));
        GameUtility.AddChild(win, GameUtility.FindGameObject("UI Root"));

        TutorialFriendPopup script = GameUtility.GetComponent<TutorialFriendPopup>(win);
        script.Run(request, end);
	}

	/// <summary>
	/// Sends the current step with end inside the parameters; Receive_NextStep calls it and hides
	/// the blocker after the server answers.
	/// </summary>
	private void CommandNextStep(LitJson.JsonData param, System.Action end)
	{
        Blocker(true);
		request.AddPreRequest(TUTORIAL_API_NEXT_STEP, new NextStepParam(script, end));
		request.ResultReceived += Receive_NextStep;

		StartCoroutine(request.SendRequests());
	}

	private IEnumerator Receive_NextStep(ApiRequest.ReceiveEvent e)
	{
		request.ResultReceived -= Receive_NextStep;
		if (e.Success)
		{
			foreach (var response in e)
			{
				if (response.method == TUTORIAL_API_NEXT_STEP)
				{
                    var param = (NextStepParam)response.@params;
					param.end();
                    Blocker(false);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// The script's url is relative and appended to the web view entry point.
	/// </summary>
	private void CommandWebViewPopup(LitJson.JsonData param, System.Action end)
	{
		string url = param["url"].ToString();
        PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_ENTRY_POINT + url, true);
		end();
	}

	/// <summary>
	/// Shows the raised friend limit as before and after; for example, MaxFriendCount 20 displays
	/// 19 ⇒ 20.
	/// </summary>
	private void CommandFriendMaxUpPopup(LitJson.JsonData param, System.Action end)
	{
		int count = UserManager.I.Me.MaxFriendCount;
		var popup = PopupUtility.CreateGetPopup();
        PopupUtility.ShowGetPopup(popup,
            () =>
            {
                end();

				//	仲間枠UP通知送信
				FireEvent(TutorialConfig.ETutorialMessage.friendMaxUp.ToString());
            }, 
            "[E20065]最大仲間枠が増えました[-]",
			string.Format("[000000]ミッションクリアで仲間枠が増加！\n[-][E20065]{0}人 ⇒ {1}人[-]", count - 1, count));
	}

    /// <summary>
    /// Debug builds only. Wipes local prefs and queues a step jump, avatar creation, closet items
    /// and a value of 2 for flags 1 to 15. It then sends these, records the skip in PlayerPrefs and
    /// destroys the engine.
    /// </summary>
    public void SkipStep()
    {
        if (Debug.isDebugBuild)
        {
            PlayerPrefs.DeleteAll();

            request.AddPreRequest(TUTORIAL_API_NEXT_STEP, new NextStepParam("21", () => { }));

            // アバター作成
            AvatarManager.CreateAvatar(request);

            // お着替え
            var itemList = new int[] { 10, 11, 2, 12, 4, 8, 6 };
            var puton = new int[] { 1, 1, 1, 1, 1, 1, 1 };
            request.AddPreRequest("/avatar/self/closet_item_add", new ClosetAdd() { item_list = itemList, puton = puton });

            // フラグ更新
            var flags = new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
            for (int i = 0; i < flags.Length; i++)
            {
                request.AddPreRequest(TUTORIAL_API_SET_FLAG, new Dictionary<string, string> {
                        { string.Format("tutorial_status{0:D2}", i + 1), string.Format("{0}", flags[i]) }
                });
            }

            StartCoroutine(request.SendRequests());

            // チュートリアルスキップしたことを覚えておく
            PlayerPrefs.SetString("SkipTutorial", "True");
            PlayerPrefs.Save();

            // チュートリアルエンジン終わり！
            Destroy(this.gameObject);
        }
    }

    public void Destroy() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Carries the step sent to the next-step API together with the script's end callback, which
    /// end() runs only when set.
    /// </summary>
    private class NextStepParam
    {
        public string step_progress;
        Action endAction;

        public NextStepParam(string script, Action end)
        {
            step_progress = script;
            this.endAction = end;
        }

        public void end()
        {
            if (this.endAction != null) {
                endAction();
            }
        }
    }

    /// <summary>
    /// Request parameters for the lesson list that also carry the script's end callback back to the
    /// response handler.
    /// </summary>
    private struct TutorialLessonParam
    {
		public int dmy;
		Action endAction;
        public TutorialLessonParam( Action end )
        {
			this.dmy = 0;
			this.endAction = end;
        }
        public void end()
        {
            endAction();
        }
    }

	/// <summary>
	/// Charge parameters with a count of 5 plus the end callback invoked from ChargeLovePass.
	/// </summary>
	private struct ChargeLovePassParam
	{
		public int count;

		Action endAction;

		public ChargeLovePassParam(Action end)
		{
			this.count = 5;
			this.endAction = end;
		}
		public void end()
		{
			endAction();
		}
	}

    private struct ClosetAdd {
        public int[] item_list;
        public int[] puton;
    }
}
