/*
 * Runs the FriendController scene twice against canned mate API answers. The first run builds the
 * list, request, waiting, count, search and invite panels, waits until the invite code and
 * candidate list have arrived, then searches for ID 9. The second run builds only a waiting panel
 * with a pager and a row prototype. It accepts the row for ID 3 and refuses the row for ID 4.
 * FriendDataManager and FriendRequestManager are read after each run.
 */
using UnityEngine;
using Xunit;

// The friend, pending, waiting and candidate lists, the request count, the invite code, a search by
// ID, and accepting and denying requests go through the server stand-in to FriendDataManager and FriendRequestManager.
[Collection("GameServer")]
public class FriendTests
{
	readonly GameServerHost server;

	public FriendTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	static string Friend(int id, string name) {
		// Builds one mate entry with the given sns_id and first name and fixed values elsewhere,
		// so entries differ only by ID and name.
		return "{\"sns_id\":" + id + ",\"first_name\":\"" + name + "\",\"last_name\":\"\",\"charm\":0,\"last_login\":0,\"m_chara_id\":1,\"mate_count\":0,\"mate_count_max\":0}";
	}

	static T Child<T>(GameObject parent, string path) where T : Component {
		GameObject child = parent;
		// Makes a new object for every path segment, each under the previous one, and adds T to
		// the last. Unlike the festival test's Child, it never reuses existing objects.
		foreach (string name in path.Split('/')) { GameObject next = new GameObject(name); next.transform.parent = child.transform; child = next; }
		return child.AddComponent<T>();
	}

	// The Friend scene's controller; `units` adds the panels the run needs.
	static FriendController Scene(System.Action units) {
		Child<Camera>(new GameObject("UI Root"), "Camera");
		GameObject scene = new GameObject("FriendController");
		// The panels are created before FriendController is added, so they already exist when the
		// controller starts.
		units();
		FriendController friends = scene.AddComponent<FriendController>();
		friends.panels = new GameObject("Panels");
		friends.tabs = scene.AddComponent<FriendTabController>();
		friends.friendCountList = scene.AddComponent<UILabel>();
		return friends;
	}

