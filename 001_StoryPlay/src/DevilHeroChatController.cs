/*
 * Runs the heroine chat scene as a state machine stepped by Update. After the server returns the
 * characters and the chat, per-character chat UI bundles are loaded and turned into atlases. The
 * messages are instantiated as paused balloon animations in a grid, and the scene fades in and
 * plays the header and footer animations. Messages then reveal one per call to
 * playNextMessageAnimation. The player opens the answer panel, picks an option and sends it. The
 * reply is split into parts, shown one tap at a time, and the last part adds the back-to-house
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region DevilHeroChatController

public class DevilHeroChatController : SceneController
{
	/// <summary>
	/// Update acts on the current value: WaitingForAPI until parsing, LoadingBundle while bundles
	/// load, then FadingIn, HeaderFooterAnimation, MessageIn and Idle; OpenClosePanel while the
	/// answer panel animates.
	/// </summary>
	private enum Subtask
	{
		WaitingForAPI,
		LoadingBundle,
		FadingIn,
		HeaderFooterAnimation,
		MessageIn,
		OpenClosePanel,
		Idle,
	}
	
	/// <summary>
	/// Attached to each instantiated balloon so the reveal step can find that message's sound,
	/// voice and vibration settings.
	/// </summary>
	public class Tag : MonoBehaviour
	{
		public DevilChatDataManager.ChatMessage message;
	}
	
	public GameObject messageRight = null;
	public GameObject messageLeft = null;
	public GameObject backToHouseButton = null;
	public UIGrid messageGrid = null;
	public UILabel inputBoxLabel = null;
	public GameObject[] optionButtons = null;
	public GameObject[] optionSelectButtons = null;
	public UnityEngine.Animation openClosePanelAnimation = null;
	public GameObject tapIcon = null;

	/// <summary>
	/// True from sending a reply until its response is handled; onSend ignores taps during that
	/// time.
	/// </summary>
	private bool IsConnect
	{
		get;
		set;
	}

	// member
	private Subtask subtask = Subtask.WaitingForAPI;
	/// <summary>
	/// Frozen animation of the balloon that the next reveal will start.
	/// </summary>
	private UnityEngine.Animation nextMessageAnimation = null;
	/// <summary>
	/// Count of revealed balloons; all balloons are shown when it equals messageAnimeCount.
	/// </summary>
	private int nextMessageIndex = 0;
	/// <summary>
	/// -1 means no answer option is selected.
	/// </summary>
	private int selectedResponse = -1;
	private bool isPanelOpen = false;
	/// <summary>
	/// Scroll view's starting height, recorded in initUI and used as the baseline for scroll
	/// targets.
	/// </summary>
	private float startScrollViewY;
	private AssetUtility assetUtility = null;
	/// <summary>
	/// Character id to bundle key, filled in loadAssetBundle and used to build the atlases.
	/// </summary>
	private Dictionary<int, string> assetUIKeys = null;
	private Dictionary<int, UIAtlas> atlases = null;
	private ApiRequest replyRequest = null;
	private int messageAnimeCount = 0;
	/// <summary>
	/// Set once a reply is sent. Afterwards onSend advances through the reply parts and
	/// checkAutoOpen stops toggling the panel.
	/// </summary>
	private bool lockResponsePanel = false;
	/// <summary>
	/// Null until a reply arrives; each queued part is shown in one step.
	/// </summary>
	private Queue<List<DevilChatDataManager.ChatMessage>> chatParts = null;
	/// <summary>
	/// Last balloon animation started; onSend waits until it stops playing.
	/// </summary>
	private UnityEngine.Animation nowAnimation = null;

	protected override void Start()
	{
		base.Start();

		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE_CHAT_HEROIE);
		if (DevilChatDataManager.I.devilAndHero != null)
		{
			if (DevilChatDataManager.I.devilAndHero.bgmFilename != null)
			{
				SoundManager.I.PlaySound(SoundConfig.BGM.None);
				SoundManager.I.PlayBGM(DevilChatDataManager.I.devilAndHero.bgmFilename);
			}
		}
	}

	protected override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest("/user/character/get_all", null);
		// Reads devilAndHero.chatID, so the heroine session must already exist when this scene
		// issues its requests.
		request.AddPreRequest("/chat/heroine/get_chat", new DevilChatDataManager.ChatRead(DevilChatDataManager.I.devilAndHero.chatID));

		subtask = Subtask.WaitingForAPI;
		base.PreRequest(request);
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();

		// Only the parse that follows the scene's own requests starts loading; later parses, such
		// as the reply, do not reload bundles.
		if (subtask != Subtask.WaitingForAPI) {
			return;
		}

		loadAssetBundle();
	}

	private void loadAssetBundle()
	{
		assetUtility = GetComponent<AssetUtility>();
		assetUIKeys = new Dictionary<int, string>();

		// Load UI data from AssetBundle
		subtask = Subtask.Idle;
		foreach (var charData in CharacterDataManager.I.AllCharacterDatas) {
			UnityEngine.AssetBundle bundle = null;
			assetUIKeys[charData.id] = assetUtility.LoadDevilChatUI(charData.id, 1, out bundle);
			if (bundle == null) {
				subtask = Subtask.LoadingBundle;
			}
		}

		if (subtask == Subtask.Idle) {
			// チャット開始のイベント通知
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.devilChat.ToString());

			initUI();
		}
	}

	protected override void Update()
	{
		switch (subtask) {
		case Subtask.LoadingBundle:
			// Waits frame by frame until every bundle key reports done.
			foreach (var i in assetUIKeys) {
				if (!assetUtility.IsDone(i.Value)) {
					return;
				}
			}
			
			// チャット開始のイベント通知
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.devilChat.ToString());
			
			initUI();
			break;

		case Subtask.FadingIn:
			if (FadeController.IsExecFade()) {
				return;
			}
			StartHeaderAnime();
			StartFooterAnime();
			subtask = Subtask.HeaderFooterAnimation;
			break;

		case Subtask.HeaderFooterAnimation:
			if (IsExecHeaderAnime() || IsExecFooterAnime()) {
				return;
			}
			subtask = Subtask.MessageIn;
			break;

		case Subtask.MessageIn:
			playNextMessageAnimation();
			subtask = Subtask.Idle;
			break;

		case Subtask.OpenClosePanel:
			// Keeps the list pinned to the bottom while the panel animates; with the panel open
			// the last child is left out of the height.
			scrollToBottom(!isPanelOpen);
			if (openClosePanelAnimation.isPlaying) {
				return;
			}
			subtask = Subtask.Idle;
			break;
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Builds one atlas per character from its bundle; for character id 5 the asset name is
	/// character005_ui_chat. It then lays out the initial chat without a back button, fills the
	/// option labels and starts the fade-in.
	/// </summary>
	private void initUI()
	{
		atlases = new Dictionary<int, UIAtlas>();
		foreach (var i in assetUIKeys)
		{
			UnityEngine.AssetBundle bundle = assetUtility.GetAssetBundle(i.Value);
			Utility.ASSERT_MESS(bundle != null, "InValidAccess");

			string assetPath       = AssetUtility.CreateExternalSourceCharacterPath(i.Key);
			string uiAssetFileName = string.Format("character{0:D3}_ui_chat", i.Key);
			UIAtlas atlas          = AssetBundleUtility.LoadUIAtlasFromAssetBundle(bundle, assetPath, uiAssetFileName);
			atlases[i.Key] = atlas;
		}

		Transform scrollView = messageGrid.transform.parent;
		startScrollViewY = scrollView.localPosition.y;

		// 貼り付きを防ぐため親から削除
		messageRight.transform.parent = null;
		messageRight.SetActive(false);
		messageLeft.transform.parent = null;
		messageLeft.SetActive(false);

		messageGrid.onReposition = () => {
			// Resizes the grid's collider to its new content after each layout pass so drags keep
			// working over all balloons.
			NGUITools.AddWidgetCollider(messageGrid.gameObject);
		};

		// A finished drag decides whether the answer panel should open or close.
		messageGrid.transform.parent.GetComponent<UIScrollView>().onDragFinished = checkAutoOpen;
		inputBoxLabel.text = string.Empty;
		
		messageAnimeCount = 0;
		updateMessageGrid(DevilChatDataManager.I.devilAndHero.chat, false);
		updateSelectionButtons();
		tapIcon.SetActive(false);
		
		FadeController.FadeIn(0.3f);
		subtask = Subtask.FadingIn;
	}

	/// <summary>
	/// gridHeight is the cell height times the child count, and -clipOffset.y is how far the list
	/// has scrolled. With cells of 100, 10 children and a 600 panel, the panel opens once the
	/// scroll passes 375 (1000 - 600 - 25) and closes when the scroll drops below 250 (1000 - 600 -
	/// 150). The gap keeps it from flickering.
	/// </summary>
	private void checkAutoOpen()
	{
		if (openClosePanelAnimation.isPlaying || lockResponsePanel) {
			return;
		}

		UIPanel panel = messageGrid.transform.parent.GetComponent<UIPanel>();
		float gridHeight = messageGrid.cellHeight * messageGrid.GetChildList().Count;
		if (isPanelOpen) {
			// Try Close
			if (gridHeight - panel.height - 150.0f > -panel.clipOffset.y) {
				subtask = Subtask.OpenClosePanel;
				openClosePanelAnimation.Play("CloseStampPanel");
				isPanelOpen = false;
			}
		} else {
			// Try Open
			if (gridHeight - panel.height - 25.0f < -panel.clipOffset.y) {
				subtask = Subtask.OpenClosePanel;
				openClosePanelAnimation.Play("OpenStampPanel");
				isPanelOpen = true;
			}
		}
	}
	
	/// <summary>
	/// Each message becomes a copy of the left or right template whose animation is started and
	/// frozen at speed 0, waiting for its reveal. Character 0 shows the avatar icon; any other
	/// character needs an atlas in atlases. Setting MessageIn makes Update reveal the first new
	/// balloon on the next frame.
	/// </summary>
	private void updateMessageGrid(List<DevilChatDataManager.ChatMessage> chat, bool addBackButton)
	{
		messageAnimeCount += chat.Count;

		// 貼り付きを防ぐため親から削除
		backToHouseButton.transform.parent = null;
		backToHouseButton.SetActive(false);

		// Cleared so the first balloon of this batch becomes the next one to reveal.
		nextMessageAnimation = null;
		foreach (DevilChatDataManager.ChatMessage message in chat) {
			var prefab = message.isLeft ? messageLeft : messageRight;
			GameObject go = (GameObject)Instantiate(prefab);
			go.SetActive(true);
			
			UnityEngine.Animation anim = go.animation;
			anim.Play();
			anim[anim.clip.name].speed = 0.0f;
			if (nextMessageAnimation == null) {
				nextMessageAnimation = go.animation;
			}

			UILabel text = go.transform.Find("Balloon/Label").GetComponent<UILabel>();
			text.text = message.message;

			UISprite back = go.transform.Find("Balloon").GetComponent<UISprite>();
			UISprite icon = go.transform.Find("Icon").GetComponent<UISprite>();
			AvatarIconController avatar = go.transform.Find("AvatarIcon").GetComponent<AvatarIconController>();
			if (message.characterID != 0) {
				icon.atlas = atlases[message.characterID];
				icon.spriteName = message.iconFilename;
				icon.enabled = true;
				avatar.enabled = false;

				back.atlas = atlases[message.characterID];
			} else {
				icon.enabled = false;
				avatar.enabled = true;
				avatar.load();
			}

			go.AddComponent<Tag>().message = message;
			messageGrid.AddChild(go.transform);
		}
		// The last part puts the back button after the final balloon, shows any gacha points won
		// and hides the answer panel.
		if (addBackButton) {
			messageGrid.AddChild(backToHouseButton.transform);
			backToHouseButton.SetActive(true);

			if (DevilChatDataManager.I.devilAndHero.gachaPoints > 0) {
				showChatPtGetPopup(DevilChatDataManager.I.devilAndHero.gachaPoints);
			}
			openClosePanelAnimation.Play("HideStampPanel");
		}
		messageGrid.Reposition();

		subtask = Subtask.MessageIn;
	}

	/// <summary>
	/// Needs at least as many answers as option buttons. Both the plain and the highlighted button
	/// of each option get the answer text, and the highlighted ones start hidden.
	/// </summary>
	private void updateSelectionButtons()
	{
		for (int i = 0; i < optionButtons.Length; i++) {
			UILabel label = GameUtility.FindChildComponent<UILabel>(optionButtons[i], "Label");
			label.text = DevilChatDataManager.I.devilAndHero.answers[i].message;

			UILabel selectOptionslabel = GameUtility.FindChildComponent<UILabel>(optionSelectButtons[i], "Label");
			selectOptionslabel.text = DevilChatDataManager.I.devilAndHero.answers[i].message;
			optionSelectButtons[i].SetActive(false);
		}
	}
	
	private void scrollToBottom(bool includeButton)
	{
		int count = messageGrid.transform.childCount;
		if (!includeButton) {
			count -= 1;
		}
		CalcScrollToBottom(count);
	}

	/// <summary>
	/// Does nothing until five balloons are revealed. With cells of 100, a count of 8, a panel of
	/// 600 and a start height of -50, the target is 800 - 600 - 50 + 25 = 175. The list springs
	/// there only when the grid is taller than the panel.
	/// </summary>
	private void CalcScrollToBottom(int count)
	{
		if (nextMessageIndex < 5) {
			return;
		}

		UIPanel panel = messageGrid.transform.parent.GetComponent<UIPanel>();
		float panelHeight = panel.height;
		float gridHeight = messageGrid.cellHeight * count;
		float value = gridHeight - panelHeight + startScrollViewY + 25.0f;
		if (gridHeight > panelHeight) {
			SpringPanel.Begin(
				panel.gameObject,
				new Vector3(0.0f, value, 0.0f),
				5.0f
				);
		}
	}

	/// <summary>
	/// Shows the chosen answer in the input box; the chosen option swaps to its highlighted button,
	/// and every other option shows its plain one.
	/// </summary>
	private void displayResponse(int selected)
	{
		selectedResponse = selected;
		inputBoxLabel.text = DevilChatDataManager.I.devilAndHero.answers[selectedResponse].message;
		tapIcon.SetActive(true);
		for (int i = 0, count = optionButtons.Length; i < count; ++i) {
			var optionFlag = false;
			var SelectFlag = false;
			if( i == selected ) {
				optionFlag = true;
			} else {
				SelectFlag = true;
			}
			optionButtons[i].SetActive( SelectFlag );
			optionSelectButtons[i].SetActive( optionFlag );
		}
	}
	
	public void onBackToHouseButton()
	{
		HouseStartManager.I.SideType = HouseStartManager.EBootSide.InSide;
		FadeController.loadHouseScene();
	}
	
	/// <summary>
	/// When every balloon is shown, the next step depends on the reply state. Before a reply it
	/// checks the panel; mid-reply it previews the next part's first line with the tap icon; after
	/// the last part it scrolls to include the back button. Otherwise it plays the balloon's
	/// effects, unfreezes it and advances.
	/// </summary>
	public void playNextMessageAnimation()
	{
		if (nextMessageIndex == messageAnimeCount) {
			NGUITools.AddWidgetCollider(messageGrid.gameObject);
			
			if (chatParts == null) {
				checkAutoOpen();
			} else if (chatParts.Count > 0) {
				inputBoxLabel.text = chatParts.Peek()[0].message;
				tapIcon.SetActive(true);
			} else {
				scrollToBottom(true);
			}
			return;
		}
		
		var tag = nextMessageAnimation.GetComponent<Tag>();
		if (tag != null && tag.message != null) {
			var message = tag.message;
			if (message.seFilename != null) {
				SoundManager.I.PlaySE(message.seFilename);
			}
			if (message.voiceFilename != null) {
				VoiceManager.I.PlayVoice(message.voiceFilename);
			}
			if (message.vibrate) {
				Handheld.Vibrate();
			}
		}
		
		nextMessageAnimation[nextMessageAnimation.clip.name].speed = 1.0f;
		nextMessageIndex++;
		CalcScrollToBottom(nextMessageIndex);
		nowAnimation = nextMessageAnimation;

		// Grid children are added in reveal order, so the child at the new count is the next
		// balloon.
		Transform nextChild = messageGrid.GetChild(nextMessageIndex);
		if (nextChild != null) {
			nextMessageAnimation = nextChild.animation;
		}
	}
	
	public void onOptionA()
	{
		displayResponse(0);
	}
	
	public void onOptionB()
	{
		displayResponse(1);
	}
	
	public void onOptionC()
	{
		displayResponse(2);
	}
	
	/// <summary>
	/// After a reply, each tap clears the input box and dequeues the next part; only the final part
	/// gets the back button. Before a reply, a tap on the closed panel opens it and clears the
	/// selection. A tap on the open panel with a selected answer plays its sound and sends the
	/// reply.
	/// </summary>
	public void onSend()
	{
		if (IsConnect) return;
		if ((nowAnimation != null) && nowAnimation.isPlaying) return;

		tapIcon.SetActive(false);
		
		if (lockResponsePanel && (chatParts != null)) {
			inputBoxLabel.text = string.Empty;
			if (chatParts.Count > 0) {
				updateMessageGrid(chatParts.Dequeue(), chatParts.Count == 0);
			}
			return;
		} else {
			subtask = Subtask.OpenClosePanel;
			if (isPanelOpen) {
				// Select Response
				if (selectedResponse == -1) {
					return;
				}
				inputBoxLabel.text = string.Empty;

				// Play response sound
				SoundConfig.SE se = DevilChatDataManager.I.GetSeId(selectedResponse);
				SoundManager.I.PlaySound(se);
				
				if (DevilChatDataManager.I.SendChatResponse(apiRequest, selectedResponse)) {
					// The handler is added only when a reply was actually queued; it removes
					// itself after processing.
					apiRequest.ResultReceived += replyRequest_ResultReceived;
					SendRequests();
					
					// IsConnect blocks taps until the response fills chatParts, so the locked
					// branch never sees a null queue.
					lockResponsePanel = true;
					IsConnect = true;
				}
			} else {
				// Open
				selectedResponse = -1;
				openClosePanelAnimation.Play("OpenStampPanel");
				isPanelOpen = true;
			}
		}
	}
	
	/// <summary>
	/// Handles only the reply call's response. It stores the reply, closes the panel, splits the
	/// reply messages into parts and shows the first part immediately.
	/// </summary>
	IEnumerator replyRequest_ResultReceived(ApiRequest.ReceiveEvent evt)
	{
		if (!evt.Success) {
			yield break;
		}

		foreach (var response in evt) {
			if (!("/chat/heroine/reply").Equals(response.method)) {
				continue;
			}
			
			DevilChatDataManager.I.SetHeroReplyData(response.data);
			
			apiRequest.ResultReceived -= replyRequest_ResultReceived;
			
			openClosePanelAnimation.Play("CloseStampPanel");
			isPanelOpen = false;
			
			chatParts = new Queue<List<DevilChatDataManager.ChatMessage>>();
			List<DevilChatDataManager.ChatMessage> part = new List<DevilChatDataManager.ChatMessage>();
			foreach (var msg in DevilChatDataManager.I.devilAndHero.heroReplyChat) {
				// Every right-side message starts a new part: left, right, left, left, right
				// becomes [left], [right, left, left], [right].
				if (!msg.isLeft) {
					if (part.Count > 0) chatParts.Enqueue(part);
					part = new List<DevilChatDataManager.ChatMessage>();
				}
				part.Add(msg);
			}
			if (part.Count > 0) chatParts.Enqueue(part);
			// A reply with a single part gets the back button right away.
			updateMessageGrid(chatParts.Dequeue(), chatParts.Count == 0);
			IsConnect = false;
			break;
		}
		yield break;
	}

	//endregion

	//region Popups

	private void showChatPtGetPopup(int points)
	{
		PopupUtility.ShowAutoPopup("PointGet", 
		                           string.Format("[000000]ガチャPを[-][E20065]{0}[-][000000]ＧＥＴしました！[-]", points),
		                           18, 70, null);

	}

	//endregion
}
#endregion
