/*
 * Shows friend rows in an NGUI grid. addEntry clones a hidden template, adds a child texture named
 * "LGIcon_" plus the id, and attaches an Entry component that holds the row's EntryData;
 * UpdateValues then fills the labels. UpdateValues also starts a small state machine that Update
 * advances once per frame: load the avatar, optionally download the LG picture, then set the
 * character icon, with each step waiting for the previous one to finish. Every grid reposition
 * re-adds the widget collider and resets the parent UIScrollView, so the grid must sit under one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendListController : MonoBehaviour
{
	public class EntryData
	{
		public int id;
		public int requestID;
		public string avatarURL;
		public string name;
		public string lastName;
		public int friendNumber;
		public int friendNumberMax;
		public int charm;
		public int charID;
		public bool greetingDone;
		public System.DateTime lastLogin;
		public System.DateTime friendSince;
		public System.DateTime requested;
		public string welcome_comment;
		public int battle_game_score;
		public int total_battle_game_score;
		public string rankName;
		public string houseRankName;

		// LG用
		public string mid;
		public string displayName;
		public string pictureUrl;
	}

	public class Entry : MonoBehaviour
	{
		private enum Subtask : int
		{
			loadAvatar,    waitLoadAvatar,
			loadLGIcon,    waitLoadLGIcon,
			setIcon,
			Idle,
		}

		private AvatarIconController avatarIcon;
		private EntryData data = new EntryData();

		public int 		Id             { get { return data.id;			}	set { data.id		   = value; } }
		public int 		RequestID      { get { return data.requestID;	}	set { data.requestID   = value; } }
		public string 	AvatarURL      { get { return data.avatarURL;	}	set { data.avatarURL   = value; } }
		public string	Name	       { get { return data.name;		}	set { data.name		   = value; } }
		public string	LastName	   { get { return data.lastName;	}	set { data.lastName	   = value; } }
		public int    	FriendNumber   { get { return data.friendNumber;}	set { data.friendNumber= value; } }
		public int		FriendNumberMax{ get { return data.friendNumberMax;	}	set { data.friendNumberMax = value; } }
		public int		Charm	       { get { return data.charm;		}	set { data.charm	   = value; } }
		public int		CharID	       { get { return data.charID;		}	set { data.charID	   = value; } }
		public bool		GreetingDone   { get { return data.greetingDone;}	set { data.greetingDone = value; } }
		public System.DateTime LastLogin   { get { return data.lastLogin;	}	set { data.lastLogin	= value; } }
		public System.DateTime FriendSince { get { return data.friendSince;	}	set { data.friendSince	= value; } }
		public System.DateTime Requested   { get { return data.requested;	}	set { data.requested	= value; } }
		public string  WelcomeComment  { get { return data.welcome_comment; }  set { data.welcome_comment = value; } }
		public int BattleGameScore		{ get { return data.battle_game_score;		} set{ data.battle_game_score = value; } }
		public int TotalBattleGameScore	{ get { return data.total_battle_game_score;} set{ data.total_battle_game_score = value;} }
		public string RankName			{ get { return data.rankName;				} set{ data.rankName = value; } }
		public string HouseRankName		{ get { return data.houseRankName;			} set{ data.houseRankName = value; } }

		// LG用
		public string mid				{ get {return data.mid;}			set{ data.mid = value;} }
		public string pictureUrl 		{ get { return data.pictureUrl;  } 	set { data.pictureUrl = value; } } //LG用アイコンURL
		public string displayName 		{ get { return data.displayName; } 	set { data.displayName = value; } }

		/// <summary>
		/// Keeps a reference rather than a copy, so later changes to src show through the
		/// properties and the reverse.
		/// </summary>
		public void CopyFrom( EntryData src )
		{
			data = src;
		}

		/// <summary>
		/// Fills the labels from the current data and restarts the icon pipeline by setting subtask
		/// to loadAvatar; the count label uses the argument, not the controller's stored maximum.
		/// </summary>
		public void UpdateValues( int maxFriendNumber )
		{
			// NameLabel
			UILabel label = transform.Find("Name").GetComponent<UILabel>();
			label.text = Name;

			// FriendNumberLabel
			label = transform.Find("FriendNumber/Label").GetComponent<UILabel>();
			label.text = FriendNumber.ToString() + "/" + maxFriendNumber.ToString();

			// CharmLabel
			label = transform.Find("Charm").GetComponent<UILabel>();
			label.text = "魅力：" + Charm.ToString();

			// LoginLabel
			System.Text.StringBuilder loginTime = new System.Text.StringBuilder("ログイン：");
			// Only the largest non-zero unit is shown: 26 hours ago gives span.Days 1 and "1日前",
			// and 90 minutes gives span.Hours 1 and "1時間前".
			System.TimeSpan span = System.DateTime.Now.Subtract(LastLogin);
			if ( span.Days > 0 )
			{
				loginTime.Append(span.Days);
				loginTime.Append("日前");
			}
			else if ( span.Hours > 0 )
			{
				loginTime.Append(span.Hours);
				loginTime.Append("時間前");
			}
			else if ( span.Minutes > 0 )
			{
				loginTime.Append(span.Minutes);
				loginTime.Append("分前");
			}
			else
			{
				loginTime.Append(span.Seconds);
				loginTime.Append("秒前");
			}
			label = transform.Find("Login").GetComponent<UILabel>();
			label.text = loginTime.ToString();

			avatarIcon = transform.Find( "AvatarIcon" ).GetComponent<AvatarIconController>();
			subtask = Subtask.loadAvatar;
		}

		/// <summary>
		/// Idle until UpdateValues runs, so a new Entry does no loading before its data is set.
		/// </summary>
		private Subtask subtask = Subtask.Idle;

		private IEnumerator loadLGIconCoroutine;

		private void Update()
		{
			switch ( subtask )
			{
			case Subtask.loadAvatar:
				// Waits while the entry is inactive, so hidden rows do not start avatar loads.
				if ( !NGUITools.GetActive( this ) ) break;
				avatarIcon.loadMemCache( Id );
				subtask = Subtask.waitLoadAvatar;
				break;

			case Subtask.waitLoadAvatar:
				// Polls until the avatar controller clears LoadCoroutine.
				if ( avatarIcon.LoadCoroutine != null ) break;
				subtask = Subtask.loadLGIcon;
				break;

			case Subtask.loadLGIcon:

				// The LG picture is handled only when the row has a mid and the stored
				// publish_flag is 1; otherwise the next state finds loadLGIconCoroutine null and
				// moves on at once.
				if (mid != null && PlayerPrefs.GetInt("publish_flag") == 1) {
					// This child is the one addEntry creates for the same id.
					UITexture LGIcon = transform.Find("LGIcon_" + Id).GetComponent<UITexture>();

					LGIcon.transform.localScale = new Vector3(1f,1f,1f);
					LGIcon.depth = 100;
					LGIcon.width = 51;
					LGIcon.height = 51;

					if(pictureUrl != null){
						// The field is assigned inside the call before StartCoroutine runs, so
						// waitLoadLGIcon sees it as non-null until the closing action clears it.
						StartCoroutine( Utility.Concatnate( loadLGIconCoroutine = SOLBENEXPictureUtility.GetPicture(pictureUrl 
						, delegate(Texture2D texture) 
						{
	   						LGIcon.mainTexture = texture;
							// GameObject.Find searches the whole scene by name; the background is
							// moved under that icon before it is shown.
							transform.Find("LGIconBack").gameObject.transform.parent = GameObject.Find ("LGIcon_" + Id).transform;
							transform.Find("LGIcon_" + Id + "/LGIconBack").gameObject.SetActive(true);
						}), () => loadLGIconCoroutine = null));	
					} else {
						//画像アイコンがない時は、デフォルト
						transform.Find("LGIconDefault").gameObject.SetActive(true); 
					}					
				}
						
				subtask = Subtask.waitLoadLGIcon;
				break;

			case Subtask.waitLoadLGIcon:
				// Utility.Concatnate resets this field to null once the icon download finishes.
				if ( loadLGIconCoroutine != null ) {
					break;
				}
				
				// Rows without a positive character id end here without a character icon.
				if ( CharID > 0 ) subtask = Subtask.setIcon;
				else subtask = Subtask.Idle;
				break;

			case Subtask.setIcon:
					UITexture icon = transform.Find( "Character/Icon" ).GetComponent<UITexture>();
					icon.mainTexture = FriendController.getCharIcon( CharID );
	
					// getCharIcon is retried every frame until it returns a texture.
					if ( icon.mainTexture != null ) subtask = Subtask.Idle;
				break;
			}
		}
	}

	public enum SortOrder : int
	{
		Login	= 0,
		GreetingDone	= 1,
		GreetingNotDone	= 2,
		Charm		= 3,
		OldFriend	= 4,
		NewFriend	= 5,
		OldRequest	= 6,
		NewRequest	= 7,
		LFriend     = 8
	}

	public GameObject defaultEntry;
	public UIGrid grid;
	public FriendSelectedHandler onFriendSelected;

	public GameObject LGIconBack; // 背景
	public GameObject LGIconDefault; // デフォルトアイコン

	//関連変数
	private int maxFriendNumber;
	private SortOrder sortOrder;

	private AssetUtility assetUtility;

	private GameObject LGThumbNail; //LG小アイコン  

	private GameObject LGThumbBack; //LG小アイコン背景

	void Awake()
	{
		// The templates start hidden; clones are activated in addEntry.
		defaultEntry.SetActive( false );
		LGIconBack.SetActive(false);
		LGIconDefault.SetActive(false);
		grid.onReposition = delegate()
		{
			NGUITools.AddWidgetCollider( grid.gameObject );
			grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		};
		assetUtility = base.gameObject.AddComponent<AssetUtility>();
	}

	public void emptyGrid()
	{
		// Children are collected first because reparenting while enumerating grid.transform would
		// change the collection being walked. Detaching makes them leave the grid at once, since
		// Destroy only takes effect at the end of the frame.
		List<GameObject> discarded = new List<GameObject>();
		foreach ( Transform t in grid.transform ) discarded.Add( t.gameObject );
		foreach ( GameObject obj in discarded )
		{
			obj.transform.parent = null;
			Destroy( obj );
		}
	}

	public void setMaxFriendNumber( int max )
	{
		maxFriendNumber = max;
	}

	public void addEntry( EntryData entry )
	{
		GameObject obj = (GameObject)Instantiate( defaultEntry );
		obj.SetActive( true );

		// LGThumbNail keeps only the most recently created icon; its name must match the "LGIcon_"
		// + Id lookup in Entry.Update.
		LGThumbNail = new GameObject();
		LGThumbNail.transform.parent = obj.transform; //親を自身のオブジェクトに
		LGThumbNail.name = "LGIcon_" + entry.id;
		LGThumbNail.AddComponent<UITexture>();
		LGThumbNail.transform.localPosition = new Vector3(-155f, 45f ,0f); //座標をずらします

		obj.name = "ID_" + entry.id;
		obj.transform.parent = grid.transform;
		obj.transform.localScale = new Vector3( 1, 1, 1 );
		Entry script = obj.AddComponent<Entry>();
		// CopyFrom must come before UpdateValues, which reads the copied data to fill the labels.
		script.CopyFrom( entry );
		script.UpdateValues( entry.friendNumberMax );

		grid.Reposition();
	}

	public void removeEntry( GameObject entry )
	{
		// 破棄
		NGUITools.Destroy( entry );
		grid.Reposition();
	}

	public void OnEnable()
	{
		// Re-lays out the grid each time the list is shown again.
		Reposition();
	}
	
	public void Reposition()
	{
		grid.Reposition();
	}
}
