/*
 * Plays a scripted chat between characters: it fetches character and chat data, loads each
 * character's chat UI bundle, builds one frozen animated row per line, then reveals the rows one
 * by one with their sound, voice and vibration. Control moves through the Subtask states:
 * PreRequest queues two API calls and waits, OnJsonParsed starts bundle loading, and Update waits
 * for the bundles, then the fade, then the header and footer animations before revealing the first
 * row. playNextMessageAnimation advances a shared index into the grid's children and, after the
 * last line, scrolls to the bottom and brings in the back button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女神LIVE会話画面のメインスクリプト
/// </summary>

public class DevilChatController : SceneController
{
	private enum Subtask
	{
		WaitingForAPI,
		LoadingBundle,
		FadingIn,
		HeaderFooterAnimation,
		MessageIn,
		MessageEndReady,
		MessageEnd,
		
		Idle,
	}

	public GameObject messageRight;
	public GameObject messageLeft;
	public GameObject backToHouseButton;
	public UIGrid messageGrid;
	
	private Subtask subtask;
	
	private Animation nextMessageAnimation;
	private int nextMessageIndex;
	
	private AssetUtility assetUtility;
	private Dictionary<int,string> assetUIKeys;
	private Dictionary<int,UIAtlas> atlases;
	
	private float startScrollViewY;

	protected override void Start ()
	{
		base.Start();

		Header header = GetHeader();
		header.SetHelpUrl( WebViewConfig.WEBVIEW_HOUSE_CHAT );

		// BGM再生
		if(DevilChatDataManager.I.devilAndDevil != null && 
		   DevilChatDataManager.I.devilAndDevil.bgmFilename != null)
		{
			SoundManager.I.PlaySound(SoundConfig.BGM.None);
			SoundManager.I.PlayBGM(DevilChatDataManager.I.devilAndDevil.bgmFilename);
		}
	}

	protected override void PreRequest( ApiRequest request )
	{
		request.AddPreRequest( 
		                      "/user/character/get_all", 
		                      null
		                      );
		
		request.AddPreRequest( 
		                      "/chat/boys/get_chat",
		                      new DevilChatDataManager.ChatRead( DevilChatDataManager.I.devilAndDevil.chatID )
		                      );
		
		// Set before base.PreRequest so that OnJsonParsed sees WaitingForAPI and starts loading;
		// loadAssetBundle changes the state at once, so later parses return.
		subtask = Subtask.WaitingForAPI;
		
		base.PreRequest( request );
	}
	
	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();
		if(subtask != Subtask.WaitingForAPI)
		{
			return;
		}
		
		loadAssetBundle();
	}

	private void loadAssetBundle()
	{
		assetUtility = GetComponent<AssetUtility>();
		assetUIKeys = new Dictionary<int, string>();
		// Idle marks all bundles as ready; any character whose load returns a null bundle switches
		// the state to LoadingBundle, so Update polls until every key is done.
		subtask = Subtask.Idle;
		
		foreach(CharacterData characterData in CharacterDataManager.I.AllCharacterDatas)
		{
			AssetBundle bundle;
			assetUIKeys[characterData.id]	   = assetUtility.LoadDevilChatUI(characterData.id,1,out bundle);
			
			if(bundle == null) {
				subtask = Subtask.LoadingBundle;
			}
		}
		
		LoadingIconManager.I.ShowLoadingIconAnime();
		if(subtask == Subtask.Idle) {
			initUI();
		}
	}
	
	private void initUI()
	{
		atlases = new Dictionary<int, UIAtlas>();
		foreach(KeyValuePair<int, string> keyValue in assetUIKeys) {
			AssetBundle bundle = assetUtility.GetAssetBundle(keyValue.Value);
			Utility.ASSERT_MESS(bundle != null, "InValidAccess");
			
			string  path = AssetUtility.CreateExternalSourceCharacterPath(keyValue.Key);
			
			// The atlas name pads the character ID to three digits, e.g. ID 7 gives
			// character007_ui_chat.
			string ui  = string.Format("character{0:D3}_ui_chat",keyValue.Key);
			UIAtlas uiAtlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(bundle, 
			                                                                path, 
			                                                                ui );
			atlases[keyValue.Key] = uiAtlas;
		}

		Transform scrollView = messageGrid.transform.parent;
		// Saved before any scrolling so that CalcScrollToBottom can offset from the scroll view's
		// starting height.
		startScrollViewY = scrollView.localPosition.y;

		// Templates are detached and hidden so they are not grid children; the grid's child
		// indexes must hold only the message rows followed by the back button.
		messageRight.transform.parent = null;
		messageRight.SetActive(false);
		
		messageLeft.transform.parent = null;
		messageLeft.SetActive(false);

		// After each grid reposition the collider is refitted and the back button is attached to
		// the grid again, after the messages.
		messageGrid.onReposition = () => {
			NGUITools.AddWidgetCollider( messageGrid.gameObject );
			messageGrid.AddChild(backToHouseButton.transform);
		};
		
		updateMessageGrid();
		
		FadeController.FadeIn(0.3f);
		subtask = Subtask.FadingIn;
		
		LoadingIconManager.I.HideLoadingIconAnime();
	}
	
	protected override void Update()
	{
		switch(subtask)
		{
		case Subtask.LoadingBundle:
			foreach(KeyValuePair<int, string> keyValue in assetUIKeys)
			{
				if(assetUtility.IsDone(keyValue.Value) == false)
				{
					// Returning leaves Update before base.Update runs, so frames spent waiting in
					// this state and the next two skip the base class update.
					return;
				}
			}
			initUI();
			break;
			
		case Subtask.FadingIn:
			if(FadeController.IsExecFade())
			{
				return;
			}
			StartHeaderAnime();
			StartFooterAnime();
			subtask = Subtask.HeaderFooterAnimation;
			break;
			
		case Subtask.HeaderFooterAnimation:
			if(IsExecHeaderAnime() || IsExecFooterAnime())
			{
				return;
			}
			// SendRequests runs only when SetCurrentChatRead returns true; the reveal starts
			// either way.
			if ( DevilChatDataManager.I.SetCurrentChatRead( apiRequest ) ) {
				// 通信実行
				SendRequests();
			}
			subtask = Subtask.MessageIn;
			
			break;
			
		case Subtask.MessageIn:
			playNextMessageAnimation();
			subtask = Subtask.Idle;
			break;
			
		case Subtask.MessageEndReady:
			subtask = Subtask.MessageEnd;
			GameUtility.FindChildComponent<UILabel>(backToHouseButton, "Label").enabled = true;
			break;
			
		case Subtask.MessageEnd:
			subtask = Subtask.Idle;
			break;
		}
		
		base.Update();
	}
	
	private void updateMessageGrid()
	{
		backToHouseButton.transform.parent = null;
		nextMessageAnimation = null;
		foreach(DevilChatDataManager.ChatMessage chat in DevilChatDataManager.I.devilAndDevil.chat)
		{
			GameObject message = (GameObject)Instantiate( chat.isLeft ? messageLeft : messageRight);
			message.SetActive(true);
			
			Animation messageBoxAnime = message.animation;
			messageBoxAnime.Play();                                    // アニメーションを適応する為に必須

			// Speed 0 freezes each row at the clip's first frame until playNextMessageAnimation
			// sets the speed back to 1.
			AnimationState state = messageBoxAnime[messageBoxAnime.clip.name];
			state.speed = 0.0f;       // アニメーションを停止させる

			if (nextMessageAnimation == null) {
				nextMessageAnimation = message.animation;
			}
			
			UILabel label = message.transform.Find("Balloon/Label").GetComponent<UILabel>();
			label.text = chat.message;
			
			UISprite icon = message.transform.Find("Icon").GetComponent<UISprite>();
			// Each chat's characterID must be a key loaded in initUI, or this dictionary lookup
			// throws.
			icon.atlas = atlases[chat.characterID];
			icon.spriteName = chat.iconFilename;
			
			UISprite balloon = message.transform.Find("Balloon").GetComponent<UISprite>();
			balloon.atlas = atlases[chat.characterID];
			
			// The Tag carries the chat line, so playNextMessageAnimation can find its sound, voice
			// and vibration from the animation's object.
			message.AddComponent<Tag>().message = chat;
			messageGrid.AddChild(message.transform);
		}
		
		messageGrid.Reposition();
	}

	/// <summary>
	/// 戻るボタンが押された時ここへくる
	/// </summary>
	public void onBackToHouseButton()
	{
		HouseStartManager.I.SideType = HouseStartManager.EBootSide.InSide;
		FadeController.loadHouseScene();
	}

	public void playNextMessageAnimation()
	{
		// Example with 3 lines: the calls at index 0, 1 and 2 reveal rows, and the fourth call, at
		// index 3, takes this end branch.
		if(nextMessageIndex == DevilChatDataManager.I.devilAndDevil.chat.Count)
		{
			GameUtility.FindChildComponent<UILabel>(backToHouseButton, "Label").enabled = false;
			NGUITools.AddWidgetCollider( messageGrid.gameObject );
			// The next Update moves from MessageEndReady to MessageEnd and turns the button label
			// back on.
			subtask = Subtask.MessageEndReady;

			// 最後に下にスクロール
			scrollToBottom(true);
			return;
		}
		
		Tag tag = nextMessageAnimation.GetComponent<Tag>();
		if(tag != null && tag.message != null)
		{
			DevilChatDataManager.ChatMessage chat = tag.message;
			
			if(chat.seFilename != null)
			{
				SoundManager.I.PlaySE(chat.seFilename);
			}
			
			if(chat.voiceFilename != null)
			{
				VoiceManager.I.PlayVoice(chat.voiceFilename);
			}
			
			if(chat.vibrate)
			{
				Handheld.Vibrate();
			}
		}
		
		AnimationState state = nextMessageAnimation[nextMessageAnimation.clip.name];
		state.speed = 1.0f;                    // アニメーションを有効化
		nextMessageIndex++;

		CalcScrollToBottom(nextMessageIndex);
		
		// Once the index reaches the chat count this child is not a message row, and the next call
		// takes the end branch before using it.
		Transform nextMessage = messageGrid.GetChild(nextMessageIndex);
		if(nextMessage!=null)
		{
			nextMessageAnimation = nextMessage.animation;
		}
	}

	/// <summary>
	/// 一番下までスクロールする
	/// </summary>
	private void scrollToBottom(bool includeButton) {
		int touchCnt = ((includeButton) ? messageGrid.transform.childCount : (messageGrid.transform.childCount - 1));
		CalcScrollToBottom(touchCnt);
	}

	/// <summary>
	/// 全部を表示させる為の高さを算出する
	/// </summary>
	/// <param name="count">メッセージの数</param>
	private void CalcScrollToBottom(int count) {
		
		// The check uses nextMessageIndex, not count, so nothing scrolls until five rows have been
		// revealed.
		if(nextMessageIndex < 5) {
			return;
		}

		Transform scrollView = messageGrid.transform.parent;
		
		UIPanel panel = scrollView.GetComponent< UIPanel >();
		float panelHeight = panel.height;
		// Example: a cellHeight of 100 and a count of 6 give 600; with a 400 panel and a start Y
		// of 0, the target Y is 600 - 400 + 0 + 25 = 225.
		float cellHeight = messageGrid.cellHeight * count;
		// 下に少し余裕をもたせる
		float movePointY = cellHeight - panelHeight + startScrollViewY + 25;

		if(cellHeight > panelHeight) {
			SpringPanel.Begin ( 
			                   panel.gameObject,
			                   new Vector3( 0, movePointY, 0 ),
			                   5f
			                   );
		}
	}

	/// <summary>
	/// Attached to each instantiated row to pair it with its chat data.
	/// </summary>
	public class Tag : MonoBehaviour
	{
		public DevilChatDataManager.ChatMessage message;
	}
}
