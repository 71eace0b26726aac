/*
 * Drives the result screen after a bonus-chance dance battle. PreRequest queues a post of the
 * chance-game outcome and a character-comment fetch. When the requests complete,
 * OnAttachRequestCompleted refreshes the character label and texture, then OnJsonParsed tallies
 * rewards into the values and parameters arrays. Update then advances a state machine one step per
 * frame: an optional hand-off to a story script, icon loading, fade-in, header, footer and result
 * animations, then one popup per unlocked stage or obtained item, and finally clearing of the
 * manager's data and an optional campaign popup. Popup callbacks and OnPopupOnButton send the
 * shared subtask back to InitPopup.
 */
using System.Collections.Generic;

using UnityEngine;

public class Fes1stBattleResultUnit : AttachUnitBehaviour
{
	private const string API_NAME_USER_API_BATTLE_SET_BONUS_CHANCE = "/volwakabayashi/dance/enjoy_bonus_chance";
	private const string API_NAME_BATTLE_API_GET_CHARA_COMMENT = "/volwakabayashi/dance/get_chara_comment";

	private enum BoyfriendSubtask
	{
		LoadingBundle,

		Done,
	}

	private enum SubTask
	{
		WaitingForAPI,
		StartScript,
		LoadIcon,
		FadingIn,
		FadingEnd,
		HeaderFooterAnimation,
		InitPopup,
		PlayPopup,
		EndPopup,
		CreateCPPopup,
		WaitCPPopup,
		PlayingGreatSuccessStart,
		PlayingBattleResult,
		Done,
	}

	public enum VictoryType
	{
		Success = 1,
		GreatSuccess
	}
	/// <summary>
	/// Static, so it outlives this instance; the bonus-chance response callback sets it, and it
	/// keeps its previous value when that request is not sent.
	/// </summary>
	public static VictoryType victoryType = VictoryType.Success;

	public Animation battleResultAnimation;
	public Animation greatSuccessStart;

	public GameObject[] successUI;
	public GameObject[] greatSuccessUI;

	public GameObject oneColum;
	public GameObject twoColum;

	public GameObject staminaUI;

	public GameObject parametersUI;

	public UILabel chatPointsLabel;

	public GameObject itemGetPopup;
	/// <summary>
	/// Starts at WaitingForAPI, which Update's switch has no case for, so the machine idles until
	/// OnJsonParsed sets StartScript.
	/// </summary>
	private SubTask subtask;
	private UIStartEndAnimation popupAnimation;

	private ItemIconLoader loadIcon;

	/// <summary>
	/// Set by the LoadItemImage completion callback and polled and reset in the PlayPopup step.
	/// </summary>
	private bool _IsSetting = false;

	public struct Parameter
	{
		public string text;
		public int before;
		public int after;
	}

	public struct ValuePair
	{
		public string text;
		public int value;
		public string feverText;
	}

	/// <summary>
	/// Seven slots, one per reward category in OnJsonParsed, but filled compactly with only the
	/// positive categories in order, so an index no longer identifies a category.
	/// </summary>
	public readonly ValuePair[] values = new ValuePair[7];

	/// <summary>
	/// Index 0 holds the love values and index 1 the coin values; initTop prints each as before and
	/// after.
	/// </summary>
	public readonly Parameter[] parameters = new Parameter[2];

	private GameObject stagePopup;

	public GameObject campaignPopupPrefab;
	private CampaignPopup campaignPopup;

	private bool do_battle = false;

	public Header header;
	public Footer footer;

	private ApiRequest request;

	public enum MessageType
	{
		BattleTop = 1,
		BattleResult,
	};

	private struct BattleResultParam
	{
		public int chat_point;
		public int success_count;
		public int[] voice_album_id_list;
	}

	public bool IsSetting {
		get { return _IsSetting; }
	}


