using System.Collections.Generic;
using System;

/// <summary>
/// バナー管理
/// </summary>
public sealed class BannerManager{
    private 	List<Banner> 	list;
    private 	List<string> 	nameList;
    private 	BannerManager(){
        init();
    }
    static 		BannerManager	instance = new BannerManager();

    private void init(){
        list = new List<Banner>();
        nameList = new List<string>();
    }

    static public BannerManager GetInstance(){
        return instance;
    }

    static public BannerManager I {
        get {
            return instance;
        }
    }

    public int BannerCount {
        get {
            return list.Count;
        }
    }

    /// <summary>
    /// An out-of-range index, negative included, raises an assertion message and returns null
    /// instead of throwing.
    /// </summary>
    public Banner GetBanner(int index){
        try{
            return list[index];
        }catch(ArgumentOutOfRangeException e){
            Utility.ASSERT_MESS(false, e.Message );
        }
        return null;
    }
    public void SetBanner( LitJson.JsonData data ){
        // Throws on a null or non-zero result before init, so a failed response leaves the
        // previous list intact.
        if (data == null || (int)data["result"] != 0) {
            throw new System.Exception("request is failed.");
        }

        // Clears both lists, so each call replaces the banners rather than appending to them.
        init();
        // The loop count comes from banner_count, not from the length of the data array.
        int listCount = (int)data["banner_count"];

        data = data["data"];

        for (int i=0; i < listCount; i++){
            Banner banner = new Banner();
            int type = int.Parse( data[i]["transit_type"].ToString() );
            Utility.ASSERT(type < 5);
            banner.eTransitType = (Banner.ETransitType)type;

            banner.fileName = data[i]["banner_file_name"].ToString();

            banner.url = null;
            string url = data[i]["url"].ToString();
            // When the url text is invalid, banner.url stays null, and OnClick then ignores the
            // banner.
            if (!GameUtility.IsInValidText(url)) {
                if (banner.eTransitType == Banner.ETransitType.Web) {
                    // Web banners get the entry-point prefix, and they are marked as News only
                    // when the full prefixed URL equals the news constant.
                    banner.url = WebViewConfig.WEBVIEW_ENTRY_POINT + url;
                    banner.viewType = Banner.EViewType.Default;

                    if (banner.url == WebViewConfig.WEBVIEW_NEWS){
                        banner.viewType = Banner.EViewType.News;
                    }
                } else {
                    banner.url = url;
                }
            }

            // Deduplicates by file name, and the first entry wins: two entries named "a.png" give
            // one banner, so BannerCount can be smaller than banner_count.
            if(nameList.Contains(banner.fileName) == false)
            {
                // バナーを追加
                list.Add(banner);
                nameList.Add(banner.fileName);
            }
        }
    }
}
