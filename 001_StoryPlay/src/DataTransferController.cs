/*
 * Runs one scene in two modes, picked by the static type field: registering a transfer password,
 * or importing another account's data with its transfer ID and password. Start shows only the
 * panel and title for the mode. In password mode the pre-request fetches the current account info,
 * and OnJsonParsed fills the fields and starts the fade; transfer mode fades in directly. Button
 * handlers check the input, queue requests on the shared apiRequest and set subTask, which Update
 * and OnJsonParsed then use to react to results. A confirmed import fades out to the top scene.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary> データ引き継ぎシーンのコントローラクラス </summary>
public class DataTransferController : SceneController
{
    /// <summary> シーンの形態列挙型 </summary>
    public enum Type
    {
        SavePassword = 0,   // パスワード登録
        DataTransfer,       // データ引き継ぎ
    }
    /// <summary>
    /// It is static so it can be set from outside this instance. Its integer value indexes both
    /// panels and TITLE, so the enum order must match those arrays.
    /// </summary>
    public static Type type = Type.SavePassword;

    /// <summary> タイトルラベル用の文字列 </summary>
    private readonly string[] TITLE =
    {
        "パスワード登録",
        "データ引き継ぎ"
    };

    /// <summary> パネル群 </summary>
    public UIPanel[] panels;
    
    /// <summary>
    /// Index 0 is the registration panel's password field and index 1 the transfer panel's, as read
    /// by onSavePassword and onTransferData.
    /// </summary>
    public UIInput[] password;

    /// <summary>
    /// Index 0 receives the current account's invite code after the info request; index 1 holds the
    /// ID typed for an import.
    /// </summary>
    public UIInput[] transferID;

	/// <summary> タイトル </summary>
	public UILabel             title              = null;

	/// <summary> ポップアップ </summary>
	public DataImportConfirmPopup dataImportConfirm = null;

    enum SubTask
    {
        WaitingForInfoGetApi = 0,           // Api待ち ( 情報取得 )
        WaitingForDataTransferInfoApi,      // Api待ち ( 引き継ぎ可能情報取得 )
        WaitingForPasswordResultApi,        // Api待ち ( パスワード登録結果 )
        FadeIn,                             // フェードイン開始
        HeaderAnimation,                    // ヘッダーのアニメ終了待ち
        Idle,                               // 何もしていない
    }
    /// <summary>
    /// It defaults to WaitingForInfoGetApi. Password mode sets that state again in PreRequest, and
    /// transfer mode switches to FadeIn in Start.
    /// </summary>
    private SubTask subTask;

    private int characterID;

    private AssetUtility assetUtility;

	private string assetKey;
    
    /// <summary> ポップアップ </summary>
    private GameObject popupInstance;
    
    /// <summary> エラーポップアップ </summary>
    private GameObject errorPopupInstance;

    protected override void Start()
    {
        int index = (int)type;

        // Every panel is hidden first and then only the one matching type is shown, so type must
        // be a valid index into panels and TITLE.
        foreach (UIPanel panel in panels)
        {
            panel.gameObject.SetActive(false);
        }
        panels[index].gameObject.SetActive(true);
        title.text = TITLE[index];

		// The warning popup is created once here and passed to each ShowInputDataWarningPopup call
		// below.
		errorPopupInstance = PopupUtility.CreateInputDataWarningPopup();

        // Only transfer mode fades in here. Password mode waits for the account info response and
        // fades in from OnJsonParsed.
        if (type == Type.DataTransfer)
        {
            FadeController.FadeIn(0.3f);
            subTask = SubTask.FadeIn;
		}

        base.Start();

        // dataImportConfirm calls OnDataImportConfirmOk through this callback when its OK is
        // chosen.
        dataImportConfirm.callbackOk += OnDataImportConfirmOk;
    }

    protected override void PreRequest(ApiRequest request)
    {
        // The value 0 is SavePassword, so only that mode requests the account info before the
        // scene starts.
        if ((int)type == 0) {
            DataImportManager.I.RequestUserImport(request);
            subTask = SubTask.WaitingForInfoGetApi;
        }

        base.PreRequest(request);
    }

    protected override void OnJsonParsed()
    {
        if ((int)type == 0) {
        	switch (subTask) {
            case SubTask.WaitingForInfoGetApi:
                // The registration field's placeholder shows whether a password is already set,
                // and the invite code goes into the first ID field.
                password[0].defaultText = (DataImportManager.I.IsPasswordSet) ? "登録済み" : "未登録";
                transferID[0].value = DataImportManager.I.InviteCode.ToString();

                FadeController.FadeIn(0.3f);
                subTask = SubTask.FadeIn;
	            break;
	        case SubTask.WaitingForPasswordResultApi:
                if (DataImportManager.I.PasswordApiResult)
                {
                    // Any earlier result popup is destroyed before a new one is created, so a
                    // second result does not stack on the first.
                    if (popupInstance != null)
                    {
		                Destroy(popupInstance);
	                }
                    popupInstance = PopupUtility.ShowSmallOkPopup(
	                    "ResultPopup", "パスワードの登録が完了しました", "[000000]※新機種への登録の際にはパスワードの他に\n[e20065]引き継ぎID[000000]が必要になります",
	                                        ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.White, null);
                    password[0].defaultText = "登録済み";
	            } else {
                    if (popupInstance != null)
                    {
		                Destroy(popupInstance);
	                }
	                popupInstance = PopupUtility.ShowSmallOkPopup("ResultPopup", string.Empty, "パスワードの登録に失敗しました",
	                                                              ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black, null);
	            }
	            break;
	        default:
	            break;
        	}
        }
        
        base.OnJsonParsed();
    }

	protected override void Update()
	{
		base.Update();

        // In transfer mode OnJsonParsed does nothing, so the import result is polled here instead
        // by reading ImportResult each frame.
        switch (subTask) {
        case SubTask.WaitingForDataTransferInfoApi:
            // A null ImportResult means the lookup has not answered yet, so the state stays as it
            // is until a later frame.
            if (DataImportManager.I.ImportResult == null) {
                return;
            }
            showConfirmPopup();

            subTask = SubTask.Idle;
            break;
		case SubTask.FadeIn:
            if (FadeController.IsExecFade()) {
                return;	// フェードイン演出中
		    }

            StartHeaderAnime();
            StartFooterAnime();
            subTask = SubTask.HeaderAnimation;
            break;
        case SubTask.HeaderAnimation:
            if (IsExecFooterAnime() || IsExecHeaderAnime()) {
                return;
            }

            subTask = SubTask.Idle;
            break;
        default:
	        break;
        }
    }

	private void showConfirmPopup()
	{
        var resultData = DataImportManager.I.ImportResult;
        // This re-reads the same fields that onTransferData checked before sending the request.
        var id         = int.Parse(transferID[1].value);
        var pass       = password[1].value;

        // An sns_id of 0 shows the no-such-user warning. An id equal to this device's UserID shows
        // that no transfer is needed. Any other positive id opens the import confirmation with the
        // returned account details. A negative id shows nothing.
        if (resultData.sns_id == 0) {
			PopupUtility.ShowInputDataWarningPopup(
	        	errorPopupInstance,
				onErrorPopupOk,
				"該当のユーザーデータが\n存在しません",
				"[000000]入力した引き継ぎIDとパスワードを\nよくご確認下さい[-]",
				28);

        } else if (resultData.sns_id > 0) {
            if (resultData.sns_id == SaveData.I.UserID) {
				var p = new CreatePopupParam();
				p.titleFontSize	  = 28;
				p.titleColor	  = ScriptPopupController.TextColor.Negative;
				p.titleFont       = EScriptPopupFont.Yugasou;
				p.bodySpaceY      = 8;
				p.bodyFontSize	  = 23;
				p.bodyColor		  = ScriptPopupController.TextColor.White;
				p.showIcon		  = true;
				p.bottomAnchor    = -224;
				p.topAnchorOffset = -195;
				p.title			  = "引き継ぎ出来ませんでした";
				p.body			  = "[000000]この端末では\n引き継ぎの必要はありません[-]";
				
                if (popupInstance) {
                    Destroy(popupInstance);
                }
                popupInstance = PopupUtility.ShowMiddleYesPopup(p);
            } else {
                dataImportConfirm.SetUp(resultData.sns_id,
	                                    resultData.appli_point,
	                                    resultData.jewel_count,
	                                    resultData.character_id,
	                                    id,
	                                    pass,
	                                    resultData.last_name + " " + resultData.first_name);
                dataImportConfirm.Open();
            }
        }
	}

	// パスワードボタンを押した時の処理
	public void onSavePassword()
	{
        var text = password[0].value;
        // Together with the length check this accepts only ASCII letters and digits, 4 to 10
        // characters long. For example, "abc1" passes, "abc" fails on length, and "ab-12" fails
        // the pattern.
        var match = Regex.Match(text, @"^[A-Za-z0-9]+$");

        // アルファベットもしくは数字のみ，かつ4~10文字の制約を満たしていない場合エラー
        if (!match.Success || text.Length < 4 || text.Length > 10) {
            PopupUtility.ShowInputDataWarningPopup(
	            errorPopupInstance,
	            onErrorPopupOk,
	            "入力した内容では\n登録できません",
	            "[000000]パスワードは[E20065]半角英数字\n4～10文字[-]で入力してください[-]",
		        28);
            return;
        }

        // The registration request is queued on the shared apiRequest and sent in a coroutine.
        // OnJsonParsed then reads PasswordApiResult while subTask is WaitingForPasswordResultApi.
        DataImportManager.I.SetUserPassword(apiRequest,
	                                        password[0].value);
		StartCoroutine(apiRequest.SendRequests());
        subTask = SubTask.WaitingForPasswordResultApi;
	}

	// データ引継ぎボタンを押した時の処理
	public void onTransferData()
	{
        // An empty or non-numeric field becomes 0, which the check below rejects like a missing
        // ID.
        int id;
        if (!int.TryParse(transferID[1].value, out id)) id = 0;
        var pass = password[1].value;

        // An ID of 0, which covers empty or non-numeric input, or an empty password is rejected
        // before any request is queued.
        if (id == 0 || pass == string.Empty) {
			PopupUtility.ShowInputDataWarningPopup(
	            errorPopupInstance,
	            onErrorPopupOk,
	            "該当のユーザーデータが\n存在しません",
	            "[000000]入力した引き継ぎIDとパスワードを\nよくご確認下さい[-]",
		        28);
            return;
        }

        // After sending, Update polls ImportResult in the WaitingForDataTransferInfoApi state and
        // calls showConfirmPopup when it arrives.
        DataImportManager.I.RequestImportUser(apiRequest, id, pass);
        SendRequests();

        subTask = SubTask.WaitingForDataTransferInfoApi;
	}

	// 戻るボタン使用時
	public void onBack()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
	}

	// ポップアップのOK使用時
	public void onErrorPopupOk(ScriptPopupButton button)
	{
		return;
	}

	// ポップアップのコールバック
	public void OnDataImportConfirmOk() {
        // This runs through dataImportConfirm.callbackOk, which was subscribed in Start.
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Top, 0.3f, true);
	}
}