	/// <summary>
	/// Each animation is played and then frozen at speed 0, so it holds its first frame until
	/// Update sets the speed back to 1. The campaign popup is instantiated here so it exists by the
	/// CreateCPPopup step.
	/// </summary>
	public override void OnExclusion()
	{
		base.OnExclusion();

		{
			this.header = GameObject.Find("Header").GetComponent<Header>();
			this.footer = GameObject.Find("Footer").GetComponent<Footer>();
		}

		subtask = SubTask.WaitingForAPI;
		battleResultAnimation.Play();
		battleResultAnimation[battleResultAnimation.clip.name].speed = 0.0f;

		greatSuccessStart.Play();
		greatSuccessStart[greatSuccessStart.clip.name].speed = 0.0f;

		popupAnimation = itemGetPopup.GetComponent<UIStartEndAnimation>();

		// Q8:キャンペーンポップアップの追加
		GameObject go = GameUtility.GameInstantiate(campaignPopupPrefab);
		campaignPopup = go.GetComponent<CampaignPopup>();

		header.SetHelpUrl(WebViewConfig.WEBVIEW_LESSON_RESULT);
	}

	/// <summary>
	/// Base rewards come from the JSON stored in PermanentMemory, or an empty result object when no
	/// JSON is stored. The manager's item list is added on top. Setting StartScript at the end is
	/// what starts the Update machine.
	/// </summary>
	void OnJsonParsed()
	{
		User user = UserManager.I.Me;
		UserStatus us = UserStatusManager.I.GetUserStatus(user.Id);

		chatPointsLabel.text = us.danceStatus.ChatPoint.ToString() + "pt";


		string json = PermanentMemory.Singleton().Get(Fes1stBattleDataManager.KEY_NAME);
		Fes1stBattleDataManager.BattleResultData resultData;
		if (json != null) {
			resultData = LitJson.JsonMapper.ToObject<Fes1stBattleDataManager.BattleResultData>(json);
		} else {
			resultData = new Fes1stBattleDataManager.BattleResultData();
		}

		// 砂時計アイコンの点灯処理
		for (int i = 1; i <= 5; i++) {
			string name = "Lvl" + i.ToString();
			GameObject star = this.staminaUI.transform.Find(name).gameObject;
			if (us.danceStatus.Vitality >= i) {
				star.SetActive(true);
			} else {
				star.SetActive(false);
			}
		}

		// Valuesの値セット。
		string[] text = { "ラブ度", "コイン", "ガチャP", "チャットP", "アイテム", "ボイス", "ハート" };
		// Entries line up with the text array; slot 3 starts from the bonus reward, and slots 4, 5
		// and 6 start at zero and are filled from the item list below.
		int[] resultNum = {
			resultData.lovePoint,
			resultData.coinNum,
			resultData.gachaPoint,
			Fes1stBattleDataManager.I.BounsData.reward,
			0,
			0,
			0
		};
		string[] feverNum = { "","","","","","","" };
		if (resultData.feverLovePoint > 0) {
			feverNum[0] = string.Format("(+{0})", resultData.feverLovePoint);
		}
		if (resultData.feverCoinNum > 0) {
			feverNum[1] = string.Format("(+{0})", resultData.feverCoinNum);
		}

		// Love and coin amounts from the item list are kept apart so that the after-values in
		// parameters can add them to the JSON base and fever amounts.
		int memory_lovePoint = 0;
		int memory_coinNum = 0;

		Fes1stBattleDataManager.ResultData data = Fes1stBattleDataManager.I.Data;
		foreach (var one in data.itemList) {
			Item.EItem id;
			int num;
			one.GetData( out id, out num );
			// An entry with id 0 counts as one voice only when it has a voice album id. A nonzero
			// id with m_item_id counts as one item whatever its num. Otherwise num is added to the
			// matching currency slot, and other ids are ignored.
			if ((int)id == 0) {
				if (one.m_voice_album_id > 0) {
					resultNum[5]++;
				}
			} else {
				if (one.m_item_id > 0) {
					resultNum[4]++;
				} else {
					switch (id) {
						case Item.EItem.LovePoint:
							resultNum[0]+=num;
							memory_lovePoint+=num;
							break;
						case Item.EItem.Coin:
							resultNum[1]+=num;
							memory_coinNum+=num;
							break;
						case Item.EItem.GachaPoint:
							resultNum[2]+=num;
							break;
						case Item.EItem.ChatPoint:
							resultNum[3]+=num;
							break;
					}
				}
			}
			// Assigned, not summed, so the last entry with a positive fes_point decides slot 6.
			if(one.fes_point > 0){
				resultNum[6] = one.fes_point;
			}
		}

		// 結果表示に必要な情報のみ取得
		int count = 0;
		// Compacts the positive slots; for example, resultNum {50,0,10,0,2,0,0} gives values[0]
		// love 50, values[1] gacha 10 and values[2] item 2, with count 3.
		for (int i = 0; i < 7; i++) {
			if (resultNum[i] > 0) {
				this.values[count].text = text[i];
				this.values[count].value = resultNum[i];
				this.values[count].feverText = feverNum[i];
				count++;
			}
		}

		parameters[0].text = "ラブ度";
		// In the tutorial, love is shown as rising by a flat 100, matching the fixed 100 that
		// initTop displays.
		if( Fes1stBattleDataManager.I.DontUseBattleAPI ) {
			parameters[0].before = user.Loveness;
			parameters[0].after = user.Loveness + 100;
		} else {
			parameters[0].before = Fes1stBattleDataManager.I.beforeLovePoint;
			// Example: before 1000, base 30, fever 10 and item-list love 20 give an after value of
			// 1060.
			parameters[0].after = Fes1stBattleDataManager.I.beforeLovePoint + resultData.lovePoint + resultData.feverLovePoint + memory_lovePoint;
		}

		parameters[1].text = "コイン";
		parameters[1].before = Fes1stBattleDataManager.I.beforeAppliPoint;
		parameters[1].after = Fes1stBattleDataManager.I.beforeAppliPoint + resultData.coinNum + resultData.feverCoinNum + memory_coinNum;

		subtask = SubTask.StartScript;
	}

