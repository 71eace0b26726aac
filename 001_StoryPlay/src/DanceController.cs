/*
 * Runs a flick mini-game of flickGameNum rounds, then hands the combo count, reward and played
 * voice ids to BattleDataManager and loads nextScene. Settings and spoken lines arrive through
 * ProcResponse. Update waits for the stage and character loaders, fades in and unfreezes the start
 * animations. OnGetReady and OnTapButton then lead to GameStart. In each round, NextGameNoInterval
 * picks a guide and restarts DanceTimer, and a flick or OnTimeUp scores the round in Gameover.
 * MoveBG or a scheduled call then reaches NextGame, which waits out the voice and interval or ends
 * the game, while status gates which flicks and taps count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[RequireComponent (typeof(Gestures))]
public class DanceController : SceneController {

	/*===================================================
     * Definition
     ===================================================*/
	#region DEFINITION
	
	public static GameScene.EScene nextScene = GameScene.EScene.BattleResult;

	/// <summary>
	/// Flicks are accepted only in WaitFlick with the timer running, Flicking and GameInterval;
	/// Nothing is the idle state between the first tap and GameStart and after the final tap.
	/// </summary>
	private enum DanceState { Begin, Nothing, GetReady, WaitFlick, Flicking, Result, GameInterval, TheEnd }
	/// <summary>
	/// Devil guides point the wrong way: a right flick succeeds on Right or DevilLeft, a left flick
	/// on Left or DevilRight.
	/// </summary>
	private enum GuideType {Nothing, Left, Right, DevilLeft, DevilRight}
	/// <summary>
	/// One spoken line: the album id is recorded in playedVoice, the text is shown in guideUI and
	/// the voice file goes to VoiceManager; converting to string yields the text.
	/// </summary>
	private struct Serif
	{
		public int id;
		public string text;
		public string voice;
		public void SetData(LitJson.JsonData data)
		{
			// int.Parse throws if the id field is not an integer string.
			id   = int.Parse( data["m_voice_album_id"].ToString() );
			text = data["serif"].ToString();
			voice = data["voice_file_name"].ToString();
		}
		public static implicit operator string(Serif serif)
		{
			return serif.text;
		}
	}
	/// <summary>
	/// Holds two variants of a line; each conversion to Serif picks one with even odds, so repeated
	/// playVoice calls may differ.
	/// </summary>
	private struct RandomVoice
	{
		public Serif voice1;
		public Serif voice2;
		public static implicit operator Serif(RandomVoice voice)
		{
			return UnityEngine.Random.value < 0.5f ? voice.voice1 : voice.voice2;
		}
	}
	[SerializeField]
	private int flickGameNum = 3;
	private DanceView[] danceViews;
	private Gestures gesture;
	private DanceState status = DanceState.Begin;
	/// <summary>
	/// Rounds scored so far, also used as the index into bonusResults.
	/// </summary>
	private int flickCount;
	/// <summary>
	/// Consecutive successes, reset by a miss; its value before increment picks the FlickResult
	/// animation and sound.
	/// </summary>
	private int comboCount;
	/// <summary>
	/// Total successes, never reset, driving SetEffectLevel.
	/// </summary>
	private int successCount;
	private GuideType guideType;
	/// <summary>
	/// Running total of round points plus miss points, shown on the end labels and passed on in
	/// BounsData.
	/// </summary>
	private int reward;
	/// <summary>
	/// Both ratios are fractions made from percentages; devil is tested first, so normalGuideRatio
	/// acts as a cumulative upper bound.
	/// </summary>
	private float normalGuideRatio;
	private float devilGuideRatio;
	/// <summary>
	/// Remaining time at which the guide appears; Start sets it to flickTimeLimit, which makes the
	/// guide show at once.
	/// </summary>
	private float guideAppearTime;
	/// <summary>
	/// One row of point_table: a remaining-time percentage within min and max inclusive earns
	/// point.
	/// </summary>
	private class PointData
	{
		public int max;
		public int min;
		public int point;
	}
	private List<PointData> pointTable;
	/// <summary>
	/// Added to reward on every miss, including timeouts.
	/// </summary>
	private int missPoint;
	/// <summary>
	/// Added to a success's points from the second success in a row on.
	/// </summary>
	private int comboBonus;
	[SerializeField]
	private float timeAfterTimeUp = 1.5f;
	[SerializeField]
	private float gameInterval = 2f;
	[SerializeField]
	private float flickTimeLimit  = 8f;
	[SerializeField]
	private GameObject[] effectLv1 = new GameObject[0];
	[SerializeField]
	private GameObject[] effectLv2 = new GameObject[0];
	[SerializeField]
	private GameObject[] effectLv3 = new GameObject[0];
	#endregion

	/*===================================================
     * Member
     ===================================================*/
	#region MEMBER

	private Serif serifNoGuide;
	private Serif serifLeft;
	private Serif serifRight;
	private Serif serifDevilLeft;
	private Serif serifDevilRight;
	private Serif serifDevilFailed;
	private RandomVoice serifSuccess;
	private RandomVoice serifFailed;
	private Serif serifFinish;
	private Serif serifCongratue;
	/// <summary>
	/// Album ids of played lines without duplicates; created in GameStart and copied to BounsData
	/// at the end.
	/// </summary>
	private List<int> playedVoice;
	
	/// <summary>
	/// Pending VoiceWait coroutine, kept so a flick can cancel the interval.
	/// </summary>
	private IEnumerator nextGameSchedule;
	#endregion
	/*===================================================
     * Field
     ===================================================*/
	#region FIELD
	#region SERIALIZED FIELD
	[SerializeField]
	private CharaAction charaAction;
	[SerializeField]
	private DanceTimer danceTimer;
	[SerializeField]
	private LoopBg loopBg;
	[SerializeField]
	private TouchEffect touchEffect;
	[SerializeField]
	private	GuideUI		 guideUI;
	[SerializeField]
	private	FlickResult   flickResult;
	[SerializeField]
	private FinishMessage finishMessage;
	[SerializeField]
	private	Animation decoEffect;
	[SerializeField]
	private	UILabel		 flickPointLabel;
	[SerializeField]
	private	UILabel		 devilLabel;
	[SerializeField]
	private	UILabel		 angelLabel;
	[SerializeField]
	private Animation[] startAnimations;
	[SerializeField]
	private DanceCharaLoader charaLoader;
	[SerializeField]
	private GameObject tapButton;
	#endregion
	/// <summary>
	/// Non-null while a flick's scroll has not yet reached NextGame.
	/// </summary>
	private IEnumerator moveBg;
	#endregion

	/*===================================================
     * Event Handler
     ===================================================*/
	#region EVENT HANDLER
	public void OnDecoEffect()
	{
		decoEffect.Play(decoEffect.clip.name);
	}
	#endregion
	/*===================================================
     * SceneController Messages
     ===================================================*/
	#region SCENECONTROLLER MESSAGE
	protected override void Awake()
	{
		base.Awake();
		// Hides every effect tier before play.
		SetEffectLevel(0);
	}
	protected override void Start()
	{
		base.Start();
		// Every DanceView found receives the same animation calls.
		danceViews = GameObject.FindObjectsOfType<DanceView>();
		
		gesture = GetComponent<Gestures>();
		gesture.FlickEvent += gesture_FlickEvent;

		guideAppearTime = flickTimeLimit;
		status = DanceState.Begin;

		if (touchEffect)
		{
			touchEffect.enableEmission = false;
		}

		danceTimer.TimeUpEvent += OnTimeUp;
		// Shows an empty clock until a round starts.
		danceTimer.SetTime(0f);
		danceTimer.GuideEvent += OnGuideEvent;
		foreach(Animation anim in startAnimations)
		{
			// The intro animations start frozen; Update sets speed 1 once loading and the fade-in
			// are done.
			anim[anim.clip.name].speed = 0f;
			anim.Play();
		}


		FadeController.FadeOut(0.0f, false);
	}
	protected override void PreRequest(ApiRequest request)
	{
		base.PreRequest(request);
		request.AddPreRequest("/battle/dance/get_setting");
		request.AddPreRequest("/battle/dance/get_serif");
	}
	protected override bool ProcResponse(ApiRequest.Response response)
	{
		if("/battle/dance/get_setting".Equals(response.method))
		{
			// Percentages become fractions, e.g. devil_guide 20 and normal_guide 70 give 0.2 and
			// 0.7.
			normalGuideRatio = (int)response.data["normal_guide"] / 100f;
			devilGuideRatio  = (int)response.data["devil_guide"] / 100f;
			Utility.JsonToList<PointData>(pointTable = new List<PointData>(), response.data["point_table"]);
			missPoint        = (int)response.data["miss_point"];
			comboBonus       = (int)response.data["combo_bonus"];

			UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			// Stage and dress file names are stored on the user's dance status, not in this
			// controller.
			userStatus.danceStatus.stageFile = response.data["stage_file_name"].ToString();
			userStatus.danceStatus.dressFile = response.data["dress_file_name"].ToString();
			return true;
		}
		if("/battle/dance/get_serif".Equals(response.method))
		{
			LitJson.JsonData list = response.data["serif_list"];
			serifCongratue.SetData( list["congratulate"]);  
			serifFinish.SetData   ( list["finish"]       );
			serifLeft.SetData     ( list["left"]         );
			serifRight.SetData    ( list["right"]        );
			serifDevilLeft.SetData( list["devil_left"]   );
			serifDevilRight.SetData(list["devil_right"]  );
			serifNoGuide.SetData  ( list["no_guide"]     );
			// success and failed each hold two variants, at indexes 0 and 1.
			serifSuccess.voice1.SetData(list["success"][0] );
			serifSuccess.voice2.SetData(list["success"][1] );
			serifFailed.voice1.SetData (list["failed"][0]  );
			serifFailed.voice2.SetData (list["failed"][1]  );
			serifDevilFailed.SetData(list["devil_failed"]);
			return true;
		}
		return base.ProcResponse(response);
	}
	protected override void Update()
	{
		#region STATUS_PROC
		switch(status)
		{
		case DanceState.Begin:
			// Both loaders must be ready before the fade-in starts.
			if(loopBg.GetComponent<DanceBackgroundLoader>().isReady() && charaLoader.isReady())
			{
				if(FadeController.IsFadeOut())
				{
					// Requested while still faded out; once the fade-in completes, the next branch
					// runs.
					FadeController.FadeIn(0.3f);
				}
				if(FadeController.IsFadeIn())
				{
					// Disabling stops Update until PlayCongratulation or PlayFinish re-enables it,
					// so the start animations are released once.
					enabled = false;
					foreach(Animation anim in startAnimations)
					{
						anim[anim.clip.name].speed = 1f;
					}
				}
			}
			break;
		case DanceState.TheEnd:
			// After the final line finishes, the tap button appears and Update stops again.
			if(!VoiceManager.I.IsPlaying())
			{
				enabled = false;
				tapButton.SetActive(true);
			}
			break;
		}
		#endregion
		// Reached only while enabled, so the base update pauses with this component.
		base.Update();
	}
	#endregion
	/*===================================================
     * Original Methods
     ===================================================*/

	#region ORIGINAL METHODS

	/// <summary>
	/// ゲームを次に進める;
	/// </summary>
	private void NextGame()
	{
		NextGame( false );
	}
	private void NextGame(bool immediately)
	{
		// Game end: copies results into BounsData, then two seconds later chooses the ending; 3
		// successes out of 3 give the congratulation, 2 of 3 the finish.
		if(flickCount == flickGameNum)
		{
            BattleDataManager.I.BounsData.Clear();
            BattleDataManager.I.BounsData.isPlayChanceGame = true;
            BattleDataManager.I.BounsData.comboCount       = comboCount;
			BattleDataManager.I.BounsData.reward           = reward;

			status = DanceState.Result;
			if(touchEffect)
			{
				touchEffect.enableEmission = false;
			}
			// The pointer effect is turned on here and off again in NextGameNoInterval, the
			// reverse of the touch effect.
			if(PointerEffect.I)
			{
				PointerEffect.I.enableEmission = true;
			}
			if(comboCount == flickGameNum)
			{
				// コンボ完成
				this.Schedule(PlayCongratulation, 2f);
			}
			else
			{
				// コンボ失敗
				this.Schedule(PlayFinish, 2f);
			}
		}
		else if (immediately)
		{
			// Taken when a flick interrupts MoveBG: StartTimer then StopTimer shows a full clock
			// with the timer stopped before NextGameNoInterval restarts it.
			charaAction.SetEmotion( CharaAction.Emotion.Normal );
			danceTimer.StartTimer( flickTimeLimit );
			danceTimer.StopTimer();
			NextGameNoInterval();
		}
		else
		{
			// GameInterval lets a flick cut this wait short through CancelCoroutines.
			status = DanceState.GameInterval;
			StartCoroutine( nextGameSchedule = VoiceWait() );
		}
	}
	private IEnumerator VoiceWait()
	{
		// playVoice stops the current voice, so waiting here keeps the result line from being cut
		// off by the next round's line.
		while(VoiceManager.I.IsPlaying())
		{
			yield return null;
		}
		charaAction.SetEmotion( CharaAction.Emotion.Normal );
		yield return new WaitForSeconds( gameInterval );
		NextGameNoInterval();
	}
	private void PlayCongratulation()
	{
		foreach(DanceView dv in danceViews)
		{
			angelLabel.text = reward.ToString();
			dv.PlayAngelEffectAnime();
			// The view holding FinishMessage skips the finish-in animation; its finish animation
			// is played below instead.
			if(dv.gameObject != finishMessage.gameObject)
			{
				dv.PlayFinishInAnime();
			}
		}
		finishMessage.PlayFinishAnime( FinishMessage.Result.Congratulation );
		playVoice(serifCongratue);
		SoundManager.I.PlaySound( SoundConfig.SE.seu20 );
		// TheEnd together with enabling Update makes Update wait for this voice before showing the
		// tap button.
		status  = DanceState.TheEnd;
		enabled = true;
	}
	private void PlayFinish()
	{
		foreach(DanceView dv in danceViews)
		{
			devilLabel.text = reward.ToString();
			dv.PlayDevilEffectAnime();
			if(dv.gameObject != finishMessage.gameObject)
			{
				dv.PlayFinishInAnime();
			}
		}
		finishMessage.PlayFinishAnime( FinishMessage.Result.Finish );
		playVoice(serifFinish);
		SoundManager.I.PlaySound( SoundConfig.SE.seu19 );
		status  = DanceState.TheEnd;
		enabled = true;
	}
	/// <summary>
	/// インターバル無しでゲームを始める;
	/// </summary>
	private void NextGameNoInterval()
	{
		status = DanceState.WaitFlick;
		// The reset animation keeps the timer disabled for 0.75 s, so flicks are refused until it
		// counts down.
		danceTimer.RestartTimer( flickTimeLimit );
		charaAction.StartSpeak( 1f / 3f, 3 );
		if(touchEffect)
		{
			touchEffect.enableEmission = true;
		}
		if(PointerEffect.I)
		{
			PointerEffect.I.enableEmission = false;
		}
		guideUI.TextVisible = true;

		// Tutorial mode: the first two rounds show no guide, and later rounds a plain guide.
		if(BattleDataManager.I.DontUseBattleAPI)
		{
			if(flickCount < 2)
			{
				guideType = GuideType.Nothing;
			}
			else
			{
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.Left : GuideType.Right;
			}
		}
		else
		{
			// One roll chooses a band: with ratios 0.2 and 0.7, 0.15 gives a devil guide, 0.5 a
			// normal guide and 0.9 none.
			float devilOrNormal = UnityEngine.Random.value;
			if(devilOrNormal < devilGuideRatio)
			{
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.DevilLeft : GuideType.DevilRight;
				charaAction.SetEmotion(CharaAction.Emotion.Devil);
			}
			else if(devilOrNormal < normalGuideRatio)
			{
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.Left : GuideType.Right;
			}
			else
			{
				guideType = GuideType.Nothing;
			}
		}

		// Below the limit, the no-guide line plays first and DanceTimer fires GuideEvent later;
		// otherwise the guide appears now and GuideEvent is unsubscribed.
		if(guideAppearTime < flickTimeLimit)
		{
			danceTimer.SetGuideTime( guideAppearTime );
			playVoice(serifNoGuide);
		}
		else
		{
			danceTimer.GuideEvent -= OnGuideEvent;
			OnGuideEvent();
		}

		nextGameSchedule = null;
	}
	private void OnGuideEvent()
	{
		// Arrows show the guide's direction; for devil guides the correct flick is the opposite
		// one.
		guideUI.LeftArrowVisible  = guideType == GuideType.DevilLeft  || guideType == GuideType.Left;
		guideUI.RightArrowVisible = guideType == GuideType.DevilRight || guideType == GuideType.Right;
		switch(guideType)
		{
		case GuideType.DevilLeft:
			playVoice(serifDevilLeft);
			break;
		case GuideType.DevilRight:
			playVoice(serifDevilRight);
			break;
		case GuideType.Left:
			playVoice(serifLeft);
			break;
		case GuideType.Right:
			playVoice(serifRight);
			break;
		case GuideType.Nothing:
			playVoice(serifNoGuide);
			break;
		}
	}


	private void Gameover(bool success, bool isTimeup)
	{
		// Tutorial mode counts the first two rounds as successes whatever the direction.
		if(BattleDataManager.I.DontUseBattleAPI 
		   && flickCount < 2)
		{
			success = true;
		}

		if(success)
		{
			// Remaining time as a percentage of the limit, clamped at zero: 6 s left of 8 gives
			// 75, which is then looked up in pointTable.
			int point = GetPoint(Mathf.RoundToInt( Mathf.Max(0, danceTimer.LeastTime) * 100 / flickTimeLimit));
			charaAction.SetEmotion( CharaAction.Emotion.Smile );
			flickResult.PlayResultAnime((FlickResult.Result)comboCount);
			playVoice(serifSuccess );
			playSe((FlickResult.Result)comboCount );

			++comboCount;
			++successCount;
			SetEffectLevel(successCount);
			// With point 50 and comboBonus 10, a run of three successes scores 50, 60 and 60.
			if(comboCount > 1)
			{
				point += comboBonus;
			}
			reward += point;
			flickPointLabel.text = point.ToString();
		}
		else
		{
			flickPointLabel.text = missPoint.ToString();
			charaAction.SetEmotion( CharaAction.Emotion.Angry );
			flickResult.PlayResultAnime( FlickResult.Result.Miss );
			PlayCharaMissMotion();
			// A wrong flick on a devil guide plays the devil line; a timeout always uses the
			// ordinary failed line.
			if((!isTimeup) && (guideType == GuideType.DevilLeft || guideType == GuideType.DevilRight))
			{
				playVoice( serifDevilFailed );
			}
			else
			{
				playVoice( serifFailed );
			}
			playSe( FlickResult.Result.Miss );
			comboCount = 0;
			reward += missPoint;
		}
		guideUI.LeftArrowVisible  = false;
		guideUI.RightArrowVisible = false;
		guideUI.TextVisible = false;

		// Counted on both success and miss; NextGame compares it with flickGameNum.
		++flickCount;
		danceTimer.StopTimer();
	}
	private int GetPoint(int time)
	{
		// The first matching row wins; a percentage covered by no row scores 0.
		int index = pointTable.FindIndex( data => data.min <= time && time <= data.max );
		if(index == -1)
		{
			return 0;
		}
		return pointTable[index].point;
	}
	private void SetEffectLevel(int level)
	{
		foreach(GameObject effect in effectLv1)
		{
			// Each tier shows once level exceeds its index: level 2 shows Lv1 and Lv2, and 3 or
			// more shows all.
			effect.SetActive(0 < level);
		}
		foreach(GameObject effect in effectLv2)
		{
			effect.SetActive(1 < level);
		}
		foreach(GameObject effect in effectLv3)
		{
			effect.SetActive(2 < level);
		}
	}
	private void PlayCharaMissMotion()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayCharaMissAnime();
		}
	}
	private void ShowBalloon()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayBalloonInAnime();
		}
	}
	private void HideBalloon()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayBalloonOutAnime();
		}
	}

	#endregion
	/*===================================================
     * UGUI Event Handler
     ===================================================*/
	#region UGUI EVENT HANDLER
	public void OnTapButton()
	{
		// Setting Nothing blocks a second tap while the start animation runs toward GameStart.
		if(status == DanceState.GetReady)
		{
			tapButton.SetActive(false);
			status = DanceState.Nothing;
			OnStartOut();
		}
		else if(status == DanceState.TheEnd && !VoiceManager.I.IsPlaying())
		{
			// At the end, a tap counts only after the last voice finishes.
			tapButton.SetActive(false);
			BattleDataManager.I.BounsData.played_voices = playedVoice.ToArray();
			FadeController.FadeOutApplicationLoadLevel(nextScene);
			nextScene = GameScene.EScene.BattleResult;
			status = DanceState.Nothing;
		}
	}
	#endregion

	void CancelCoroutines()
	{
		// Stops a pending interval so the next round starts at once.
		if(nextGameSchedule != null)
		{
			StopCoroutine(nextGameSchedule);
			nextGameSchedule = null;
		}
		// A flick during the previous scroll skips the rest of it; moveBg is not cleared because
		// the caller assigns a new coroutine straight after.
		if(moveBg != null)
		{
			StopCoroutine(moveBg);
			NextGame(true);
		}
	}

	#region GESTURE EVENT HANDLER

	private void gesture_FlickEvent (int touchNumber, Vector2 start, Vector2 end, float angle)
	{
		// After a timeout the timer is disabled while status stays WaitFlick, so late flicks are
		// ignored.
		if((status == DanceState.WaitFlick && danceTimer.enabled) || status == DanceState.Flicking || status == DanceState.GameInterval)
		{
			if(flickCount == flickGameNum)
			{
				return;
			}
			// The minimum horizontal travel scales with screen width: 20 px on a 480-wide screen,
			// 45 px on 1080.
			float thres = Screen.width * 20.0f / 480.0f;

			UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			// Without a visible guide, the preset bonusResults entry for this round decides; a
			// null array means failure.
			bool isSuccess = userStatus.danceStatus.bonusResults != null && userStatus.danceStatus.bonusResults[flickCount];
			bool hasGuide = guideUI.LeftArrowVisible || guideUI.RightArrowVisible;
			if(end.x - start.x > thres)
			{
				CancelCoroutines();
				StartCoroutine( moveBg = MoveBG(1f) );
				status = DanceState.Flicking;
				if(hasGuide)
				{
					isSuccess = (guideType == GuideType.Right || guideType == GuideType.DevilLeft);
				}
				SoundManager.I.PlaySound( SoundConfig.SE.seu15 );
			}
			if(end.x - start.x < -thres)
			{
				CancelCoroutines();
				StartCoroutine( moveBg = MoveBG(-1f));
				status = DanceState.Flicking;
				if(hasGuide)
				{
					isSuccess = (guideType == GuideType.Left || guideType == GuideType.DevilRight);
				}
				SoundManager.I.PlaySound( SoundConfig.SE.seu15 );
			}
			// Status is also still Flicking here from an earlier flick whose scroll is running.
			if(status == DanceState.Flicking)
			{
				Gameover(isSuccess, false);
			}
		}
	}
	
	#endregion
	#region COROUTINE
	private IEnumerator MoveBG(float dir)
	{
		// The scroll covers 500 units of the loop's width: rowWidth 250 and rowNum 4 give half a
		// loop.
		float backgroundWidth = loopBg.rowWidth * loopBg.rowNum;
		float baseOffset = loopBg.translate.x;
		AnimationCurve curve = AnimationCurve.EaseInOut(0,0,1, 500 * dir / backgroundWidth);
		for(float t=0; t<0.75f; t+= Time.deltaTime)
		{
			yield return null;
			// Eased over 0.75 s and wrapped into 0 to 1 so the offset stays in range.
			loopBg.translate.x = Mathf.Repeat(baseOffset + curve.Evaluate(t/0.75f), 1);
		}
		// A flicked round advances here once the scroll ends.
		NextGame();
		moveBg = null;
	}
	#endregion
	#region TUTORIAL HANDLER

	private void OnFireEvent()
	{
		TutorialEngine.FireEvent( TutorialConfig.ETutorialMessage.bonusChance.ToString() );
	}
	#endregion
	#region ANIMATION EVENT HANDLER
	private void OnClockIn()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayClockGroupInAnime();
		}
	}

	private void OnStartIn()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayStartEffectInAnime();
		}
	}

	private void OnStartOut()
	{
		System.Action callback = GameStart;
		foreach(DanceView dv in danceViews)
		{
			dv.PlayStartEffectOutAnime( callback );
		}
	}

	private void OnCharaLoop()
	{
		foreach(DanceView dv in danceViews)
		{
			dv.PlayCharaLoopAnime();
		}
	}

	private void GameStart()
	{
		// Passed to every DanceView in OnStartOut, so it may arrive more than once; the status
		// check lets only the first call start the game.
		Utility.ASSERT(status == DanceState.Nothing);
		if(status == DanceState.Nothing)
		{
			// Reset per game before any line is played.
			playedVoice = new List<int>();
			NextGameNoInterval();
			ShowBalloon();
			OnCharaLoop();
		}
	}
	private void OnGetReady()
	{
		status = DanceState.GetReady;
		tapButton.SetActive(true);
	}
	private void OnDanceStart()
	{

	}

	private void OnTimeUp()
	{
		danceTimer.StopTimer();
		Gameover( false, true );
		// No scroll coroutine exists after a timeout, so NextGame is scheduled directly.
		this.Schedule(NextGame, timeAfterTimeUp);
	}

	#endregion
	#region FADE PROCESS

	private IEnumerator SceneEndCheck(GameScene.EScene scene)
	{
		// Activation is held back until no fade runs and progress reaches 0.9, where Unity stops
		// loading while activation is disallowed.
		AsyncOperation op = Application.LoadLevelAsync( scene.ToString());
		op.allowSceneActivation = false;
		while(true)
		{
			if (!FadeController.IsExecFade () && op.progress == 0.9f)
			{
				op.allowSceneActivation = true;
				break;
			}
			yield return null;
		}
		yield break;
	}
	#endregion

	#region VoicePlay

	private void playVoice(Serif serif)
	{
		guideUI.SerifText = "[000000]" +(string)serif;
		// Stops any playing voice first, so lines never overlap.
		VoiceManager.I.StopVoice();
		VoiceManager.I.PlayVoice(serif.voice);
		if(!playedVoice.Contains(serif.id))
		{
			playedVoice.Add(serif.id);
		}
	}

	private void playSe(FlickResult.Result result)
	{
		// Miss and any unlisted result keep this default sound.
		SoundConfig.SE sound = SoundConfig.SE.seu21;
		switch(result)
		{
		case FlickResult.Result.Good:
			sound = SoundConfig.SE.seu17;
			break;
		case FlickResult.Result.Great:
			sound = SoundConfig.SE.seu18;
			break;
		case FlickResult.Result.Nice:
			sound = SoundConfig.SE.seu16;
			break;
		default:
			break;
		}
		SoundManager.I.PlaySound( sound );
	}

	#endregion
}
