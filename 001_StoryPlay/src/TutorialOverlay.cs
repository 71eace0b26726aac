/*
 * Runs one tutorial step on screen: a run of speaker bubbles, a highlighted button the player must
 * tap, or both. StartOverlay sets the step up, stopping time if asked. Each OnTouch first advances
 * the bubbles, then waits for the tap on the TutorialBlocker target, and finally restores time,
 * destroys this object and calls the end callback. A countdown in unscaled time, so it still runs
 * while paused, swallows early touches.
 */
using UnityEngine;

public class TutorialOverlay : MonoBehaviour
{
	[SerializeField]
	private GameObject		screenCollider;
	
	[SerializeField]
	private Transform		overlayRoot;
	
	[SerializeField]
	private UICamera		forceTapper;
	
	private TutorialBlocker blocker;
	private Object			overlayResource;
	/// <summary>
	/// The instantiated bubble prefab; overlayResource stays set only while messages remain, which
	/// is how OnTouch tells advancing from removing.
	/// </summary>
	private Transform		overlay;
	private string[]		type;
	private string[]		message;
	private Vector2[]		position;
	private int				messageCount;
	[System.NonSerialized]
	public float			untouchableTime = 0f;
	private float			untouchableCount = 0f;
	private System.Action	end;
	
	private void Awake()
	{
		blocker = GetComponent<TutorialBlocker>();
		blocker.enabled = false;
	}
	
	private void Update()
	{
		ResettingDepth();
		untouchableCount -= Time.unscaledDeltaTime;
		if(untouchableCount <= 0f)
		{
			enabled = false;
			// When the countdown ends with no bubbles left, normal speed and a blocker target set,
			// forceTapper is switched on so the target can be tapped.
			if(!overlay && Time.timeScale == 1f && blocker.GetTarget() && !forceTapper.enabled)
			{
				forceTapper.enabled = true;
			}
		}
	}
	
	public void OnTouch()
	{
		if(untouchableCount > 0f)
		{
			return;
		}

		if(overlay)
		{
			if(overlayResource)
			{
				NextMessage();
				// A 0.15 s pause between bubbles stops a fast double tap from skipping one.
				untouchableCount = 0.15f;
				enabled = true;
				return;
			}
			else
			{
				GameObject.Destroy(overlay.gameObject);
				overlay = null;
			}
		}
		
		// 一歩前進（止）
		if(blocker.GetTarget())
		{
			if(forceTapper.enabled == false)
				forceTapper.enabled = true;
			return;
		}
		if(Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
		}
		
		GameObject.Destroy(gameObject);
		Resources.UnloadUnusedAssets();
		
		if(end != null)
			end();
	}
	
	private void NextMessage()
	{
		Transform before = overlay.transform;
		Transform beforeChild = before.FindChild(type[messageCount]);
		Transform afterChild;
		
		// 同じTypeが続く場合は何もしない
		if((messageCount > 0) && (type[messageCount] != type[messageCount - 1]))
		{
			afterChild = before.FindChild(type[messageCount - 1]);
			afterChild.gameObject.SetActive(false);
		}
		beforeChild.gameObject.SetActive(true);

		// While time is stopped, the bubble's AnimationState is handed to an UpdateUnscale
		// component, which is added if absent.
		if(Time.timeScale == 0f)
		{
			UpdateUnscale updateCount = gameObject.GetComponent<UpdateUnscale>();
			if( updateCount == null )
			{
				updateCount = gameObject.AddComponent<UpdateUnscale>();
			}
			AnimationState animState = beforeChild.animation[beforeChild.animation.clip.name];
			updateCount.updateAnime = animState;
		}
		
		before.localPosition = position[messageCount];
		Transform messageTransform = Utility.FindChildRecursive(beforeChild, "message");
		if(messageTransform)
		{
			UILabel label = messageTransform.GetComponent<UILabel>();
			if(label)
			{
				label.text = message[messageCount];
			}
		}
		
		++messageCount;
		if(type.Length <= messageCount)
		{
			overlayResource = null;
		}
	}
	
	private void ResettingDepth()
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Shifts every child panel by the same amount so this panel lands one above
		// GetMaxPanelDepth: with a max of 40 and its own depth 10, all panels get +31.
		int diffDepth = UIUtility.GetMaxPanelDepth() + 1 - panel.depth;
		
		System.Array.ForEach(
				panel.gameObject.GetComponentsInChildren<UIPanel>(true),
				p => p.depth += diffDepth); 
	}
	
	public void StartOverlay(
			string[]		speakers,
			string[]		messages,
			Vector2[]		positions,
			bool			stopTheWorld,
			GameObject		tapButton,
			Vector2			position = default(Vector2),
			float			rotation = 0f,
			System.Action	end = null)
	{
		untouchableCount = untouchableTime;
		enabled = true;
		this.end = end;
		// 加速イベントが発生する場合は減速しておく
		if(stopTheWorld)
		{
			Time.timeScale = 0f;
		}
		// 台詞チュートリアル
		if(speakers != null && speakers.Length > 0)
		{
			overlayResource = Resources.Load("TutorialOverlay");
			overlay = ((GameObject)Instantiate(overlayResource)).transform;
			overlay.parent = overlayRoot;
			overlay.localPosition = Vector3.zero;
			overlay.localScale = Vector3.one;
			overlay.localRotation = Quaternion.identity;
			
			type = speakers;
			message = messages;
			this.position = positions;
			messageCount = 0;

			NextMessage();
		}
		// ボタンチュートリアル
		if(tapButton != null)
		{
			blocker.OnClickTarget += OnTouch;
			blocker.SetTarget(tapButton, position, rotation);
			bool overlayExists = (overlay != null);
			// While bubbles are showing, the target stays untappable and the countdown is kept;
			// with no bubbles it becomes tappable at once.
			forceTapper.enabled = !overlayExists;
			if(!overlayExists)
			{
				untouchableCount = 0f;
			}
		}
		ResettingDepth();
	}
}