	/// <summary>
	/// Waiting states return early, so each frame handles at most one step. The boyfriend texture
	/// polling and base.Update after the switch run only when a case breaks.
	/// </summary>
	protected override void Update()
	{
		switch ( subtask )
		{
			case SubTask.StartScript:
				// Plays the stage story once. The script flag is set before moving to Done, so a
				// later run through StartScript takes the LoadIcon branch.
				if (!Fes1stBattleDataManager.I.Data.isPlayScript && Fes1stBattleDataManager.I.Data.stage_open > 0)
				{
					_ExecScript();
					Fes1stBattleDataManager.I.Data.isPlayScript = true;
					subtask = SubTask.Done;
				}
				else
				{
					subtask = SubTask.LoadIcon;
				}
				break;

			case SubTask.LoadIcon:
			{
				loadIcon = UIUtility.GetItemIconLoader();
				loadIcon.Load();
				subtask = SubTask.FadingIn;
			}
			break;

			case SubTask.FadingIn:
				// Waits until the item icon loader finishes; the popup image loading in InitPopup
				// later passes this loader.
				if ( !loadIcon.IsFinish() ) {
					return;
				}
				initTop();
				FadeController.FadeIn();
				this.subtask = SubTask.FadingEnd;
				break;

			case SubTask.FadingEnd:
				if ( FadeController.IsExecFade() ) {
					return;
				}
				// The blocker stays up through the header, footer and result animations and is
				// hidden again in InitPopup.
				UIUtility.ShowBlocker();
				this.StartHeaderAnime();
				this.StartFooterAnime();
				this.subtask = SubTask.HeaderFooterAnimation;
				break;

			case SubTask.HeaderFooterAnimation:
				// GreatSuccess plays the frozen intro clip first and resumes the result clip
				// afterwards. Otherwise the intro is stopped and the result clip is resumed at
				// once.
				if (victoryType == VictoryType.GreatSuccess)
				{
					greatSuccessStart[greatSuccessStart.clip.name].speed = 1.0f;
					subtask = SubTask.PlayingGreatSuccessStart;
				}
				else
				{
					greatSuccessStart.Stop();
					battleResultAnimation[battleResultAnimation.clip.name].speed = 1.0f;
					subtask = SubTask.PlayingBattleResult;
				}
				break;

			case SubTask.PlayingGreatSuccessStart:
				if (greatSuccessStart.isPlaying) {
					return;
				}
				battleResultAnimation[battleResultAnimation.clip.name].speed = 1.0f;
				subtask = SubTask.PlayingBattleResult;
				break;

			case SubTask.PlayingBattleResult:
				if (battleResultAnimation.isPlaying) {
					return;
				}
				subtask = SubTask.InitPopup;
				break;

			case SubTask.InitPopup:
				// The header and footer animations run separately from the result clip, so this
				// step waits for them too.
				if ( this.IsExecFooterAnime() || this.IsExecHeaderAnime() ) {
					return;
				}

				UIUtility.HideBlocker();

				// アニメーションが再生中、ストーリーポップアップ中だったら何もしない。
				if (GameUtility.IsPlayUIAnime(popupAnimation) || stagePopup != null)
				{
					return;
				}

				// 新ステージ解放ポップアップアイテム取得ポップアップ or ストーリー解放ポップアップ
				Fes1stBattleDataManager.ResultData data = Fes1stBattleDataManager.I.Data;
				Fes1stBattleDataManager.StatusData status = Fes1stBattleDataManager.I.Status;

				bool hasNextPopup = false;
				bool isNewStageOpen = false; // ストーリー解放か否かのフラグ
				string geItemName = string.Empty;

				// 新ステージ解放報告開封漏れ確認
				if ( data.stage_open > 0 )
				{
					data.stage_open = 0;
					hasNextPopup = true;
					isNewStageOpen = true;
				}

				// 獲得報告開封漏れ確認
				for (int i = status.itemCounter; i < data.itemList.Count && !hasNextPopup; i++)
				{
					status.itemCounter++;
					if (data.itemList[i].m_item_id > 0)
					{
						geItemName = string.Format("「{0}」", data.itemList[i].name); // 獲得アイテム名
						hasNextPopup = true;
					}
				}

				if (hasNextPopup)
				{
					if (isNewStageOpen)
					{
						string title = "新ステージが解放されたよ♪";
						string message = "次回からボーナスチャンスの\nステージが変わります！お楽しみに♪";

						// While the popup is open the machine sits at Done. The button callback
						// brings back the blocker and returns to InitPopup to look for the next
						// popup.
						stagePopup =PopupUtility.ShowSmallOkPopup(
							"WaitPopup", title, message,
							ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.Black,
							delegate ( ScriptPopupButton btn ) {
								UIUtility.ShowBlocker();
								subtask = SubTask.InitPopup;
							}
						);
						UIUtility.HideBlocker();

						subtask = SubTask.Done;
					}
					else
					{
						itemGetPopup.SetActive(true);
						GameUtility.FindChildComponent<UILabel>(itemGetPopup, "PopupPanel/TitleLabel").text = "[000000]アイテムGET！[-]";
						GameUtility.FindChildComponent<UILabel>(itemGetPopup, "PopupPanel/BodyLabel").text = string.Format("[000000]{0}をGETしました！[-]", geItemName);
						var iconTransform = GameUtility.FindChildComponent<Transform>(itemGetPopup, "PopupPanel/Icon");
						var iconTexture = GameUtility.FindChildComponent<UITexture>(iconTransform.gameObject, "Texture");
						var iconSprite = GameUtility.FindChildComponent<UISprite>(iconTransform.gameObject, "Sprite");
						// Loads the icon for just the item found above; completion sets
						// _IsSetting, which PlayPopup waits for.
						StartCoroutine(UIUtility.LoadItemImage(
							1,
							new GachaManager.ItemData[] { data.itemList[status.itemCounter - 1] },
							new UITexture[] { iconTexture },
							new UISprite[] { iconSprite },
							loadIcon,
							() => {
								_IsSetting = true;
							}
						));
						subtask = SubTask.PlayPopup;
					}
				}
				else
				{
					subtask = SubTask.EndPopup;
				}
				break;

			case SubTask.PlayPopup:
				// The popup's start animation plays only after its image has loaded. The machine
				// then rests at Done until OnPopupOnButton returns it to InitPopup.
				if (_IsSetting)
				{
					_IsSetting = false;
					GameUtility.PlayUIStartAnime(popupAnimation);
					UIUtility.HideBlocker();
					subtask = SubTask.Done;
				}
				break;

			case SubTask.EndPopup:
				// Waits for the item popup's end animation to finish before clearing data.
				if (GameUtility.IsPlayUIAnime(popupAnimation)) {
					return;
				}

				// ストーリーなどに戻る前に各種データをクリア
				Fes1stBattleDataManager.I.Data.Clear();
				Fes1stBattleDataManager.I.Status.Clear();

				// Fes1stBattleDataManager の操作情報を破棄する
				Fes1stBattleDataManager.I.ResetOverrides();

				UIUtility.HideBlocker();

				TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.bonusSuccsess.ToString());

				// Q8:キャンペーンポップアップの追加
				if( CampaignManager.I.IsCampaignGetItem() ) {
					subtask = SubTask.CreateCPPopup;
				} else {
					subtask = SubTask.Done;
				}
				break;

			// Q8:キャンペーンポップアップの追加
			case SubTask.CreateCPPopup:
				campaignPopup.Run();
				subtask = SubTask.WaitCPPopup;
				break;

			case SubTask.WaitCPPopup:

				if ( !campaignPopup.IsFinish() ) {
					// Uses break rather than return, so the boyfriend texture polling and
					// base.Update still run while waiting.
					break;
				}
				subtask = SubTask.Done;
				break;

			case SubTask.Done:
				return;
		}

