/*
 * Singleton holding the news lists for each category and the banner list, filled from the server's
 * JSON. SetInformation checks the result code and then, category by category, replaces each list
 * and the banner list with a newly built one. Any reference taken earlier therefore keeps the old
 * contents. All lists start empty, so counts are zero before the first response arrives.
 */
using System.Collections.Generic;
using System;
using LitJson;

//新着情報管理Manager
public sealed class InformationManager
{
#region Attribute

	private List<Information> informationList;
	private List<Information> updateList;
	private List<Information> otherList;
	
	private List<Banner> bannerList;
#endregion
#region Property
	public int BannerCount
	{
		get
		{
			return bannerList.Count;
		}
	}
#endregion
#region Constructor
	// コンストラクタ
	private InformationManager()
	{
		informationList = new List<Information>();
		updateList = new List<Information>();
		otherList = new List<Information>();
		
		bannerList = new List<Banner>();
	}

	// インスタンス
	private static InformationManager instance = new InformationManager();
	public static InformationManager GetInstance()	{ return instance; }
	public static InformationManager I				{ get { return instance; } }
#endregion

#region Public Method

	/// <summary>
	/// Returns the stored list itself, so callers read whatever list was last assigned for that
	/// category.
	/// </summary>
	public List<Information> GetInformationList(Information.ECategoryType categoryType)
	{
		switch(categoryType)
		{
		case Information.ECategoryType.INFO:
			return informationList;
		case Information.ECategoryType.UPDATE:
			return updateList;
		case Information.ECategoryType.OTHER:
			return otherList;
		default:
			throw new Exception("information_category is nothing");
		}
	}
	
	public Banner GetBanner(int index)
	{
		try
		{
			return bannerList[index];
		}
		catch(IndexOutOfRangeException e)
		{
			Utility.ASSERT_MESS(false,e.Message);
		}
		
		return null;
	}

	// お知らせの情報設定
	public void SetInformation(JsonData data)
	{
		// A null response or a nonzero result throws before any list is replaced, so the previous
		// data stays.
		if (data == null || (int)data["result"] != 0)
			throw new Exception("request is failed.");

		data = data["data"];

		// 情報リスト
		JsonData data1 = data["information_list"];
		CreateList(data1,Information.ECategoryType.INFO);

		// 更新リスト
		JsonData data2 = data["update_list"];
		CreateList(data2,Information.ECategoryType.UPDATE);

		// その他リスト
		JsonData data3 = data["other_list"];
		CreateList(data3,Information.ECategoryType.OTHER);

		// バナーリスト
		JsonData data4 = data["banner_list"];
		SetBanner(data4);
	}
#endregion
#region Private Method

	// お知らせリストの作成
	private void CreateList(JsonData data,Information.ECategoryType categoryType)
	{
		int count = data.Count;

		// The list is assigned only after every entry has parsed, so a failure partway leaves that
		// category unchanged, but categories handled earlier have already been replaced.
		List<Information> list = new List<Information>();
		for(int i = 0 ; i < count ; ++i)
		{
			Information info = new Information();
			// The type must be numeric text, otherwise int.Parse throws.
			info.type		= int.Parse(data[i]["information_type"].ToString());
			info.title		= data[i]["title"].ToString();
			info.detail		= data[i]["details"].ToString();
			info.bannerUrl	= data[i]["banner_file_name"].ToString();
			// The entry point is prefixed even when transit_url is empty.
			info.transitUrl	= WebViewConfig.WEBVIEW_ENTRY_POINT + data[i]["transit_url"].ToString();
			info.updateTime	= data[i]["update_time"].ToString();
			list.Add(info);
		}
		
		//おしらせの種類によって入れるリストを変更
		switch(categoryType)
		{
		case Information.ECategoryType.INFO:
			informationList = list;
			break;
		case Information.ECategoryType.UPDATE:
			updateList = list;
			break;
		case Information.ECategoryType.OTHER:
			otherList = list;
			break;
		default:
			throw new Exception("information_category is nothing");
		}
	}
	
	// バナーリストの作成
	private void SetBanner(JsonData data)
	{
		bannerList = new List<Banner>();
		
		int count = data.Count;
		for (int i = 0; i < count; ++i)
		{
			Banner info = new Banner();
			
			//遷移先
			int transit_type = int.Parse(data[i]["transit_type"].ToString());
			// The value is asserted to be under 5 before it is cast to the transit type.
			Utility.ASSERT(transit_type < 5);
			info.eTransitType = (Banner.ETransitType)transit_type;
			info.fileName = data[i]["banner_file_name"].ToString();
			
			info.url = null;
			string urlStr = data[i]["url"].ToString();
			// url stays null when the text fails the validity check.
			if(!GameUtility.IsInValidText(urlStr))
			{
				if(info.eTransitType == Banner.ETransitType.Web)
				{
					info.url = WebViewConfig.WEBVIEW_ENTRY_POINT + urlStr;
					info.viewType = Banner.EViewType.Default;
					// Only a Web banner whose full URL equals the news address gets the News view
					// type; banners of any other type keep the raw string.
					if(info.url == WebViewConfig.WEBVIEW_NEWS)
					{
						info.viewType = Banner.EViewType.News;
					}
				}
				else
				{
					info.url = urlStr;
				}
			}

			bannerList.Add(info);
		}
	}

#endregion
}
