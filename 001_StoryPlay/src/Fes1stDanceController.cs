/*
 * Runs a short flick minigame: once the background, characters and server settings are ready, it
 * plays an intro, waits for a tap, and then runs flickGameNum rounds where the player flicks left
 * or right before a timer runs out. Settings and voice lines come from two pre-requests handled in
 * ProcResponse. Gestures events drive input, DanceTimer events drive guides and time-outs, and
 * animation events drive the intro. Each round ends in Gameover, which scores it. NextGame then
 * either starts another round or stores the totals in Fes1stBattleDataManager and shows the
 * ending, and a final tap loads nextScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[RequireComponent(typeof(Gestures))]
public class Fes1stDanceController : SceneController
{
	private const string API_NAME_BATTLE_API_DANCE_GET_SETTING = "/volwakabayashi/dance/get_setting";
	private const string API_NAME_BATTLE_API_DANCE_GET_SERIF = "/volwakabayashi/dance/get_serif";
	
	[SerializeField]
	private CharaAction charaAction;
	[SerializeField]
	private DanceTimer danceTimer;
	[SerializeField]
	private LoopBg loopBg;
	[SerializeField]
	private TouchEffect touchEffect;
	[SerializeField]
	private GuideUI guideUI;
	[SerializeField]
	private FlickResult flickResult;
	[SerializeField]
	private FinishMessage finishMessage;
	[SerializeField]
	private Animation decoEffect;
	[SerializeField]
	private int flickGameNum = 3;
	[SerializeField]
	private float timeAfterTimeUp = 1.5f;
	[SerializeField]
	private float gameInterval = 2.0f;
	[SerializeField]
	private float flickTimeLimit = 8f;
	[SerializeField] UILabel flickPointLabel;
	[SerializeField] UILabel devilLabel;
	[SerializeField] UILabel angelLabel;
	[SerializeField]
	private Animation[] startAnimations;
	[SerializeField]
	private Fes1stDanceCharaLoader charaLoader;

	[SerializeField]
	private GameObject[] effectLv1 = new GameObject[0];
	[SerializeField]
	private GameObject[] effectLv2 = new GameObject[0];
	[SerializeField]
	private GameObject[] effectLv3 = new GameObject[0];


	/// <summary>
	/// Scene loaded by the final tap; it is reset to Fes1stBattleResult right after use, so a value
	/// set by other code applies to one exit only.
	/// </summary>
	public static GameScene.EScene nextScene = GameScene.EScene.Fes1stBattleResult;

	private DanceView[] danceViews;
	private Gestures gesture;
	/// <summary>
	/// Moves Begin, GetReady (animation event), Nothing (tap), WaitFlick, Flicking, then
	/// GameInterval or Result, and finally TheEnd; input handlers act only in specific states.
	/// </summary>
	private DanceState status;
	private int flickCount;
	private int comboCount;
	private int successCount;
	/// <summary>
	/// Rounds without their own counter still add to comboCount.
	/// </summary>
	private GuideType guideType = GuideType.Nothing;
	private int reward;
	/// <summary>
	/// Probabilities in 0..1 taken from server percentages, for example 25 becomes 0.25.
	/// </summary>
	private float normalGuideRatio;
	private float devilGuideRatio;
	private float guideAppearTime;
	private List<PointData> pointTable;
	private int missPoint;
	private int comboBonus;
	private Serif serifNoGuide, serifLeft, serifRight, serifDevilLeft, serifDevilRight, serifDevilFailed;
	private RandomVoice serifSuccess, serifFailed;
	private Serif serifFinish;
	private Serif serifCongratue;
	/// <summary>
	/// Ids of every line spoken, without duplicates; created in GameStart and stored in the bonus
	/// data at the end.
	/// </summary>
	private List<int> playedVoice;

	public void OnDecoEffect(){
		decoEffect.Play(decoEffect.clip.name);
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Hides every level effect until the first success.
		SetEffectLevel(0);
	}

	protected override void Start()
	{
		base.Start();
		// Every DanceView in the scene mirrors the same animations, so most steps loop over this
		// array.
		danceViews = GameObject.FindObjectsOfType<DanceView>();
		
		gesture = GetComponent<Gestures>();
		gesture.FlickEvent += gesture_FlickEvent;
		gesture.TapEvent += gesture_TapEvent;
		
		// Because this equals flickTimeLimit, NextGameNoInterval shows each guide at the start of
		// the round.
		guideAppearTime = flickTimeLimit;
		status = DanceState.Begin;
		
		if( touchEffect )
			touchEffect.enableEmission = false;

		danceTimer.TimeUpEvent += OnTimeUp;
		danceTimer.SetTime(0);
		danceTimer.GuideEvent += OnGuideEvent;

		// The intro clips start frozen at speed 0; Update releases them once loading and the
		// fade-in are done.
		foreach(var anime in startAnimations) {
			anime[anime.clip.name].speed = 0;
			anime.Play();
		}

		FadeController.FadeOut();
	}
	
	protected override void PreRequest( ApiRequest request )
	{
		base.PreRequest(request);
		
		request.AddPreRequest(API_NAME_BATTLE_API_DANCE_GET_SETTING, null);
		request.AddPreRequest(API_NAME_BATTLE_API_DANCE_GET_SERIF, null);
	}

	protected override bool ProcResponse(ApiRequest.Response response)
	{
		if (API_NAME_BATTLE_API_DANCE_GET_SETTING.Equals(response.method))
		{
			// normal_guide is compared against the same random draw after devil_guide, so it acts
			// as a cumulative threshold (see NextGameNoInterval).
			normalGuideRatio = (int)response.data["normal_guide"] / 100f;
			devilGuideRatio = (int)response.data["devil_guide"] / 100f;
			Utility.JsonToList(pointTable = new List<PointData>(), response.data["point_table"]);
			missPoint = (int)response.data["miss_point"];
			comboBonus = (int)response.data["combo_bonus"];
			return true;
		}
		else if (API_NAME_BATTLE_API_DANCE_GET_SERIF.Equals(response.method)) {
			var data = response.data["serif_list"];

			serifCongratue.SetData(data["congratulate"]);
			serifFinish.SetData(data["finish"]);
			serifLeft.SetData(data["left"]);
			serifRight.SetData(data["right"]);
			serifDevilLeft.SetData(data["devil_left"]);
			serifDevilRight.SetData(data["devil_right"]);
			serifNoGuide.SetData(data["no_guide"]);

			// success and failed each hold two lines; RandomVoice chooses one of them every time
			// it is played.
			serifSuccess.voice1.SetData(data["success"][0]);
			serifSuccess.voice2.SetData(data["success"][1]);
			serifFailed.voice1.SetData(data["failed"][0]);
			serifFailed.voice2.SetData(data["failed"][1]);
			serifDevilFailed.SetData(data["devil_failed"]);
			return true;
		}

		// Any response not handled above goes to the base class.
		return base.ProcResponse(response);
	}

	protected override void Update()
	{
		// Waits until both loaders report ready before fading in. After the fade-in completes, it
		// disables this component so Update stops, and it resumes the frozen intro clips.
		if ((loopBg.GetComponent<DanceBackgroundLoader>().isReady()) && (this.charaLoader.isReady())) {
			if (FadeController.IsFadeOut ()) {
				FadeController.FadeIn (0.3f);
			}
			if (FadeController.IsFadeIn ()) {
				this.enabled = false;
				foreach (var anime in startAnimations) {
					anime[anime.clip.name].speed = 1;
				}
			}
		}
		base.Update();
	}

	private void NextGame()
	{
		// Ends after flickGameNum rounds (default 3). Getting every round right in a row
		// (comboCount equal to flickGameNum) leads to the congratulation ending, and any miss
		// leads to the normal finish.
		if( flickCount == flickGameNum) {
			Fes1stBattleDataManager.I.BounsData.Clear();
			Fes1stBattleDataManager.I.BounsData.isPlayChanceGame = true;
			status = DanceState.Result;
			Fes1stBattleDataManager.I.BounsData.comboCount = comboCount;
			Fes1stBattleDataManager.I.BounsData.reward = reward;
			Fes1stBattleDataManager.I.BounsData.played_voices = playedVoice.ToArray();
			if( comboCount == flickGameNum) {
				this.Schedule( PlayCongratulation, 2.0f );
			}
			else {
				this.Schedule( PlayFinish, 2.0f );
			}
		}
		else {
			status = DanceState.GameInterval;
			this.charaAction.SetEmotion(CharaAction.Emotion.Normal);
			// Sets the state between rounds so flicks and taps are ignored until the next round
			// starts.
			this.Schedule(NextGameNoInterval, gameInterval);
		}
	}

	void PlayCongratulation()
	{
		foreach( DanceView danceView in danceViews) {
			angelLabel.text = reward.ToString();
			danceView.PlayAngelEffectAnime();
			// A DanceView on the finish message's own object is not given the finish-in clip,
			// because PlayFinishAnime animates it.
			if (danceView.gameObject != finishMessage.gameObject) {
				danceView.PlayFinishInAnime();
			}
		}
		finishMessage.PlayFinishAnime (FinishMessage.Result.Congratulation);
		playVoice (serifCongratue);
		// TheEnd lets the next tap leave the scene.
		status = DanceState.TheEnd;
	}

	void PlayFinish()
	{
		foreach( DanceView danceView in danceViews) {
			devilLabel.text = reward.ToString();
			danceView.PlayDevilEffectAnime();
			if (danceView.gameObject != finishMessage.gameObject) {
				danceView.PlayFinishInAnime();
			}
		}
		finishMessage.PlayFinishAnime (FinishMessage.Result.Finish);
		playVoice (serifFinish);
		status = DanceState.TheEnd;
	}

	void NextGameNoInterval()
	{
		status = DanceState.WaitFlick;
		danceTimer.RestartTimer( flickTimeLimit );
		charaAction.StartSpeak(0.33333333f, 3);
		if (touchEffect)
			touchEffect.enableEmission = true;
		
		guideUI.TextVisible = true;
		
		// Without the battle API the first two rounds show no guide, matching Gameover, which
		// counts them as successes.
		if(Fes1stBattleDataManager.I.DontUseBattleAPI ) {
			if( flickCount < 2) {
				guideType = GuideType.Nothing;
			}
			else {
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.Left : GuideType.Right;
			}
		}
		else {
			// One draw picks the guide, for example devil 0.2 and normal 0.7 give 20% devil, 50%
			// normal and 30% none; devil guides also switch the character to its devil emotion.
			float random = UnityEngine.Random.value;
			if( random < devilGuideRatio) {
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.DevilLeft : GuideType.DevilRight;
				charaAction.SetEmotion(CharaAction.Emotion.Devil);
			}
			else if( random < normalGuideRatio) {
				guideType = UnityEngine.Random.value < 0.5f ? GuideType.Left : GuideType.Right;
			}
			else {
				guideType = GuideType.Nothing;
			}
		}
		
		// A shorter appear time would delay the guide through the timer. Otherwise the timer's
		// guide time is pushed past the round's limit and the guide is shown immediately.
		if( guideAppearTime < flickTimeLimit) {
			danceTimer.SetGuideTime(guideAppearTime);
			playVoice (serifNoGuide);
		}
		else {
			danceTimer.SetGuideTime( flickTimeLimit * 2.0f);
			OnGuideEvent();
		}
	}

	void OnGuideEvent()
	{
		// Both arrow flags are read back in gesture_FlickEvent to decide whether the flick
		// direction decides the result.
		guideUI.LeftArrowVisible = guideType == GuideType.DevilLeft || guideType == GuideType.Left;
		guideUI.RightArrowVisible = guideType == GuideType.DevilRight || guideType == GuideType.Right;
		
		switch (guideType) {
		case GuideType.DevilLeft:
			playVoice (serifDevilLeft);
			break;
		case GuideType.DevilRight:
			playVoice (serifDevilRight);
			break;
		case GuideType.Left:
			playVoice (serifLeft);
			break;
		case GuideType.Right:
			playVoice (serifRight);
			break;
		case GuideType.Nothing:
			playVoice (serifNoGuide);
			break;
		}
	}

	void Gameover(bool success, bool isTimeup)
	{
		// In offline mode the first two rounds always count as successes.
		if( Fes1stBattleDataManager.I.DontUseBattleAPI) {
			if(flickCount < 2) {
				success = true;
			}
		}
		
		if( success ) {
			// Scores by the percentage of time left, for example 4 of 8 seconds gives 50, which is
			// looked up in pointTable.
			int point = GetPoint( Mathf.RoundToInt(Mathf.Max(0, danceTimer.LeastTime) * 100 / flickTimeLimit));
			
			charaAction.SetEmotion(CharaAction.Emotion.Smile);
			// The combo count before this success picks the result animation.
			flickResult.PlayResultAnime( (FlickResult.Result)comboCount );
			playVoice (serifSuccess);
			comboCount++;
			successCount++;
			// successCount is not reset on a miss, so the effect level only rises.
			SetEffectLevel(successCount);
			
			// The bonus applies from the second consecutive success onward.
			if( comboCount > 1 ) {
				point += comboBonus;
			}
			reward += point;
			flickPointLabel.text = point.ToString ();
		}
		else {
			flickPointLabel.text = missPoint.ToString ();
			charaAction.SetEmotion(CharaAction.Emotion.Angry);
			flickResult.PlayResultAnime( FlickResult.Result.Miss );
			PlayCharaMissMotion();
			if( !isTimeup && (guideType == GuideType.DevilLeft || guideType == GuideType.DevilRight)) {
				playVoice (serifDevilFailed);
			}
			else {
				playVoice (serifFailed);
			}
			comboCount = 0;
			// missPoint is added to the reward the same way as a success score.
			reward += missPoint;
		}

		if (touchEffect)
			touchEffect.enableEmission = false;
		guideUI.LeftArrowVisible = false;
		guideUI.RightArrowVisible = false;
		guideUI.TextVisible = false;
		flickCount++;
		// Disabling the timer stops further flicks from counting in this round.
		danceTimer.enabled = false;
	}

	int GetPoint( int time)
	{
		// Bounds are inclusive. If no row contains the value, the score is 0.
		int index = pointTable.FindIndex(data => ( (data.min <= time) && (data.max >= time)));
		
		return index != -1 ? pointTable[index].point : 0;
	}

	/// <summary>
	/// Level 0 hides all effects, 1 shows tier one, 2 adds tier two, and 3 or more shows all three.
	/// </summary>
	void SetEffectLevel(int level )
	{
		foreach( var eff in effectLv1) {
			eff.SetActive(level > 0);
		}
		foreach( var eff in effectLv2) {
			eff.SetActive(level > 1);
		}
		foreach( var eff in effectLv3) {
			eff.SetActive(level > 2);
		}
	}

	void PlayCharaMissMotion()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayCharaMissAnime();
		}
	}

	void ShowBalloon()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayBalloonInAnime();
		}
	}

	void HideBalloon()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayBalloonOutAnime();
		}
	}

	void gesture_TapEvent(int touchNumber, Vector2 position)
	{
		// A tap in GetReady starts the games through the intro's out-animation callback, and a tap
		// in TheEnd leaves the scene. Setting Nothing blocks repeat taps.
		if( status == DanceState.GetReady) {
			status = DanceState.Nothing;
			OnStartOut();
		}
		else if (status == DanceState.TheEnd) {
			FadeController.FadeOutApplicationLoadLevel (nextScene, 0.3f, true);
			nextScene = GameScene.EScene.Fes1stBattleResult;
			status = DanceState.Nothing;
		}
	}

	void gesture_FlickEvent(int touchNumber, Vector2 start, Vector2 end, float angle)
	{
		if( status == DanceState.WaitFlick && danceTimer.enabled) {
			// Horizontal distance a flick must pass, scaled from a 480-pixel-wide screen with
			// integer arithmetic, for example 40 pixels at 960 wide.
			float threshold = Screen.width * 20 / 480;
			bool success = false;
			var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			// With no guide shown, the result comes from stored bonusResults for this round, or
			// false when none are stored.
			if (userStatus.danceStatus.bonusResults != null) {
				success = userStatus.danceStatus.bonusResults[flickCount];
			}
			var isGuideFlick = (guideUI.LeftArrowVisible || guideUI.RightArrowVisible);

			if(end.x - start.x > threshold ) {
				StartCoroutine(MoveBG(1));
				status = DanceState.Flicking;
				if (isGuideFlick) {
					// Devil guides reverse the arrow, so a right flick wins on Right or DevilLeft.
					success = (guideType == GuideType.Right || guideType == GuideType.DevilLeft);
				}
			}
			
			if(end.x - start.x < -threshold ) {
				StartCoroutine(MoveBG(-1));
				status = DanceState.Flicking;
				if (isGuideFlick) {
					success = (guideType == GuideType.Left || guideType == GuideType.DevilRight);
				}
			}

			// A flick that stays under the threshold leaves the state as WaitFlick and is ignored.
			if (status == DanceState.Flicking) {
				Gameover(success, false);
			}
		}
	}

	/// <summary>
	/// Scrolls the looping background over 45 fixed-update steps by 480 units of the background
	/// width in dir, keeping translate in 0..1, then moves on to the next round.
	/// </summary>
	IEnumerator MoveBG(float dir)
	{
		const int NumFrame = 45;
		float backgroundWidth = loopBg.rowWidth * loopBg.rowNum;
		
		float @base = loopBg.translate.x;
		AnimationCurve curve = AnimationCurve.EaseInOut( 0, 0, 1, 480 * dir / backgroundWidth);
		var wait = new WaitForFixedUpdate();
		for(int i=0; i<NumFrame; ) {
			yield return wait;
			float t = curve.Evaluate( ++i / (float)NumFrame );
			loopBg.translate.x = Mathf.Repeat(@base + t, 1);
		}
		
		NextGame();
	}

	#region animation events
	void OnFireEvent()
	{
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.bonusChance.ToString());
	}

	void OnClockIn()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayClockGroupInAnime();
		}
	}

	void OnStartIn()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayStartEffectInAnime();
		}
	}

	void OnStartOut()
	{
		Action callback = GameStart;
		foreach( DanceView danceView in danceViews) {
			danceView.PlayStartEffectOutAnime(callback);
		}
	}

	void OnCharaLoop()
	{
		foreach( DanceView danceView in danceViews) {
			danceView.PlayCharaLoopAnime();
		}
	}

	void GameStart()
	{
		// Runs only after a tap in GetReady has set Nothing; this also creates the list that
		// playVoice needs.
		Utility.ASSERT(status == DanceState.Nothing);
		if( status == DanceState.Nothing) {
			playedVoice = new List<int>();
			NextGameNoInterval();
			ShowBalloon();
			OnCharaLoop();
		}
	}


	void OnGetReady()
	{
		status = DanceState.GetReady;
	}

	void OnDanceStart()
	{ }

	void OnTimeUp()
	{
		// Counts a time-out as a miss. NextGame is scheduled here because no background move
		// follows to call it.
		Gameover(false, true);
		this.Schedule(NextGame, timeAfterTimeUp);
	}

	#endregion


	/// <summary>
	/// Loads the scene in the background and holds activation until no fade is running and progress
	/// reaches 0.9, Unity's value for a finished load awaiting activation.
	/// </summary>
	IEnumerator SceneEndCheck(GameScene.EScene scene)
	{
		var op = Application.LoadLevelAsync (scene.ToString ());
		op.allowSceneActivation = false;
		while ( true) {
			if (!FadeController.IsExecFade () && (op.progress == 0.9f)) {
				op.allowSceneActivation = true;
				break;
			}
			yield return null;
		}
	}

	void playVoice(Serif serif)
	{
		// Shows the line's text via the implicit string conversion and plays its voice;
		// playedVoice must already exist.
		guideUI.SerifText = (string)serif;
		VoiceManager.I.PlayVoice (serif.voice);
		if (!playedVoice.Contains (serif.id)) {
			playedVoice.Add (serif.id);
		}
	}
	
	/// <summary>
	/// Inclusive range of remaining-time percentage and the score it gives.
	/// </summary>
	class PointData
	{
		public int max;
		public int min;
		public int point;
	}
	enum DanceState
	{
		Begin,
		Nothing,
		GetReady,
		WaitFlick,
		Flicking,
		Result,
		GameInterval,
		TheEnd,
	}
	
	enum GuideType
	{
		Nothing,
		Left,
		Right,
		DevilLeft,
		DevilRight,
	}
	
	struct Serif
	{
		public int id;
		public string text;
		public string voice;
		public void SetData(LitJson.JsonData data) {
			// Reads the album id, text and file name from one JSON entry and throws if the id is
			// not an integer.
			id = int.Parse (data["m_voice_album_id"].ToString());
			text = data["serif"].ToString();
			voice = data["voice_file_name"].ToString();
		}
		public static implicit operator string(Serif serif)
		{
			return serif.text;
		}
	}
	
	struct RandomVoice
	{
		public Serif voice1, voice2;
		public static implicit operator Serif(RandomVoice voice)
		{
			// Each conversion draws anew, so repeated plays alternate at random between the two
			// lines.
			return UnityEngine.Random.value < 0.5f ? voice.voice1 : voice.voice2;
		}
	}
}