	[Fact]
	public void ListsSearchInviteAcceptAndDenyReachTheFriendManagers() {
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[],\"all_chara_list\":[]}]}");
		server.Respond("/mate/friend/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[" + Friend(1, "aki") + "],\"lg_mate_data\":[]}]}");
		server.Respond("/mate/friend/get_candidate_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[" + Friend(5, "nao") + "]}]}");
		server.Respond("/mate/request/get_pending_list", "{\"status\":0,\"data\":[{\"result\":0,\"u_mate_request_data\":[" + Friend(2, "mio") + "]}]}");
		server.Respond("/mate/request/get_wait_accept_list", "{\"status\":0,\"data\":[{\"result\":0,\"u_mate_request_data\":[" + Friend(3, "sou") + "," + Friend(4, "rin") + "]}]}");
		server.Respond("/mate/request/get_count", "{\"status\":0,\"data\":[{\"result\":0,\"recieve_friend_request_count\":2,\"accept_friend_request_count\":1}]}");
		server.Respond("/user/social/get_invite_info", "{\"status\":0,\"data\":[{\"result\":0,\"invite_code\":42}]}");
		server.Respond("/mate/friend/search", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":" + Friend(9, "yui") + "}]}");
		server.Respond("/mate/request/accept", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/mate/request/deny", "{\"status\":0,\"data\":[{\"result\":0}]}");
		UserManager.I.Me.MaxFriendCount = 30; // the signed-in player's cap, which accepting checks
		string log;

		// The lists, the count and the invite code come with the scene's first request; then a search by ID.
		SearchPanelUnit search = null;
		// Keeps the search to a single call.
		bool searched = false;
		bool done = SceneRun.Until(() => Scene(() => {
			new GameObject("Friends").AddComponent<FriendsPanelUnit>();
			new GameObject("Requests").AddComponent<RequestPanelUnit>();
			new GameObject("Waiting").AddComponent<WaitingPanelUnit>();
			new GameObject("Count").AddComponent<FriendRequestController>();
			search = new GameObject("Search").AddComponent<SearchPanelUnit>();
			search.selfID = Child<UILabel>(search.gameObject, "SelfID");
			search.searchID = Child<UIInput>(search.gameObject, "SearchID");
			// The search field holds "9", the sns_id of the search answer.
			search.searchID.value = "9";
			InvitePanelUnit invite = new GameObject("Invite").AddComponent<InvitePanelUnit>();
			invite.privilegeGet = Child<Popup3DAnimator>(invite.gameObject, "Privilege");
			invite.privilegeGet.targetPanel = Child<UIPanel>(invite.gameObject, "PrivilegePanel");
			invite.inviteDate = Child<UILabel>(invite.gameObject, "Date");
			invite.idLabel = Child<UILabel>(invite.gameObject, "ID");
			invite.friendCount = Child<UILabel>(invite.gameObject, "Count");
		}), () => {
			// The search waits for invite code "42" and the candidate list, so the scene's first
			// requests have been answered before it is sent.
			if (!searched && InvitePanelUnit.SelfInviteCode == "42" && FriendDataManager.I.candidateList != null) {
				searched = true;
				search.onSearchById();
			}
			// Ends only after the search has been sent and searchResult is set.
			return searched && FriendDataManager.I.searchResult != null;
		}, out log);
		Assert.True(done, log);
		Assert.Equal("aki", FriendDataManager.I.friendList[0].firstName);
		Assert.Equal("nao", FriendDataManager.I.candidateList[0].firstName);
		Assert.Equal("mio", FriendDataManager.I.requestList[0].firstName);
		Assert.Equal("yui", FriendDataManager.I.searchResult.firstName);
		// The receive count is 2, from recieve_friend_request_count.
		Assert.Equal(2, FriendRequestManager.I.GetInfo.recieveCount);

		// The waiting panel draws its rows; accepting one moves it to the friends, denying the other drops it.
		WaitingPanelUnit waiting = null;
		int step = 0;
		done = SceneRun.Until(() => Scene(() => {
			waiting = new GameObject("Waiting").AddComponent<WaitingPanelUnit>();
			GameObject pager = new GameObject("Pager");
			Child<UILabel>(pager, "Label");
			Child<Transform>(pager, "Right");
			Child<Transform>(pager, "Left");
			waiting.pager = pager.AddComponent<PagerController>();
			waiting.waitingList = waiting.gameObject.AddComponent<FriendListController>();
			waiting.waitingList.grid = Child<UIGrid>(waiting.gameObject, "Grid");
			// The row prototype has the name, friend number, charm and login labels and an avatar
			// icon. Drawn rows are found as "ID_3" and "ID_4", the sns_ids in the wait-accept
			// answer.
			GameObject row = new GameObject("Row");
			foreach (string label in new[] { "Name", "FriendNumber/Label", "Charm", "Login" }) { Child<UILabel>(row, label); }
			Child<AvatarIconController>(row, "AvatarIcon");
			waiting.waitingList.defaultEntry = row;
		}), () => {
			Transform rows = waiting.waitingList.grid.transform;
			// Step 0 waits until both rows are drawn, then accepts the row for ID 3.
			if (step == 0 && rows.Find("ID_3") && rows.Find("ID_4")) {
				step = 1;
				waiting.onAcceptRequest(rows.Find("ID_3").gameObject);
				waiting.acceptRequest(); // what the confirmation's Yes calls
			} else if (step == 1 && FriendDataManager.findByID(FriendDataManager.I.friendList, 3) != null) {
				step = 2;
				waiting.onRefuseRequest(rows.Find("ID_4").gameObject);
				waiting.onRefuse(ScriptPopupButton.Yes);
			}
			// Finishes when step 2 has run and the waiting list is empty.
			return step == 2 && FriendDataManager.I.waitingList.Count == 0;
		}, out log);
		Assert.True(done, "step " + step + "\n" + log);
		// The refused ID 4 must not have joined the friends.
		Assert.Null(FriendDataManager.findByID(FriendDataManager.I.friendList, 4));
	}
}
