/*
 * Puts tutorial finger pointers over an object found by name, makes them follow it, and moves on
 * when it is tapped. The parameterised Start only stores the settings, and Update keeps calling
 * GameObject.Find while no target is held. Once one exists, Initialize makes one AgentFinger for
 * the target, or one for each direct child the callback accepts, after optional scroll centering
 * and clip copying. Each frame the panel depth is raised, agents are updated and dead ones
 * dropped. When none remain, a repeating instance initializes again; otherwise it fires endEvent
 * and destroys itself. Each agent hooks its target's click and fires an event named after the
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialAgentFinger : MonoBehaviour {
	public GameObject					finger;
	
	private bool						IsRun { get; set; }
	private bool						IsStartPositionLock { get; set; }
	private bool						IsRepeat { get; set; }
	private bool						IsChildAll { get; set; }
	private bool						IsCenterOn { get; set; }
	private bool						IsClipOn { get; set; }
	
	/// <summary>
	/// x and y are the finger's offset from the target and z holds r. Chaser adds r to the
	/// position's z, and AgentFinger also uses it as the finger's rotation in degrees.
	/// </summary>
	private Vector3						targetLocalTransfrom					= new Vector3();
	private string						targetGameObjectName					= null;
	private GameObject					targetGameObject						= null;
	/// <summary>
	/// Called for every direct child when IsChildAll is set, with no null check, so it must be
	/// given whenever childAll is true.
	/// </summary>
	private System.Func<GameObject, bool> childCheckCb							= null;
	private List<AgentFinger>			fingerList								= new List<AgentFinger>();
	private string						endEvent								= null;

	protected void Start() {
	}

	protected void Update() {
		if(targetGameObject == null && CheckTarget()) {
			Initialize();
		}
		if(!IsRun) { return; }

		// 親の深さを再計算
		ResettingDepth();

		fingerList.ForEach(agent => {
			agent.Update(IsStartPositionLock);
		});

		// Dead agents are dropped only after all agents have updated, so an agent that dies this
		// frame is gone before the count check below.
		fingerList.RemoveAll(agent => agent.IsDie);

		// 表示対象が無くなったら削除確定
		if( fingerList.Count == 0 )
		{
			if( IsRepeat )
			{
				// With repeat set, Initialize runs again on the same cached target, so the fingers
				// come back after every tap; a destroyed target is searched for again by name.
				if( targetGameObject != null )
				{
					Initialize();
				}
				else
				{
					IsRun = false;
				}
			}
			else
			{
				// endEvent fires only when not repeating, once the last finger has died.
				if (endEvent != null)
				{
					TutorialEngine.FireEvent(endEvent);
				}

				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Only records settings; fingers appear on a later Update, once an object with this name
	/// exists. For example, Start(10, -20, 45, "BtnOk") gives a finger rotated 45 degrees, offset
	/// (10, -20) from the target.
	/// </summary>
	public void Start(
		int x, int y, int r, 
		string targetGameObjectName, 
		bool startPositionLock = false, 
		bool clipOn = false,
		bool centerOn = false,
		string endEvent = null,
		bool childAll   = false,
		System.Func<GameObject, bool> childCheckCb = null,
		bool repeat = false
	) {
		targetLocalTransfrom.Set(x, y, r);
		this.targetGameObjectName	= targetGameObjectName;
		IsStartPositionLock         = startPositionLock;
		IsClipOn                    = clipOn;
		IsCenterOn                  = centerOn;
		IsChildAll                  = childAll;
		this.childCheckCb           = childCheckCb;
		IsRepeat					= repeat;
		this.endEvent				= endEvent;
	}

	/// <summary>
	/// Needs targetGameObject to be set. With childAll only direct children are examined, not
	/// deeper descendants.
	/// </summary>
	void Initialize() {
		if (IsChildAll)
		{
			int count = targetGameObject.transform.childCount;
			for (int i=0;i<count;i++)
			{
				var child = targetGameObject.transform.GetChild(i).gameObject;
				if (childCheckCb(child))
				{
					if (IsCenterOn)
					{
						ScrollCenterOn(child);
					}
					if (IsClipOn) {
						ClipOn(child);
					}

					CreateFinger(child);
				}
			}
		}
		else
		{
			if( IsCenterOn )
			{
				ScrollCenterOn(targetGameObject);
			}
			if (IsClipOn) {
				ClipOn(targetGameObject);
			}

			CreateFinger(targetGameObject);
		}

		// If no child passes the check, fingerList stays empty and the next Update treats the step
		// as done at once, or initializes again when repeating.
		IsRun = true;
	}
	
	bool CheckTarget() {
		targetGameObject = GameObject.Find(targetGameObjectName);
		return targetGameObject != null;
	}
	
	/// <summary>
	/// The cloned prefab and this object go to GameUtility.AddChild, and the agent starts running
	/// so Update shows it.
	/// </summary>
	void CreateFinger(GameObject target) {
		var agent = new AgentFinger();

		// 指
		var insFinger = Instantiate(finger) as GameObject;
		GameUtility.AddChild(insFinger, this.gameObject);
		
		// 実体セット
		agent.Initialize(target, insFinger, targetLocalTransfrom);
		agent.IsRun = true;
		fingerList.Add( agent );
	}
	
	/// <summary>
	/// Shifts this panel and every child panel, inactive ones included, by the same amount, so this
	/// panel sits one above UIUtility.GetMaxPanelDepth while the relative order is kept. Example:
	/// max 5 and own depth 3 give a diff of 3, so a child at 4 becomes 7, but one at 19 is capped
	/// at 20.
	/// </summary>
	void ResettingDepth() {
		this.gameObject.layer = LayerMask.NameToLayer("UI");
		var self = this.gameObject.GetComponent<UIPanel>();
		int diffDepth = UIUtility.GetMaxPanelDepth() + 1 - self.depth;
		var panels = self.gameObject.GetComponentsInChildren<UIPanel>( true );
		System.Array.ForEach(panels, (UIPanel p)=> {
			p.depth += diffDepth;
			p.depth  = System.Math.Min(p.depth, 20);
		});
	}
	
	/// <summary>
	/// Reuses the nearest UICenterOnChild above the target. Otherwise it adds one to the nearest
	/// UIPanel, which must exist, and recenters it before centering on the target.
	/// </summary>
	void ScrollCenterOn(GameObject target) {
		var child = NGUITools.FindInParents<UICenterOnChild>(target);
		if( child == null )
		{
			var panel = NGUITools.FindInParents<UIPanel>(target);
			child = panel.gameObject.AddComponent<UICenterOnChild>();
			child.Recenter();
		}
		child.CenterOn(target.transform);
	}
	
	/// <summary>
	/// Copies the target panel's clip region and softness so fingers are cut off where the target
	/// is. The offset subtracts the panel's worldToLocal translation scaled by m22/m00 and m22/m11.
	/// With uniform scale both factors are 1, and with a non-positive m00 or m11 that axis is not
	/// shifted.
	/// </summary>
	void ClipOn(GameObject target) {
		var targetPanel = NGUITools.FindInParents<UIPanel>(target);
		var myPanel	    = gameObject.GetComponent<UIPanel>();

		myPanel.clipping	= targetPanel.clipping;

		var wtl = targetPanel.transform.worldToLocalMatrix;
		float scaleX = wtl.m00 > 0 ? wtl.m22 / wtl.m00 : 0;
		float scaleY = wtl.m11 > 0 ? wtl.m22 / wtl.m11 : 0;
		myPanel.clipOffset  = new Vector2(
			targetPanel.clipOffset.x - (wtl.m03 * scaleX),
			targetPanel.clipOffset.y - (wtl.m13 * scaleY)			
		);
		myPanel.baseClipRegion = targetPanel.baseClipRegion;
		myPanel.clipSoftness   = targetPanel.clipSoftness;
	}
	
	
	class AgentFinger {
		private Vector3 targetLocalTransfrom;

		/// <summary>
		/// Components the agent added itself, kept so OnClick removes only those. The collider is
		/// recorded only if none existed before.
		/// </summary>
		UIEventTrigger createEventTrigger = null;
		BoxCollider    createBoxCollider  = null;
		
		public bool				IsRun { get; set; }
		public bool				IsDie { get; set; }
		public GameObject		target { get; private set; }
		GameObject				finger { get; set; }
		
		public AgentFinger() {}
		
		/// <summary>
		/// Hooks the click in this order: an existing UIEventTrigger, else a UIButton, else for a
		/// UIWidget a new trigger plus a collider. A target with none of these gets no hook, and
		/// its finger lives until the target is destroyed. Chaser then places the finger once.
		/// </summary>
		public void Initialize(GameObject target, GameObject finger, Vector3 targetLocalTransfrom) {
			IsDie = false;
			this.target			= target;
			this.finger			= finger;
			this.targetLocalTransfrom	= targetLocalTransfrom;
	
			this.finger.transform.localRotation = Quaternion.Euler(0, 0, targetLocalTransfrom.z);
			
			// クリック
			var trigger = target.GetComponent<UIEventTrigger>();
			if( trigger != null )
			{
				EventDelegate.Add(trigger.onClick, OnClick);
			}
			else
			{
				var button = target.GetComponent<UIButton>();
				if( button != null )
				{
					EventDelegate.Add(button.onClick, OnClick);
				}
				else
				{
					var widget = target.GetComponent<UIWidget>();
					if( widget != null )
					{
						createEventTrigger = target.AddComponent<UIEventTrigger>();

						var boxCol = target.GetComponent<BoxCollider>();
						if (boxCol == null)
						{
							boxCol = createBoxCollider = target.AddComponent<BoxCollider>();
						}
						// A collider that already existed is also resized to the widget and
						// switched to a trigger, and it stays after the click.
						boxCol.size = new Vector3(widget.width, widget.height);
						boxCol.isTrigger = true;

						EventDelegate.Add(createEventTrigger.onClick, OnClick);
					}
				}
			}

			Chaser();
		}

		//指の追跡
		public void Update(bool positionLock) {
			if (IsDie) return;

			if( !IsRun )
			{
				finger.SetActive(false);
				return;
			}
			// A destroyed target compares equal to null in Unity. The agent then dies without
			// firing any event.
			if( target == null )
			{
				Object.Destroy( finger );
				finger = null;
				target = null;
				IsRun  = false;	
				IsDie  = true;
			}
			else
			{
				finger.SetActive(target.activeInHierarchy);
				if( target.activeInHierarchy && !positionLock)
				{
					Chaser();
				}
			}
		}

		/// <summary>
		/// Uses the negated translation column of the target's worldToLocalMatrix, each axis scaled
		/// by m22/m00 and m22/m11, plus the offset. Example: no rotation, unit scale and a
		/// translation of (-100, 50) give (100, -50); adding (10, -20) gives (110, -70).
		/// </summary>
		void Chaser() {
			// ワールド座標からローカル座標をひっぱれるようになったので、
			// これでカメラとか考慮しなくていいようになった。
			var wtl = target.transform.worldToLocalMatrix;
			float scaleX = wtl.m00 > 0 ? wtl.m22 / wtl.m00 : 0;
			float scaleY = wtl.m11 > 0 ? wtl.m22 / wtl.m11 : 0;
			float localX = wtl.m03 * -scaleX;
			float localY = wtl.m13 * -scaleY;
			var pos = new Vector3(localX, localY);
			pos.x += targetLocalTransfrom.x;
			pos.y += targetLocalTransfrom.y;
			pos.z += targetLocalTransfrom.z;
			finger.transform.localPosition = pos;
		}
		
		/// <summary>
		/// Unhooks using the same order as Initialize and destroys only components this agent
		/// created. It then fires an event named after the target and marks itself dead, so the
		/// owner drops it on its next Update.
		/// </summary>
		void OnClick() {
			if (createEventTrigger != null)
			{
				EventDelegate.Remove(createEventTrigger.onClick, OnClick);
				GameObject.Destroy(createEventTrigger);
				createEventTrigger = null;
				if (createBoxCollider != null)
				{
					GameObject.Destroy(createBoxCollider);
					createBoxCollider = null;
				}
			}
			else
			{
				var trigger = target.GetComponent<UIEventTrigger>();
				if( trigger != null )
				{
					EventDelegate.Remove(trigger.onClick, OnClick);
				}
				else
				{
					var button = target.GetComponent<UIButton>();
					if( button != null )
					{
						EventDelegate.Remove(button.onClick, OnClick);
					}
				}
			}
			// A target with an empty name fires no event.
			if (target.name != null && target.name.Length > 0)
			{
				TutorialEngine.FireEvent(target.name);
			}
			Object.Destroy( finger );
			finger = null;
			target = null;
			IsRun  = false;	
			IsDie  = true;
		}
	}
}
