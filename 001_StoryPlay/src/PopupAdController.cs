/*
 * Shows an advertising banner popup. AdAPI runs only when the visible flag is set: it fetches lead
 * data with a ten-second timeout, merges non-empty fields into adPopUpParam and starts a banner
 * texture download. When the download callback fires, the banner is sized, the popup is shown and
 * TopController's task updates are paused. Closing the popup or tapping the banner resumes them
 * and hides the popup; a tap also opens the lead URL in the browser or in a web view popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

public class PopupAdController : UnitBehaviour {

	private enum ADV_TYPE {
		/// <summary>
		/// These are the advType values that onBannerButton distinguishes; 0 means no type was
		/// received.
		/// </summary>
		NORMAL = 1,
		PREREG = 2
	}
    
	private enum TranceiveStatus {
		SUCCESS,
		TIMEOUT,
		ERROR
	};
	
	private const float timeOutTime = 10.0f;

	public const string LEAD_API_URL = "https://adv.example/lead_test/ggl/get_so_lead_link.php?link_id=124";

	private ApiRequest request;
	private GameObject bannerImgObj;
	private GameObject downloadObject;
	private TextureDownLoader textureDownLoader;
	/// <summary>
	/// Accepts any response that contains a brace pair somewhere in its text.
	/// </summary>
	private Regex json_regex = new Regex(@"\{(.*)\}");
	private static readonly Regex _gifReg = new Regex(@"\.gif");
	private WWW www;
	private float tranceiveTerm;
	private TranceiveStatus tranceiveStatus;
	public PopupAdManager.AdPopUpParam adPopUpParam;
	private NewsPopup newsCtrl = null;

	protected override void Awake()
	{
		adPopUpParam = new PopupAdManager.AdPopUpParam();
		// The downloader lives on its own new GameObject, and OnLoadCallBack is subscribed to it
		// once here.
		downloadObject = new GameObject(); 
		downloadObject.name = "TextureDownloadObject";
		textureDownLoader = downloadObject.AddComponent<TextureDownLoader>();
		textureDownLoader.loadCallBack += OnLoadCallBack;
		bannerImgObj = transform.FindChild("Banner").gameObject;
	}
	
	public override void PreRequest(ApiRequest request)
	{
		// Kept for CheckPreregBonus and PreregRegist, so those calls need PreRequest to have run
		// first.
		this.request = request;
	}
	
	public override void OnRequestCompleted()
	{
	}
	
	public void SetAdParameter()
	{
		// Shares the manager's object rather than copying it, so later writes by EndAdAPI also
		// change PopupAdManager's info.
		adPopUpParam = PopupAdManager.I.GetInfo;
	}

	public void AdAPI()
	{
		if(adPopUpParam.visibleFlag)
			StartCoroutine(RequestWWWDirectUrl(LEAD_API_URL));
		else
			return;
	}
	
	private void EndAdAPI(JsonData data)
	{
		switch(tranceiveStatus)
		{
			case TranceiveStatus.SUCCESS:
				// A field is overwritten only when its key is present and non-empty or non-zero,
				// so values from the manager otherwise remain.
				if(data.Keys.Contains("lead_url") && Convert.ToString(data["lead_url"]) != string.Empty)
				{
					adPopUpParam.leadUrl = Convert.ToString(data["lead_url"]);
				}
				if(data.Keys.Contains("lead_img_path") && Convert.ToString(data["lead_img_path"]) != string.Empty)
				{
					adPopUpParam.leadImgPath = Convert.ToString(data["lead_img_path"]);
				}
				if(data.Keys.Contains("adv_type") && (int)data["adv_type"] != 0)
				{
					adPopUpParam.advType = (int)data["adv_type"];
				}
				if(data.Keys.Contains("prereg_id") && (int)data["prereg_id"] != 0)
				{
					adPopUpParam.m_prereg_id = (int)data["prereg_id"];
				}
				
				ShowPopup();
			break;

			case TranceiveStatus.TIMEOUT:
				throw(new Exception("AdAPI is TimeOut"));

			case TranceiveStatus.ERROR:
				throw(new Exception("AdAPI is Error"));
		}
	}
	
	private void ShowPopup()
	{
		if(!adPopUpParam.visibleFlag)
			return;
			
		if(adPopUpParam.leadImgPath == string.Empty)
			return;
			
		// Any path containing .gif, such as banner.gif, ends here with no popup.
		if(_gifReg.IsMatch(adPopUpParam.leadImgPath))
			return;
        

        UITexture banner = bannerImgObj.GetComponent<UITexture>();
		textureDownLoader.GetTextureByFullPath(banner, adPopUpParam.leadImgPath, name, null);
	}
	
	public void OnLoadCallBack(GameObject loadObject,  bool bLoadEnd, bool bSetTexture)
	{	
		UITexture uiTex = bannerImgObj.GetComponent<UITexture>();

		BoxCollider boxCol  = bannerImgObj.GetComponent<BoxCollider>();

		// Sizes the banner and its collider to the texture, so a 600x400 image gives a 600x400x1
		// collider.
		if(uiTex.mainTexture != null)
		{	
			uiTex.width = uiTex.mainTexture.width;
			uiTex.height = uiTex.mainTexture.height;
			boxCol.size = new Vector3(uiTex.width, uiTex.height, 1f);
        }

		GetComponent<Popup3DAnimator>().showPopup(false);

		// Pauses TopController's task updates while the popup is open; the close and banner
		// handlers resume them.
		if (GameObject.Find("TopController"))
			GameObject.Find ("TopController").GetComponent<TopController> ().IsTaskUpdate (false);
	}

	public void onCloseButton()
	{
        //子の閉じるボタン
		if(GameObject.Find("TopController"))
			GameObject.Find("TopController").GetComponent<TopController>().IsTaskUpdate(true);

       
		
		GetComponent<Popup3DAnimator>().hidePopup();
	}

	public void onBannerButton()
	{
		if(adPopUpParam.advType != 0)
		{
			// A received advType picks the action. With none, preregBypassFlag routes to the
			// pre-registration web view, and otherwise the lead URL opens.
			switch(adPopUpParam.advType)
			{
				case (int)ADV_TYPE.NORMAL:
					OpenNormalAd();
					break;
				case (int)ADV_TYPE.PREREG:
					if(PreregKeyNullCheck(adPopUpParam.m_prereg_id))
					{
						OpenPreregAd(adPopUpParam.m_prereg_id);
					}
					break;
				default:
					break;
			}
		}
		else if(adPopUpParam.preregBypassFlag)
		{
			if(PreregKeyNullCheck(adPopUpParam.m_prereg_id))
			{
				OpenPreregAd(adPopUpParam.m_prereg_id);
			}
			else
			{
				// This return leaves the popup open.
				return;
			}
		}
		else
		{
			OpenNormalAd();
		}

		if(GameObject.Find("TopController"))
			GameObject.Find("TopController").GetComponent<TopController>().IsTaskUpdate(true);

		GetComponent<Popup3DAnimator>().hidePopup();
	}

	private void OpenNormalAd()
	{	
		if(GameObject.Find("TopController"))
			GameObject.Find("TopController").GetComponent<TopController>().IsTaskUpdate(true);

		if(adPopUpParam.leadUrl != null && adPopUpParam.leadUrl != string.Empty)
		{
			Application.OpenURL(adPopUpParam.leadUrl);
		}
		
	}

	private void OpenPreregAd(int m_prereg_id)
	{
		PopupUtility.CreateWebViewPopup(adPopUpParam.leadUrl,
			true, "WebView", null, true,false);
	}

	private bool PreregKeyNullCheck(int key)
	{
		if(string.Empty == Convert.ToString(key))
			return false;
		return true;
	}

	private IEnumerator RequestWWWDirectUrl(string url)
	{
		www = new WWW(url);

		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));
		
		if(www.error != null)
			throw(new Exception("AdAPI Untiy www is Error : " + www.error));

		if(www.isDone)
		{
			if(string.IsNullOrEmpty(www.text))
			{
				Debug.Log("www.text == null. | Check Web server status! or Web API !");
				tranceiveStatus = TranceiveStatus.ERROR;
			}
			else if (json_regex.IsMatch(www.text))
			{
				// Drops the first and last characters, so a response such as ({...}) is reduced to
				// {...} before parsing.
				string jsonString = www.text.Substring(1, www.text.Length - 2);

				JsonData adResult = JsonMapper.ToObject(jsonString);
				tranceiveStatus = TranceiveStatus.SUCCESS;
				EndAdAPI(adResult);
			}
			else
			{
				Debug.Log("www.text is Not JSON. | Check Web server Response! or Web API !");
			}
		}
	}
	
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www)
	{
		float requestTime = Time.time;
		while (false == www.isDone)
		{
			// Gives up after timeOutTime seconds of game time and marks TIMEOUT;
			// RequestWWWDirectUrl continues after this loop either way.
			tranceiveTerm = Time.time - requestTime;
			if (tranceiveTerm < timeOutTime)
				yield return null;
			else
			{
				tranceiveStatus = TranceiveStatus.TIMEOUT;
				break;
			}
		}
		yield return null;
	}

	//Prereg bonus
    public void CheckPreregBonus()
    {
		request.AddPreRequest("adpopup/prereg/completion_check", null);
		StartCoroutine(request.SendRequests());
	}
	

	//Prereg Regist
	public void PreregRegist()
	{
		IDictionary parameter = new Dictionary<string, string>
		{
			{"vid", NsPlugin.GetSecureUDID()},
		};

		// Registers the device ID from NsPlugin, sent as vid, through the request kept by
		// PreRequest.
		request.AddPreRequest("adpopup/prereg/regist", parameter);
		StartCoroutine(request.SendRequests());
	}
}
