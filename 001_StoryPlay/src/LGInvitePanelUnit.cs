/*
 * Runs the invite panel. During the page's request cycle it queues publish-flag and invite-info
 * requests, sets the invite button's enable state, and fills the count labels, detail URL, tab
 * visibility and static invite code from the reply. The invite button either offers guests a
 * switch to login or opens LGFriendInvitePopup, whose close callback requests invite info again to
 * refresh the labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LGInvitePanelUnit : UnitBehaviour
{
	[SerializeField]
	public UILabel inviteCountLabel;
	[SerializeField]
	public UILabel inviteFixCountLabel;
	[SerializeField]
	public GameObject inviteTab;

	[SerializeField]
	public LGFriendInvitePopup inviteListPopUp;

	[SerializeField]
	public LGLeadLoginPopup leadLoginPopup;

	private int inviteFeverId;

	[SerializeField]
	private GameObject inviteButton;

	private string webURL;

	private WebViewController webViewCtrl;

	private ApiRequest apiRequest;

	UICommonButtonDisableAction inviteButtonDisableAction;

	private const string API_NAME_INVITE_INFO = "/mate/lginvite/get_invite_info";

	/// <summary>
	/// Static, so it can be read through SelfInviteCode; it holds "0" until an invite-info reply
	/// arrives.
	/// </summary>
	private static string selfInviteCode = "0";
	public static string SelfInviteCode
	{
		get {return selfInviteCode;}
	}

	void Awake()
	{
		inviteButtonDisableAction = inviteButton.GetComponent<UICommonButtonDisableAction>();
	}

	/// <summary>
	/// Both requests go on the shared request; only the invite-info reply is read in
	/// ResultReceived.
	/// </summary>
	public override void PreRequest(ApiRequest request)
	{
		this.apiRequest = request;
		this.apiRequest.AddPreRequest("/publish/setting/get_publish_flag", new Dictionary<object, object>{{"sns_id", SaveData.I.UserID}});
		this.apiRequest.AddPreRequest(API_NAME_INVITE_INFO, null);
		apiRequest.ResultReceived += ResultReceived;
	}

	public override void OnRequestCompleted()
	{
		// true is passed for guests, and for non-guests when SaveData.I.LGPublishSetting is set;
		// otherwise false.
		bool InviteDisable = false;
		if( SOLBENEXDataManager.I.IsGuest() ){
			InviteDisable = true;
		}
		if( !SOLBENEXDataManager.I.IsGuest() && SaveData.I.LGPublishSetting ){
			InviteDisable = true;
		}
		
		inviteButtonDisableAction.SetEnable(InviteDisable);
	}

	public void OnInviteButton(GameObject obj)
	{
		if( SOLBENEXDataManager.I.IsGuest() ){
			leadLoginPopup.ShowSwitchConfirmPopup((button) =>
			{
				switch (button)
				{
				case ScriptPopupButton.Yes:
					GameObject.Find("LeadLoginController").GetComponent<LeadLoginController>().callLeadLineLogin();
					break;
				}
			}, 50);
		}else{
			this.inviteListPopUp.Show(() =>
			{
				StartCoroutine(ReloadApi());
			});
		}
	}

	public void OnDetailInfoButton(GameObject obj)
	{
		if(webURL == null)
		{
			Debug.LogWarning("not found webUrl");
			return;
		}

		// Any open web view is hidden and destroyed before a new one is created.
		if(this.webViewCtrl != null)
		{
			this.webViewCtrl.hide();
			DestroyImmediate(this.webViewCtrl);
		}

		this.webViewCtrl = PopupUtility.CreateWebViewPopup(webURL);
	}

	private IEnumerator ResultReceived(ApiRequest.ReceiveEvent e)
	{
		this.apiRequest.ResultReceived -= ResultReceived;

		if (e.Success)
		{
			foreach (var response in e)
			{
				if(response.method == API_NAME_INVITE_INFO)
				{
					if ((int)response.data["result"] != (int)ApiManager.EResultCode.OK)
					{
						continue;
					}
					this.inviteFeverId = int.Parse(response.data["m_l_invite_fever_id"].ToString());
					this.inviteCountLabel.text = response.data["invite_count"].ToString() + "人";
					this.inviteFixCountLabel.text = response.data["invite_fix_count"].ToString() + "人";
					this.webURL = WebViewConfig.WEBVIEW_ENTRY_POINT + response.data["web_url"].ToString();
					LGInvitePanelUnit.selfInviteCode = response.data["invite_code"].ToString();
					
					if(this.inviteTab != null)
					{
						// The tab is shown only when the fever id is nonzero.
						this.inviteTab.SetActive(!(this.inviteFeverId == 0));
					}
				}
			}
		}

		// A pending app version hides the tab whatever the reply said.
		if( AppVersionManager.I.IsPending() ){
			if(this.inviteTab != null){
				this.inviteTab.SetActive(false);
			}
		}

		yield break;
	}

	private IEnumerator ReloadApi()
	{
		LoadingIconManager.I.ShowLoadingIconAnime();
		// Subscribes again, because ResultReceived unsubscribes after each reply.
		apiRequest.AddPreRequest(API_NAME_INVITE_INFO, null);
		apiRequest.ResultReceived += ResultReceived;
		yield return StartCoroutine(apiRequest.SendRequests());
		LoadingIconManager.I.HideLoadingIconAnime();
	}
}
