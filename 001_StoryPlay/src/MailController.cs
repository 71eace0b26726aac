/*
 * Runs the mail screen, starting by queuing character, user info and letter list requests on the
 * scene's request. When the reply is parsed it fills the character filter, shows page 1, and steps
 * through fade-in and header/footer animations to idle. The subTask field decides what each parsed
 * reply and each Update frame does. Tab, filter and pager events all rebuild the visible page from
 * MailDataManager's cached list, ten letters per page. Tapping an entry opens a detail popup
 * cloned from a prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class MailController : SceneController
{
	public MailListController mailList;
	public MailTabController tabs;
	public PullDownMenu mailFilter;
	public PagerController pager;
	public GameObject noMail;

	SubTask subTask;

	MailDataManager.MailType selectedType;
	/// <summary>
	/// Maps a filter option index to a character id; index 0 is the leading all option and has no
	/// entry.
	/// </summary>
	Dictionary<int, int> optionToCharID;
	
	public GameObject mailItemObject;


	protected override void Start()
	{
		tabs.onTabSelected += onTab;
		mailFilter.onSelectEvent += onMailFilterChanged;
		pager.pageChanged += onPageChanged;

		// With this state the first parsed reply is handled as the mail list reply.
		subTask = SubTask.WaitingForMailListApi;

		base.Start();
	}
	
	protected override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest( "/user/character/get_all", null );
		request.AddPreRequest( "/user/sign/get_user_info", null );
		MailDataManager.I.requestMailList(request);

		base.PreRequest(request);
	}

	protected override void OnJsonParsed()
	{
		switch(subTask)
		{
		case SubTask.WaitingForMailListApi:
			initUI();
			break;
		case SubTask.WaitingForMailResult:
			showResultPopup();
			break;
		}
		
		base.OnJsonParsed();
	}

	private void initUI()
	{
		optionToCharID = new Dictionary<int, int>();
		// One slot per character plus the all option; with 4 characters the options are 0 to 4 and
		// characters map from index 1 to 4.
		mailFilter.optionList = new string[CharacterDataManager.I.Count + 1];
		
		int optionIndex = 0;
		
		mailFilter.optionList[optionIndex++] = "すべて";
		
		foreach(var characterData in CharacterDataManager.I.Datas)
		{
			optionToCharID[optionIndex] = characterData.id;
			mailFilter.optionList[optionIndex++] = characterData.name;
		}
		mailFilter.reloadOptions();

		loadPage(1);
		FadeController.FadeIn(0.3f);
		subTask = SubTask.FadeIn;
	}

	private void showResultPopup()
	{
		PopupUtility.ShowLargeClosePopup("ResultPopup", "登録済みのメールアドレスに\nメールを送信しました", null, null);
		subTask = SubTask.Idle;
	}
	
	private void loadPage(int page)
	{
		// Callers pass 1-based pages; from here on the page is 0-based.
		--page;
		List<MailDataManager.MailData> data = null;
		if(mailFilter.selected == 0) // 全員
		{
			data = MailDataManager.I.getAllMail(selectedType);
		}
		else
		{
			data = MailDataManager.I.getCharaMail(selectedType, optionToCharID[mailFilter.selected]);
		}
		// Integer division plus one, so 25 letters give 3 pages and 0 letters give 1.
		pager.updateMaxPages(data.Count / 10 + 1);
		
		mailList.emptyGrid();
		// Shows at most ten letters from page*10; of 25 letters, page 2 shows indices 10 to 19 and
		// page 3 stops after 20 to 24.
		for (int i = 0; i < 10; ++i)
		{
			int dataIndex = page * 10 + i;
			if ( dataIndex >= data.Count )
				break;

			MailDataManager.MailData mail = data[dataIndex];
			MailListController.Entry entry = new MailListController.Entry();
			entry.id = mail.mailID;
			entry.from = mail.from;
			entry.title = mail.title;
			entry.sentDate = mail.sentDate;
			entry.body = mail.body;
			mailList.addEntry(entry);
		}
		
		noMail.SetActive(data.Count == 0);
	}
	
	protected override void Update()
	{
		base.Update();
		// FadeIn waits for the fade to end, then starts the header and footer animations and fires
		// the mail tutorial event once. HeaderAnimation waits until both animations stop, then
		// goes Idle.
		switch(subTask)
		{
		case SubTask.FadeIn:
			if (FadeController.IsExecFade()) return;
			StartHeaderAnime();
			StartFooterAnime();
			subTask = SubTask.HeaderAnimation;
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.mail.ToString());
			break;
		case SubTask.HeaderAnimation:
			if (IsExecFooterAnime () || IsExecHeaderAnime ())
				return;
			subTask = SubTask.Idle;
			break;
		}
	}

	public void onBack()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
	}

	public void onPreMailDetail(MailListController.Entry entry)
	{
		// Clones the detail prefab on each tap and fills its Title, From and ScrollView/Body
		// labels, so those child paths must exist in the prefab.
		GameObject popupObject = Instantiate (mailItemObject) as GameObject;

		UILabel label = popupObject.transform.Find ( "Title" ).GetComponent<UILabel>();
		label.text = Utility.SearchAndReplaceTokens (string.Format("Title: {0}", entry.title));

		label = popupObject.transform.Find ( "From" ).GetComponent<UILabel>();
		label.text = Utility.SearchAndReplaceTokens (string.Format("From：{0}", entry.from));
		
		label = popupObject.transform.Find ( "ScrollView/Body" ).GetComponent<UILabel>();
		label.text = Utility.SearchAndReplaceTokens (entry.body);

		popupObject.SetActive(true);
		mailDetailPopup(popupObject);
	}

	void mailDetailPopup(GameObject popupObject)
	{
		PopupUtility.ShowAllPopup("MailDetailPopUp", null, popupObject, null);
		subTask = SubTask.Idle;
	}

	/// <summary>
	/// selectedType starts as MainStory, the enum's zero value. A tab outside the switch keeps the
	/// previous type, but the list still reloads.
	/// </summary>
	private void onTab(MailTabController.Tab tab)
	{
		switch(tab)
		{
		case MailTabController.Tab.Main:
			selectedType = MailDataManager.MailType.MainStory;
			break;
		case MailTabController.Tab.Event:
			selectedType = MailDataManager.MailType.Event;
			break;
		case MailTabController.Tab.Special:
			selectedType = MailDataManager.MailType.Special;
			break;
		}
		loadPage(1);
	}

	/// <summary>
	/// Filter and tab changes return to page 1, while pager changes load the chosen page.
	/// </summary>
	private void onMailFilterChanged(int selection)
	{
		loadPage(1);
	}
	
	private void onPageChanged(int page)
	{
		loadPage(page);
	}
	
	enum SubTask
	{
		WaitingForMailListApi,
		WaitingForMailResult,
		FadeIn,
		HeaderAnimation,
		Idle,
	}
}
