/*
 * Fetches the user list for the friend picker, builds one FriendEntry row per supporter and keeps
 * the grid sorted by the order chosen in a pull-down. PreRequest and OnLoadMoreFriends queue
 * /battle/dance/get_user_list, and request_ResultReceived picks out that response. LoadFromJson
 * turns it into BattleSupporter objects, and loadList rebuilds the grid from the hidden template
 * row. UIGrid calls friendSort while repositioning and resetCollider afterwards, so each
 * reposition also scrolls back to the top.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Collections;

public class FriendPopupUnit : UnitBehaviour
{
    public BattleTopController battleTopController;

    /// <summary>
    /// Labels for the five sort orders; each index is the selectedOrder value that friendSort
    /// switches on.
    /// </summary>
    private readonly string[] ORDER_STRINGS = { "魅力が高い順",
		"お礼をあげられる順",
		"応援してもらった順",
		"応援を求められた順",
		"ラブ度が高い順"
	};
	
	/// <summary>
	/// Template row, taken out of the grid in Awake so it is neither sorted nor destroyed with the
	/// rows; it is cloned once per supporter.
	/// </summary>
	private GameObject friendEntry;
	private int selectedOrder;

    /// <summary>
    /// Replaced with a new empty list each time LoadFriends runs, then filled by LoadFromJson.
    /// </summary>
    List<BattleSupporter> friends;

    /// <summary>
    /// Kept from PreRequest so that OnLoadMoreFriends can queue on the same request and send it.
    /// </summary>
    private ApiRequest request;

    protected override void Awake()
    {
        selectedOrder = 0;
        
        // Unparenting and deactivating the template keeps it out of the grid's children, which
        // loadList destroys.
        friendEntry = transform.Find("ScrollPanel/Grid/FriendEntry").gameObject;
        friendEntry.transform.parent = null;
		friendEntry.SetActive(false);
		
        var grid = transform.Find("ScrollPanel/Grid").GetComponent<UIGrid>();
        // With sorting set to Custom, each Reposition orders the rows with friendSort and then
        // calls resetCollider.
        grid.onReposition += resetCollider;
		grid.onCustomSort += friendSort;
        grid.sorting = UIGrid.Sorting.Custom;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The friend id list is cleared when this popup is destroyed, as BattleTopController.Start
        // also does.
        BattleDataManager.I.Friends = null;
    }
	
	private void loadList()
    {
		GameObject grid = transform.Find("ScrollPanel/Grid").gameObject;
		// The back-to-top button is lifted out first so the clearing loop does not destroy it; it
		// is reattached after the new rows so it stays the last child.
		Transform backToTop = grid.transform.Find("BackToTopButton");
		backToTop.parent = null;

		// Children are copied into a list first, because unparenting them while iterating the
		// transform would change the sequence being walked.
		List<GameObject> children = new List<GameObject>();
		
		foreach (Transform child in grid.transform)
			children.Add(child.gameObject);
		
        foreach (GameObject child in children)
        {
			// Unparenting removes the row from the grid at once, while Destroy takes effect only
			// later in the frame, so GetChild below never sees an old row.
			child.transform.parent = null;
			Destroy(child);		
		}
		
		foreach (BattleSupporter friendData in friends)
        {
			// Each clone is activated and filled here, before its own Start runs and reads these
			// values.
			GameObject b = (GameObject)Instantiate(friendEntry);
			FriendEntry f = b.GetComponent<FriendEntry>();
			
			b.SetActive(true);
			b.transform.parent = grid.transform;
			f.friendID = friendData.SnsId;
			// FriendEntry.setFriend calls CutTail with 2 on this name, which carries the
			// two-character suffix appended here.
			f.name = friendData.FirstName + "さん";
			f.appeal = friendData.Charm;
			f.love = friendData.Loveness;
			f.receiveTime = friendData.SupportReceiveTime;
			f.giveTime = friendData.SupportGiveTime;
			f.isFriend = friendData.IsFriend;
			f.coinPresent = friendData.Present;

			f.balloonSprite.spriteName = friendData.IsFriend ? "DecoBattlePopUpSpeechBallon1" : "DecoBattlePopUpSpeechBallon2";

            if (!friendData.IsFriend)
            {
				UISprite fType = f.transform.Find("FriendType").GetComponent<UISprite>();
				fType.spriteName = "DecoBattlePopUpHelper";
			}
            f.battleTop = battleTopController;
            f.icon.loadMemCache(friendData.SnsId);
        }
		backToTop.parent = grid.transform;
        grid.GetComponent<UIGrid>().Reposition();

        // Update the current friend the default
        var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
        // The grid's first child is a row whenever friends is non-empty. With no friends only the
        // back-to-top button remains; it has no FriendEntry, so the supporter is left as it was.
        var defaultFriend = grid.transform.GetChild(0).GetComponent<FriendEntry>();
        if (defaultFriend != null)
        {
            var defaultFriendSnsId = defaultFriend.friendID;
            userStatus.danceStatus.Supporter = friends.Find((f) =>
            {
                return f.SnsId == defaultFriendSnsId;
            });
        }
    }
	
	/// <summary>
	/// Comparison for UIGrid: a negative result puts a first, and transforms without a FriendEntry,
	/// such as the back-to-top button, sort after every row. Orders 0, 1 and 4 are descending by
	/// charm, by present total and by love. For example, charm 500 for a and 800 for b gives 800 -
	/// 500 = 300, which puts b first.
	/// </summary>
	private int friendSort(Transform a, Transform b)
    {
        FriendEntry aI = a.GetComponent<FriendEntry>();
        FriendEntry bI = b.GetComponent<FriendEntry>();

		if (aI == null)
			return 1;
		if (bI == null)
			return -1;
		
        switch (selectedOrder)
        {
            case 0:
			{
                return bI.appeal - aI.appeal;
			}
            case 1:
			{
                return (bI.coinPresent + bI.chatPointPresent) - (aI.coinPresent + aI.chatPointPresent);
			}
            case 2:
			{
				// Friends come before non-friends; within the same group the larger receive time
				// comes first. Order 3 does the same with give time.
				if (aI.isFriend && bI.isFriend || !aI.isFriend && !bI.isFriend)
				    return bI.receiveTime - aI.receiveTime;
				else
					return aI.isFriend ? -1 : 1;
			}
            case 3:
			{
				if (aI.isFriend && bI.isFriend || !aI.isFriend && !bI.isFriend)
				    return bI.giveTime - aI.giveTime;
				else
					return aI.isFriend ? -1 : 1;
			}
            case 4:
			{
                return bI.love - aI.love;
			}
            default:
			{
                return 0;
			}
		}
    }
	
	private void resetCollider()
    {
		//スクロールが破綻するので、collider関係を再計算してもらう
		UIPanel panel = transform.Find("ScrollPanel").GetComponent<UIPanel>();
	
		foreach (UIWidget widget in panel.widgets)
            widget.MarkAsChanged();

		panel.Refresh();
		
        // Every reposition, including a change of sort order, ends with the list scrolled back to
        // its start.
        OnBackToTop();
	}
	
	public void OnBackToTop()
    {
		UIScrollView scroll = transform.Find("ScrollPanel").GetComponent<UIScrollView>();
		scroll.ResetPosition();
	}

    public void OnLoadMoreFriends()
    {
        // LoadFriends queues the list request and subscribes the handler; the coroutine then sends
        // it.
        LoadFriends();
        StartCoroutine(request.SendRequests());
    }

    private void LoadFriends()
    {
        friends = new List<BattleSupporter>();

        // When DontUseBattleAPI is set, nothing is queued, and the list stays empty and is not
        // rebuilt.
        if (!BattleDataManager.I.DontUseBattleAPI)
        {
            // The blocker is hidden again in request_ResultReceived, whether or not the request
            // succeeded.
            UIUtility.ShowBlocker(UIUtility.GetMaxPanelDepth());

            request.AddPreRequest("/battle/dance/get_user_list", BattleDataManager.UserListParam.Create());
            // Removing before adding keeps a single subscription when LoadFriends runs more than
            // once.
            request.ResultReceived -= request_ResultReceived;
            request.ResultReceived += request_ResultReceived;
        }

    }

    public override void PreRequest(ApiRequest request)
    {
        this.request = request;
        LoadFriends();
    }
	
	public void OnChangeSort(GameObject obj)
    {
		// The order is the last character of the clicked object's name, so Option_3 gives 3; the
		// names must end in a single digit from 0 to 4.
		selectedOrder = int.Parse(obj.name.Substring(obj.name.Length-1, 1));
        GameObject grid = transform.Find("ScrollPanel/Grid").gameObject;
        UIGrid scrollGrid = grid.GetComponent<UIGrid>();
        // Reposition re-sorts the rows with the new order.
        scrollGrid.Reposition();
		transform.Find("OrderSelect/Collapsed/Label").GetComponent<UILabel>().text = ORDER_STRINGS[selectedOrder];

        OnClosePullDown();
	}
	
	public void OnOpenPullDown()
    {
		GameObject c = transform.Find("OrderSelect/Collapsed").gameObject;
		GameObject e = transform.Find("OrderSelect/Expanded").gameObject;
		
		Color orgCol = new Color(0.886f,0.0f,0.396f,1.0f);
		
		// The option matching selectedOrder is drawn in the highlight colour, and the other four
		// in black.
		for (int i=0; i<5; i++) {
			UILabel label = transform.Find("OrderSelect/Expanded/Option_"+i).GetComponent<UILabel>();
			label.color = selectedOrder == i ? orgCol : Color.black;
		}
		
		c.SetActive(false);
		e.SetActive(true);
	}
	
	public void OnClosePullDown()
    {
		GameObject c = transform.Find("OrderSelect/Collapsed").gameObject;
		GameObject e = transform.Find("OrderSelect/Expanded").gameObject;
		
		c.SetActive(true);
		e.SetActive(false);
	}
	
	private IEnumerator request_ResultReceived(ApiRequest.ReceiveEvent evt)
    {
        // The handler unsubscribes itself, so it runs once per LoadFriends call.
        request.ResultReceived -= request_ResultReceived;
        UIUtility.HideBlocker();

        if (!evt.Success)
            // Yield break when error
            yield break;

        foreach (ApiRequest.Response response in evt)
        {
            // Only the user list response is read; any other response on the same request is
            // skipped.
            if (!"/battle/dance/get_user_list".Equals(response.method))
                continue;

            JsonData resultData = response.data;

            // A nonzero result or a missing supporter_list goes to the assert with error_msg, and
            // the list is not rebuilt.
            if ((int)resultData["result"] != 0 ||
                !resultData.TryGetValue("supporter_list", out resultData))
            {
                Utility.ASSERT_MESS(false, resultData["error_msg"].ToString());
                break;
            }

            LoadFromJson(resultData);
            break;
        }
    }

    private void LoadFromJson(JsonData data)
    {
        if (data.GetJsonType() == JsonType.Array)
        {
            foreach (JsonData item in data)
            {
                // Construct Supporter list
                BattleSupporter supporter = new BattleSupporter();
                // Numbers are read through ToString and int.Parse; support_you_time fills
                // SupportGiveTime and support_me_time fills SupportReceiveTime, which sort orders
                // 3 and 2 use.
                supporter.SnsId = item["sns_id"].ToString();
                supporter.FirstName = item["first_name"].ToString();
                supporter.LastName = item["last_name"].ToString();
                supporter.Charm = int.Parse(item["charm"].ToString());
                supporter.Loveness = int.Parse(item["loveness"].ToString());
                supporter.TotalLoveness = int.Parse(item["total_loveness"].ToString());
                supporter.SupportGiveTime = int.Parse(item["support_you_time"].ToString());
                supporter.SupportReceiveTime = int.Parse(item["support_me_time"].ToString());

                JsonData chatPointResult;
                if (item.TryGetValue("present", out chatPointResult))
                {
                    supporter.Present = int.Parse(chatPointResult.ToString());
                }
                else
                {
                    supporter.Present = UnityEngine.Random.Range(0, 100);
                }

                // mate_flag 1 marks a friend; any other value marks a non-friend.
                supporter.IsFriend = int.Parse(item["mate_flag"].ToString()) == 1;

                // Append
                friends.Add(supporter);
            }

            // Only the SNS ids are kept in BattleDataManager.Friends.
            BattleDataManager.I.Friends = friends.ConvertAll((BattleSupporter user) =>
            {
                return user.SnsId;
            }).ToArray();
        }
        else
        {
            // A payload that is not an array is expected to be JSON None. Friends is then cleared,
            // and loadList still runs, leaving only the back-to-top button.
            Utility.ASSERT(data.GetJsonType() == JsonType.None);
            BattleDataManager.I.Friends = null;
        }

        // Load List
        loadList();
    }
}