		// Texture polling happens only while a bundle is marked as loading.
		if (boyfriendSubtask != BoyfriendSubtask.LoadingBundle)
		{
			return;
		}

		if (assetUtility.IsDone(assetKey))
		{
			setTexture();
		}

		base.Update();
	}

	public void OnBattleAgain()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Fes1stBattleTop, 0.3f);
	}

	/// <summary>
	/// Offsets the one-column layout by the number of values: 1 gives y = -40, 2 gives -20, and any
	/// other count gives 0.
	/// </summary>
	private void SettingColum(int count)
	{
		float position = 0.0f;
		switch (count)
		{
			case 1:
				{
					position = -40.0f;
				}
				break;

			case 2:
				{
					position = -20.0f;
				}
				break;

			default:
				break;
		}
		oneColum.transform.localPosition = new Vector3(0, position, 0);
	}

	/// <summary>
	/// Called once from the FadingIn step. It toggles the success or great-success objects, writes
	/// the reward labels, and writes the before and after parameter labels.
	/// </summary>
	public void initTop()
	{
		if (victoryType == VictoryType.GreatSuccess)
		{
			foreach (GameObject i in successUI)
			{
				i.SetActive(false);
			}

			foreach (GameObject i in greatSuccessUI)
			{
				i.SetActive(true);
			}
		}
		else
		{
			foreach (GameObject i in greatSuccessUI)
			{
				i.SetActive(false);
			}

			foreach (GameObject i in successUI)
			{
				i.SetActive(true);
			}
		}

		// チュートリアル時、表示する項目を指定
		int count = 0;
		{
			// In the tutorial, three fixed entries are used with the third left empty. count = 1
			// only selects the one-column layout with the -40 offset; the second entry still shows
			// when the reward is positive.
			if( Fes1stBattleDataManager.I.DontUseBattleAPI ) {
				values[0] = new ValuePair { text = "ラブ度", value = 100, feverText = string.Empty };
				values[1] = new ValuePair { text = "チャットpt", value = Fes1stBattleDataManager.I.BounsData.reward, feverText = string.Empty };
				values[2] = new ValuePair { feverText = string.Empty };
				count = 1;
			} else {
				for( int i = 0; i < values.Length; i++ )
				{
					if( values[i].value > 0 ) {
						count++;
					}
				}
				// 2列レイアウトの場合は、項目が5個になるので 2はありえなないはずだが一応
				Utility.ASSERT_MESS( count > 1, "Too few values in result. Min:2" );
			}
		}

		GameObject parentColum;
		// More than three positive values use the two-column layout with six labels, otherwise one
		// column with three. Labels past the filled entries have value 0 and are hidden below; for
		// example, count 5 hides Label_5.
		if( count > 3 ) {
			// 2列レイアウト
			this.oneColum.SetActive( false );
			parentColum = this.twoColum;
			count = 6;
		} else {
			// 1列レイアウト
			this.twoColum.SetActive( false );
			parentColum = this.oneColum;
			SettingColum( count );
			count = 3;
		}

		// ラベルのテキストを設定
		for (int i = 0; i < count; i++)
		{
			UILabel labelComponent = GameUtility.FindChildComponent<UILabel>(parentColum, "Label_" + i.ToString());

			// 報酬が0の場合
			if (values[i].value == 0)
			{
				labelComponent.enabled = false;
			}
			else
			{
				// Item and voice entries are counts and get the count suffix. Entries with fever
				// text append it inside the highlighted span. The bracketed codes are NGUI colour
				// tags.
				if (values[i].text == "アイテム" || values[i].text == "ボイス")
				{
					labelComponent.text = values[i].text + "：[ff93b7]" + values[i].value + "[ffffff]個GET!";
				}
				else if (values[i].feverText.Length > 0)
				{
					labelComponent.text = values[i].text + "：[ff93b7]" + values[i].value + values[i].feverText + "[-][ffffff]GET![-]";
				}
				else
				{
					labelComponent.text = values[i].text + "：[ff93b7]" + values[i].value + "[ffffff]GET!";
				}


				// Each displayed entry is reset after it is written; hidden entries are already
				// zero.
				values[i].text = string.Empty;
				values[i].value = 0;
			}
		}

		for (int i = 0; i < 2; i++)
		{
			// パラメータを設定
			UILabel paramLabel = GameUtility.FindChildComponent<UILabel>(parametersUI, "Label_" + i.ToString());

			// The tutorial hides the coin label, but its text is still set below.
			if ( Fes1stBattleDataManager.I.DontUseBattleAPI && i == 1 )
			{
				paramLabel.enabled = false;
			}
			paramLabel.text = "[000000]" + parameters[i].text + "：「" + parameters[i].before + "」→「[ff93b7]" + parameters[i].after + "[000000]」";
		}
	}

    /// <summary>
    /// The bonus result is posted only if the chance game was played, the scene was not reached by
    /// going back, and the result data is not yet set. The tutorial adds an empty pre-request
    /// instead. The comment request is always queued, with display_type taken from messageType.
    /// </summary>
    public override void PreRequest(ApiRequest request)
    {
		this.request = request;

		if (Fes1stBattleDataManager.I.BounsData.isPlayChanceGame &&
			!GameSceneController.IsBackScene() &&
			!Fes1stBattleDataManager.I.Data.isSet)
		{
			if (Fes1stBattleDataManager.I.DontUseBattleAPI) {
				request.AddPreRequest();
			} else {
				int chatPoint = Fes1stBattleDataManager.I.BounsData.reward;
				request.AddPreRequest(
					API_NAME_USER_API_BATTLE_SET_BONUS_CHANCE,
					new BattleResultParam() {
						chat_point = chatPoint,
						success_count = Fes1stBattleDataManager.I.BounsData.comboCount,
						voice_album_id_list = Fes1stBattleDataManager.I.BounsData.played_voices,
					},
					( response ) => {
						Fes1stBattleDataManager.I.SetBattleResult( response.data );
						// int.Parse requires success_type to be an integer; per the enum, 1 maps
						// to Success and 2 to GreatSuccess.
						victoryType = (VictoryType)int.Parse( response.data["success_type"].ToString() );
					}
				);
			}
		}

		request.AddPreRequest(API_NAME_BATTLE_API_GET_CHARA_COMMENT, new Dictionary<object, object>() {
			{"display_type", (int) messageType}
		},(response) =>{
			Fes1stBattleDataManager.I.SetCharaComment(response.data);
			// Setting the character id here lets updateBoyFriendValues, run after the requests
			// complete, build the texture name from it.
			int m_chara_id = int.Parse(response.data["m_chara_id"].ToString());
			//キャラク変更と同時に画像も取得
			Fes1stCharactorManager.I.SetCharacterId(m_chara_id);

			return;
		});
    }

	/// <summary>
	/// Runs after the queued requests. In the tutorial, do_battle is queued at most once per
	/// instance because of the do_battle flag, and the rewards are then tallied.
	/// </summary>
	public override void OnAttachRequestCompleted()
	{
		updateBoyFriendValues();
		if (!do_battle && Fes1stBattleDataManager.I.DontUseBattleAPI) {
			do_battle = true;
			request.AddPreRequest("tutorial/flow/do_battle",null, (res) => {});
		}

		OnJsonParsed();
	}

	/// <summary>
	/// Starts the item popup's end animation and returns to InitPopup, which waits for that
	/// animation before showing the next popup.
	/// </summary>
	public void OnPopupOnButton(ScriptPopupButton button)
	{
		var popup = itemGetPopup.GetComponent<UIStartEndAnimation>();
		GameUtility.PlayUIEndAnime(popup);
		subtask = SubTask.InitPopup;
	}

	public void OnBack()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Fes1stBattleTop, 0.3f);
	}

	/// <summary>
	/// Serialises the story arguments, including the stage's script file name and sheet 1, under
	/// the key "Story" in PermanentMemory, then loads the Story scene.
	/// </summary>
	void _ExecScript()
	{
		var data = Fes1stBattleDataManager.I.Data;

		Dictionary<string, object> args = new Dictionary<string, object>();
		args["vid"] = "0";
		args["story_type"] = "3";
		args["scenario_id"] = data.stageData.script_file_name;
		args["sheet_number"] = 1;
		args["first_name"] = UserManager.I.Me.FirstName;
		args["last_name"] = UserManager.I.Me.LastName;
		args["return_view_name"] = "BattleResult";

		string json = Util.MiniJson.Serialize(args);
		PermanentMemory.Singleton().Set("Story", json);
		GameSceneController.loadScene(GameScene.EScene.Story);
	}

	public void StartHeaderAnime()
	{
		if (this.header) {
			this.header.StartHeaderAnime();
		}
	}

	public void EndHeaderAnime()
	{
		if (this.header) {
			this.header.EndHeaderAnime();
		}
	}

	public void StartFooterAnime()
	{
		if (this.footer) {
			this.footer.StartFooterAnime();
		}
	}

	public void EndFooterAnime()
	{
		if (this.footer) {
			this.footer.EndFooterAnime();
		}
	}

	/// <summary>
	/// A missing header counts as not animating, so InitPopup does not wait on it;
	/// IsExecFooterAnime treats a missing footer the same way.
	/// </summary>
	public bool IsExecHeaderAnime()
	{
		if ( !this.header ) {
			return false;
		}
		return this.header.IsExecHeaderAnime();
	}

	public bool IsExecFooterAnime()
	{
		if ( !this.footer ) {
			return false;
		}
		return this.footer.IsExecFooterAnime();
	}

	// ---------------------------------------------------
	// 彼氏関連
	// ---------------------------------------------------
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private UITexture texture;

	[SerializeField]
	private MessageType messageType;

	/// <summary>
	/// Starts at Done, so Update skips texture polling until loadAssetBundle marks a bundle as
	/// loading.
	/// </summary>
	private BoyfriendSubtask boyfriendSubtask = BoyfriendSubtask.Done;
	private string message;

	private AssetUtility assetUtility;

	private string assetKey;

    /// <summary>
    /// Takes the AssetUtility and marks the state Done. When the local bundle is non-null it
    /// applies the texture at once; otherwise LoadingBundle makes Update poll
    /// assetUtility.IsDone(assetKey) until it can call setTexture.
    /// </summary>
    private void loadAssetBundle()
    {
		this.assetUtility = this.GetComponent<AssetUtility>();

		AssetBundle texture = new AssetBundle();

		this.boyfriendSubtask = BoyfriendSubtask.Done;

		if (texture == null)
		{
			this.boyfriendSubtask = BoyfriendSubtask.LoadingBundle;
			return;
		}

		if (this.boyfriendSubtask == BoyfriendSubtask.Done)
		{
			this.setTexture();
		}
    }

	/// <summary>
	/// Loads the PNG named after the current character id, padded to three digits; for example, id
	/// 7 gives character007_ui_battleicon. Setting Done stops Update's polling.
	/// </summary>
	private void setTexture()
	{
		AssetBundle assetBundle = this.assetUtility.GetAssetBundle(this.assetKey);
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");

		string assetPath = AssetUtility.CreateExternalSourceCharacterPath(Fes1stCharactorManager.I.CharacterId);
		string assetName = string.Format("character{0:D3}_ui_battleicon", Fes1stCharactorManager.I.CharacterId);

		//NOTE:表示
		Texture2D tex = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, assetPath, assetName, ".png");
		this.texture.mainTexture = tex;

		this.boyfriendSubtask = BoyfriendSubtask.Done;
	}

	/// <summary>
	/// Called from OnAttachRequestCompleted after the comment request has stored CharaComment; the
	/// label is optional.
	/// </summary>
	public void updateBoyFriendValues()
	{
		if (this.label != null)
		{
			this.label.text = Fes1stBattleDataManager.I.CharaComment;
		}

		this.loadAssetBundle();
	}
}
