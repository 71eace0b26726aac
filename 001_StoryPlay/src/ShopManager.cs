/*
 * Caches the shop catalogue for the client. Request methods only queue endpoint paths, with small
 * parameter objects, on an ApiRequest. The Set and Response methods take the returned JsonData and
 * throw when it is null or its result is not 0; the Set methods then clear their cached lists and
 * refill them. Item and diamond lists are first parsed into ItemData, given prices by reflection,
 * then converted into ShopItem entries, and notice banners are converted into Banner objects.
 * Readers reach the cached lists, counts and lookups through the single instance returned by
 * GetInstance or I.
 */
using System;
using System.Collections.Generic;

using LitJson;

public sealed class ShopManager
{
    /// <summary>
    /// Parameter object queued with /shop/item/buy; it holds the shop entry id and the how_to_buy
    /// value passed to RequestItemBuy.
    /// </summary>
    private class RequestItemBuyParam
    {
        public int m_shop_id;
        public int how_to_buy;
        public RequestItemBuyParam(int id, int toBuy)
        {
            m_shop_id = id;
            how_to_buy = toBuy;
        }
    }

    /// <summary>
    /// Parameter object queued with /shop/avatar/buy; quick_put stays 0 when RequestAvatarItemBuy
    /// is called without putOn.
    /// </summary>
    private class RequestAvatarItemBuyParam
    {
        public int m_avatar_item_id;
        public int avatar_type;
        public int how_to_buy;
        public int quick_put;
        public RequestAvatarItemBuyParam(int id, int type, int toBuy, int putOn = 0)
        {
            m_avatar_item_id = id;
            avatar_type = type;
            how_to_buy = toBuy;
            quick_put = putOn;
        }
    }

    /// <summary>
    /// Parameter for /shop/stamp/buy, carrying only the stamp series id.
    /// </summary>
    private class RequesStampBuyParam
    {
        public int m_stamp_series_id;
        public RequesStampBuyParam(int id) { m_stamp_series_id = id; }
    }

    /// <summary>
    /// Parameter for /shop/payment/verify_age; the id is the integer value of an EPaymentAgeLimit.
    /// </summary>
    private class RequesSPaymentAgeLimitParam
    {
        public int payment_age_limit_id;
        public RequesSPaymentAgeLimitParam(int id) { payment_age_limit_id = id; }
    }

    /// <summary>
    /// RequestSetAgeConfirmation sends the cast integer of these members, so the explicit values 1
    /// to 3 are what goes out and renumbering them changes the request.
    /// </summary>
    public enum EPaymentAgeLimit
    {
        PAYMENT_AGE_LIMIT_LOW   = 1,       // 12歳以下の方
        PAYMENT_AGE_LIMIT_YOUNG = 2,       // 13歳〜19歳以下の方
        PAYMENT_AGE_LIMIT_ADULT = 3,       // 20歳以上の方
    }

    /// <summary>
    /// _SetPrice and _SetItemPrice match these public field names by reflection against keys under
    /// "price", so renaming or adding a public field changes which keys are read.
    /// </summary>
    public class PriceData
    {
        public int    coin_price;
        public int    platform_price;
        public int    diamond_price;
        
        public PriceData() { }

        public void Clear()
        {
            coin_price = 0;
            platform_price = 0;
            diamond_price = 0;
        }
    }

    /// <summary>
    /// SetShopNotice clears and refills this object in place, so pickup_item and both lists stay
    /// the same objects across refreshes.
    /// </summary>
    public class ShopNotice
    {
        public NoticeItem pickup_item = new NoticeItem();
        public List<NoticeItem> ranking_item = new List<NoticeItem>();
        public List<Banner> banner_item = new List<Banner>();

        public ShopNotice() { }

        public void Clear()
        {
            pickup_item.Clear();
            ranking_item.Clear();
            banner_item.Clear();
        }

        /// <summary>
        /// One pickup or ranking entry; the pickup entry is filled field by field in SetShopNotice,
        /// ranking entries through Utility.JsonToList.
        /// </summary>
        public class NoticeItem
        {
            public int    rank;
            public int    item_category_type;
            public int    m_shop_id;
            public int    m_item_id;
            public int    m_avatar_item_id;
            public int    m_avatar_room_item_id;
            public int    m_stamp_series_id;
            public string name;
            public string image_file_name;
            public int    buy_limit_count;
            public string solicitation_text;
            public int    charm;
            public int    item_count;
            public string productCode;
            /// <summary>
            /// Allocated with the entry so that Clear and _SetPrice can write into it directly.
            /// </summary>
            public PriceData price = new PriceData();
            SOLBENEXUnityPurchaseModel purchaseModel;

            /// <summary>
            /// Each entry starts with its own purchase model instance, and Clear replaces it with a
            /// fresh one.
            /// </summary>
            public NoticeItem()
            {
                purchaseModel = new SOLBENEXUnityPurchaseModel();
            }

            public SOLBENEXUnityPurchaseModel PurchaseModel
            {
                set { purchaseModel = value; }
                get { return purchaseModel; }
            }

            public void Clear()
            {
                rank = 0;
                item_category_type = 0;
                m_shop_id = 0;
                m_item_id = 0;
                m_avatar_item_id = 0;
                m_avatar_room_item_id = 0;
                name =  null;
                image_file_name = null;
                buy_limit_count = 0;
                solicitation_text = null;
                charm = 0;
                item_count = 0;
                // productCode goes back to an empty string rather than null, unlike the text
                // fields above.
                productCode = String.Empty;
                price.Clear();
                purchaseModel = new SOLBENEXUnityPurchaseModel();
            }
        }

        /// <summary>
        /// Raw banner record from the notice response; _ConvBannerData turns each one into a Banner
        /// for banner_list and casts transit_type to Banner.ETransitType there.
        /// </summary>
        public class Banner
        {
            public int    m_banner_id;
            public int    page_type;
            public int    transit_type;
            public string banner_file_name;
            public string url;
            public int    sort_number;
            public string start_date;
            public string end_date;

            public Banner() { }
        }
    }

    /// <summary>
    /// Intermediate record for the item and diamond lists: Utility.JsonToList fills it,
    /// _SetItemPrice attaches a new PriceData, and _ConvItemShopDataToItem copies it into an Item.
    /// </summary>
    public class ItemData
    {
        public int    m_shop_id;
        public int    m_item_id;
        public int    item_category_type;
        public string name;
        public string details;
        public string item_file_name;
        public string product_id;
        /// <summary>
        /// Starts null; _SetItemPrice assigns it for each parsed entry.
        /// </summary>
        public PriceData price;

        public ItemData() { }

        public void Clear()
        {
            m_shop_id = 0; 
            m_item_id = 0; 
            item_category_type = 0;

            name = String.Empty; 
            details = String.Empty; 
            item_file_name = String.Empty; 
            product_id = String.Empty;
            price.Clear();
        }
    }

    /// <summary>
    /// One stamp series; SetShopStamp fills stamp_series_list from the series' "stamps" array and
    /// puts a fixed prefix before details.
    /// </summary>
    public class StampData
    {
        public int    m_stamp_series_id;
        public string name;
        public string details;
        public int    sale_flag;
        public int    use_exchange_coin;
        public int    use_sale_exchange_coin;
        public int    sort_number;
        public int    new_flag;
        public int    series_heading_m_stamp_id;
        public List<Stamp> stamp_series_list = new List<Stamp>();

        public StampData() { }

        /// <summary>
        /// Uses the sale price only when sale_flag is exactly 1; e.g. use_exchange_coin 100 and
        /// use_sale_exchange_coin 80 give 80 with sale_flag 1 and 100 with 0 or any other value.
        /// </summary>
        public int GetPrice()
        {
            return (1 == sale_flag) ? use_sale_exchange_coin : use_exchange_coin;
        }

        public void Clear()
        {
            m_stamp_series_id = 0; 
            name = null; 
            details = null; 
            sale_flag = 0; 
            use_exchange_coin = 0;
            use_sale_exchange_coin = 0; 
            sort_number = 0; 
            new_flag = 0; 
            series_heading_m_stamp_id = 0;
            stamp_series_list.Clear();
        }

        /// <summary>
        /// One stamp of a series; the owning StampData's series_heading_m_stamp_id picks which
        /// stamp is the series' main image.
        /// </summary>
        public class Stamp
        {
            public int    m_stamp_id;
            public int    m_stamp_series_id;
            public int    stamp_category_type;
            public string name;
            public string details;
            public string stamp_file_name;   


            public Stamp() { }

            public void clear()
            {
                m_stamp_id = 0; 
                m_stamp_series_id = 0;
                stamp_category_type = 0; 
                name = null;
                details = null;
                stamp_file_name = null;
            }
        }
    }

    /// <summary>
    /// Parameter for /item/self/use_diamond: count is the number used and usage the type passed to
    /// RequestUseDiaItem.
    /// </summary>
    private class UseDiaParam
    {
        public int count;
        public int usage;
        public UseDiaParam(int cnt, int type) { count = cnt; usage = type; }
    }

    /// <summary>
    /// Use and effect counts read from closet_dia_use and house_dia_use in SetShopItem, exposed as
    /// ClosetExtParam and HouseExtParam.
    /// </summary>
    public class ItemExtUseParam
    {
        int useCount;
        int effectCount;

        public ItemExtUseParam() {        }

        public int UseCount
        {
            get { return useCount; }
            set { useCount = value;}
        }
        public int EffectCount
        {
            get { return effectCount; }
            set { effectCount = value; }
        }
    };

    /// <summary>
    /// These collections are owned here and handed out by reference through the properties below;
    /// the Set methods clear and refill them in place, so a caller holding a list sees each
    /// refresh.
    /// </summary>
    private ShopNotice notice_data = new ShopNotice();
    /// <summary>
    /// Converted Banner objects rebuilt by _ConvBannerData, separate from notice_data.banner_item,
    /// which keeps the raw records.
    /// </summary>
    private List<Banner> banner_list = new List<Banner>();
    private List<ShopItem> ticket_item_list = new List<ShopItem>();
    private List<ShopItem> set_item_list = new List<ShopItem>();
    private List<ShopItem> closet_item_list = new List<ShopItem>();
    private List<ShopItem> warehouse_item_list = new List<ShopItem>();
    private List<AvatarShopItem> mission_avatar_list = new List<AvatarShopItem>();
    private List<AvatarShopItem> beauty_avatar_list = new List<AvatarShopItem>();
    private List<AvatarShopItem> dress_avatar_list = new List<AvatarShopItem>();
    private List<AvatarShopItem> house_avatar_list = new List<AvatarShopItem>();

    //スタンプとダイヤ
    private List<StampData> stamp_list = new List<StampData>();
    /// <summary>
    /// Filled from diamond_item_list by SetShopDia.
    /// </summary>
    private List<ShopItem> dia_list = new List<ShopItem>();
    private ItemExtUseParam closetParam = new ItemExtUseParam();
    private ItemExtUseParam houseParam = new ItemExtUseParam();

    /// <summary>
    /// Private, so the static instance below is the only one.
    /// </summary>
    private ShopManager()
    {

    }

    //////////////////////
    // static members
    //////////////////////
    static ShopManager instance = new ShopManager();
    public static ShopManager GetInstance()
    {
        return instance;
    }

    public static ShopManager I
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// PickUpItem and RankingItems expose parts of this same notice_data object.
    /// </summary>
    public ShopNotice NoticeData
    {
        get
        {
            return notice_data;
        }
    }
    public ShopNotice.NoticeItem PickUpItem
    {
        get
        {
            return notice_data.pickup_item;
        }
    }
    public List<ShopNotice.NoticeItem> RankingItems
    {
        get
        {
            return notice_data.ranking_item;
        }
    }
    public List<Banner> BannerList
    {
        get
        {
            return banner_list;
        }
    }
    public List<ShopItem> TicketItems
    {
        get
        {
            return ticket_item_list;
        }
    }
    public List<ShopItem> SetItems
    {
        get
        {
            return set_item_list;
        }
    }
    public List<ShopItem> ClosetItems
    {
        get
        {
            return closet_item_list;
        }
    }
    public List<ShopItem> WarehouseItem
    {
        get
        {
            return warehouse_item_list;
        }
    }
    public List<AvatarShopItem> MissionAvatarItems
    {
        get
        {
            return mission_avatar_list;
        }
    }
    public List<AvatarShopItem> BeautyAvatarItems
    {
        get
        {
            return beauty_avatar_list;
        }
    }
    public List<AvatarShopItem> DressAvatarItems
    {
        get
        {
            return dress_avatar_list;
        }
    }
    public List<AvatarShopItem> HouseAvatarItems
    {
        get
        {
            return house_avatar_list;
        }
    }
    public List<StampData> StampDataList
    {
        get
        {
            return stamp_list;
        }
    }
    public List<ShopItem> DiaItems
    {
        get
        {
            return dia_list;
        }
    }

    public ItemExtUseParam ClosetExtParam
    {
        get { return closetParam; }
    }
    public ItemExtUseParam HouseExtParam
    {
        get { return houseParam; }
    }

    /// <summary>
    /// The count properties read through the list properties, so they reflect whatever the lists
    /// currently hold.
    /// </summary>
    public int RankingItemCount
    {
        get
        {
            return RankingItems.Count;
        }
    }
    public int TicketCount
    {
        get
        {
            return TicketItems.Count;
        }
    }
    public int SetItemCount
    {
        get
        {
            return SetItems.Count;
        }
    }
    public int ClosetCount
    {
        get
        {
            return ClosetItems.Count;
        }
    }
    public int WarehouseCount
    {
        get
        {
            return WarehouseItem.Count;
        }
    }
    public int MissionAvatarCount
    {
        get
        {
            return MissionAvatarItems.Count;
        }
    }
    public int BeautyAvatarCount
    {
        get
        {
            return BeautyAvatarItems.Count;
        }
    }
    public int DressAvatarCount
    {
        get
        {
            return DressAvatarItems.Count;
        }
    }
    public int HouseAvatarCount
    {
        get
        {
            return HouseAvatarItems.Count;
        }
    }
    public int BannerCount
    {
        get
        {
            return BannerList.Count;
        }
    }
    public int StampListCount
    {
        get
        {
            return StampDataList.Count;
        }
    }
    public int DiaItemCount
    {
        get
        {
            return DiaItems.Count;
        }
    }

    /////////////////////

    public Banner GetBanner(int index)
    {
        // An index below 0 or at or past BannerCount raises the assert with the exception message
        // and falls through to return null.
        try
        {
            return banner_list[index];
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Utility.ASSERT_MESS(false, ex.Message);
        }

        return null;
    }

    /// <summary>
    /// Linear search returning the first series with this id, or null when none matches.
    /// </summary>
    public StampData GetStampData(int seriesId)
    {
        foreach (StampData item in stamp_list)
        {
            if (item.m_stamp_series_id == seriesId)
            {
                return item;
            }
        }

        //nullは無い、という前提。
        return null;
    }
    /// <summary>
    /// Returns the series' own stamp list, not a copy, or null when the id is unknown.
    /// </summary>
    public List<StampData.Stamp> GetSeriesStamps(int seriesId)
    {
        foreach (StampData item in stamp_list)
        {
            if (item.m_stamp_series_id == seriesId)
            {
                return item.stamp_series_list;
            }
        }

        //nullは無い、という前提。
        return null;
    }
    /// <summary>
    /// Finds the series, then the stamp whose id equals its series_heading_m_stamp_id, and returns
    /// that stamp's file name; null if either lookup fails.
    /// </summary>
    public string GetSeriesStampMainTextureName(int seriesId)
    {
        foreach (StampData item in stamp_list)
        {
            if (item.m_stamp_series_id == seriesId)
            {
                foreach (StampData.Stamp stamp in item.stamp_series_list)
                {
                    if (item.series_heading_m_stamp_id == stamp.m_stamp_id)
                    {
                        return stamp.stamp_file_name;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Searches every series for the stamp id and returns the first matching file name, or null.
    /// </summary>
    public string GetStampTextureName(int stampId)
    {
        foreach (StampData item in stamp_list)
        {
            foreach (StampData.Stamp stamp in item.stamp_series_list)
            {
                if(stamp.m_stamp_id == stampId)
                {
                    return stamp.stamp_file_name;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Queues all five shop list requests and then the story route list; nothing is parsed here,
    /// only paths are added to the request.
    /// </summary>
    public void RequestShopItems(ApiRequest request)
    {
        RequestShopNotice(request);
        RequestGetItems(request);
        RequestGetAvatarItems(request);
        RequestGetStampItems(request);
        RequestGetDiaItems(request);

        request.AddPreRequest("/story/route/get_list", null);
    }

    /// <summary>
    /// Queues just the lists a category needs: Avatar also asks for the item list, and a category
    /// not in the switch queues nothing but the route list, which every call adds last.
    /// </summary>
    public void RequestShopItems(ApiRequest request, EShopCategory categoryId)
    {
        switch (categoryId)
        {
            case EShopCategory.Top:
                {
                    RequestShopNotice(request);
                    break;
                }
            case EShopCategory.Avatar:
                RequestGetAvatarItems(request);
                RequestGetItems(request);
                break;
            case EShopCategory.Item:
                RequestGetItems(request);
                break;
            case EShopCategory.Stamp:
                RequestGetStampItems(request);
                break;
            case EShopCategory.Dia:
                RequestGetDiaItems(request);
                break;
        }
        
        request.AddPreRequest("/story/route/get_list", null);
    }

    public void RequestShopNotice(ApiRequest request)
    {
        request.AddPreRequest("/shop/top/get_list", null);
    }

    public void RequestGetItems(ApiRequest request)
    {
        request.AddPreRequest("/shop/item/get_list", null);
    }


    public void RequestGetAvatarItems(ApiRequest request)
    {
        request.AddPreRequest("/shop/avatar/get_list", null);
    }

    public void RequestGetStampItems(ApiRequest request)
    {
        request.AddPreRequest("/shop/stamp/get_list", null);
    }

    public void RequestGetDiaItems(ApiRequest request)
    {
        request.AddPreRequest("/shop/payment/get_list", null);
    }


    public void RequestSetAgeConfirmation(ApiRequest request, EPaymentAgeLimit ageLimit)
    {
        request.AddPreRequest("/shop/payment/verify_age", new RequesSPaymentAgeLimitParam((int)ageLimit));
    }

    /// <summary>
    /// shopId becomes m_shop_id and toBuy becomes how_to_buy in the queued parameter.
    /// </summary>
    public void RequestItemBuy(ApiRequest request, int shopId, int toBuy)
    {
        request.AddPreRequest("/shop/item/buy", new RequestItemBuyParam(shopId, toBuy));
    }

    /// <summary>
    /// Only validates: throws when the response is missing or its result is not 0, and caches
    /// nothing.
    /// </summary>
    public void ResponseItemBuy(JsonData data)
    {

        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }
    }

    /// <summary>
    /// Queues the purchase, then a refresh of the avatar shop list, then the current user's closet
    /// items (the self closet when type is 1, the house closet for any other type), then the shop
    /// top list. The user id is read from SaveData when the request is queued.
    /// </summary>
    public void RequestAvatarItemBuy(ApiRequest request, int shopId, int type, int toBuy, int putOn = 0)
    {
        request.AddPreRequest("/shop/avatar/buy", new RequestAvatarItemBuyParam(shopId, type, toBuy, putOn));

        request.AddPreRequest("/shop/avatar/get_list", null);
        if (type == 1)
        {
            request.AddPreRequest("/avatar/self/closet_item_get", new SnsId(SaveData.I.UserID));
            //WebViewAvatarResetを利用できるように
            request.AddPreRequest("/shop/top/get_list", null);
        }
        else
        {
            request.AddPreRequest("/avatar/house/closet_item_get", new SnsId(SaveData.I.UserID));
            //WebViewAvatarResetを利用できるように
            request.AddPreRequest("/shop/top/get_list", null);
        }
    }


    public void ResponseAvatarItemBuy(JsonData data)
    {

        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }
    }

    public void RequestStampItemBuy(ApiRequest request, int stampSeriesId)
    {
        request.AddPreRequest("/shop/stamp/buy", new RequesStampBuyParam(stampSeriesId));
    }

    public void ResponseStampItemBuy(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }
    }

    /// <summary>
    /// num goes into count and type into usage.
    /// </summary>
    public void RequestUseDiaItem(ApiRequest request, int num, int type)
    {
        request.AddPreRequest("/item/self/use_diamond", new UseDiaParam(num, type));
    }




    /// <summary>
    /// Throws before touching notice_data when the response is missing or failed; past that point
    /// notice_data is cleared, so an exception while parsing leaves it partly filled.
    /// </summary>
    public void SetShopNotice(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        notice_data.Clear();
        JsonData og = data["data"];
    {
            // The keys read with Int32.Parse or plain indexing must be present and numeric, or
            // parsing throws; m_shop_id, charm and item_count go through Utility.JsonToInt with
            // the endpoint name instead.
            JsonData jd = og["pickup"];
            notice_data.pickup_item.m_item_id = Int32.Parse(jd["m_item_id"].ToString());
            notice_data.pickup_item.item_category_type = Int32.Parse(jd["item_category_type"].ToString());
            notice_data.pickup_item.m_avatar_item_id = Int32.Parse(jd["m_avatar_item_id"].ToString());
            notice_data.pickup_item.m_avatar_room_item_id = Int32.Parse(jd["m_avatar_room_item_id"].ToString());
            notice_data.pickup_item.m_stamp_series_id = Int32.Parse(jd["m_stamp_series_id"].ToString());
            notice_data.pickup_item.name = jd["name"].ToString();
            notice_data.pickup_item.image_file_name = jd["image_file_name"].ToString();
            notice_data.pickup_item.buy_limit_count = Int32.Parse(jd["buy_limit_count"].ToString());
            notice_data.pickup_item.solicitation_text = jd["solicitation_text"].ToString();
            //ピックアップ
            notice_data.pickup_item.m_shop_id = Utility.JsonToInt("m_shop_id", jd, "/shop/top/get_list");
            notice_data.pickup_item.charm = Utility.JsonToInt("charm", jd, "/shop/top/get_list");
            notice_data.pickup_item.item_count = Utility.JsonToInt("item_count", jd, "/shop/top/get_list");
            notice_data.pickup_item.productCode = jd["product_id"].ToString();
            // Keys missing under "price" keep the zeros left by Clear.
            _SetPrice(notice_data.pickup_item.price, jd);

            // A ranking_item that is not an array is treated as broken data and throws, while a
            // banner that is not an array only logs.
            jd = og["ranking_item"];
            if (jd.IsArray)
            {
                Utility.JsonToList<ShopNotice.NoticeItem>(notice_data.ranking_item, jd);
            }
            else
            {
                throw new Exception("broken ranking list data.");
            }

            jd = og["banner"];
            if (jd.IsArray)
            {
                Utility.JsonToList<ShopNotice.Banner>(notice_data.banner_item, jd);
            }
            else
            {
                UnityEngine.Debug.Log("Please Set BannerData.");
            }

            // Runs even when banner was not an array; banner_item is then empty, so banner_list
            // ends up empty too.
            _ConvBannerData(notice_data.banner_item);
        }
    }

    /// <summary>
    /// Clears all four avatar lists, then fills each from its array under shop_data; a list whose
    /// value is not an array only logs and stays empty.
    /// </summary>
    public void SetShopAvatar(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        mission_avatar_list.Clear();
        dress_avatar_list.Clear();
        beauty_avatar_list.Clear();
        house_avatar_list.Clear();

        JsonData og = data["shop_data"];
        JsonData jd = og["mission_avatar_list"];

        if (jd.IsArray)
        {
            Utility.JsonToList<AvatarShopItem>(mission_avatar_list, jd);
        }
        else
        {
            UnityEngine.Debug.Log("Please Set AvatarData.");
        }

        jd = og["dress_avatar_list"];
        if (jd.IsArray)
        {
            Utility.JsonToList<AvatarShopItem>(dress_avatar_list, jd);
        }
        else
        {
            UnityEngine.Debug.Log("Please Set AvatarData.");
        }

        jd = og["beauty_avatar_list"];
        if (jd.IsArray)
        {
            Utility.JsonToList<AvatarShopItem>(beauty_avatar_list, jd);
        }
        else
        {
            UnityEngine.Debug.Log("Please Set AvatarData.");
        }

        jd = og["house_avatar_list"];
        if (jd.IsArray)
        {
            Utility.JsonToList<AvatarShopItem>(house_avatar_list, jd);
        }
        else
        {
            UnityEngine.Debug.Log("Please Set AvatarData.");
        }
    }

    /// <summary>
    /// Fills the four item lists from shop_data in the same three steps for each: JsonToList into a
    /// scratch list, _SetItemPrice by index from the same array, then conversion into ShopItem
    /// entries.
    /// </summary>
    public void SetShopItem(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }
        //ItemDataにする

        ticket_item_list.Clear();
        set_item_list.Clear();
        closet_item_list.Clear();
        warehouse_item_list.Clear();

        // Reused for each category and cleared before each reuse, because _ConvItemShopDataToItem
        // appends every entry it is given.
        List<ItemData> workItemData = new List<ItemData>();
        JsonData jd = data["shop_data"];
        JsonData jtd = jd["ticket_item_list"];

        if (jtd.IsArray)
        {
            Utility.JsonToList<ItemData>(workItemData, jtd);
            _SetItemPrice(workItemData, jtd);
        }

        // Runs even when the array is missing, converting an empty list so the target stays empty.
        _ConvItemShopDataToItem(ticket_item_list, workItemData);

        jtd = jd["set_item_list"];
        workItemData.Clear();

        if (jtd.IsArray)
        {
            Utility.JsonToList<ItemData>(workItemData, jtd);
            _SetItemPrice(workItemData, jtd);
        }

        _ConvItemShopDataToItem(set_item_list, workItemData);

        jtd = jd["closet_item_list"];
        workItemData.Clear();

        if (jtd.IsArray)
        {
            Utility.JsonToList<ItemData>(workItemData, jtd);
            _SetItemPrice(workItemData, jtd);
        }

        _ConvItemShopDataToItem(closet_item_list, workItemData);

        jtd = jd["warehouse_item_list"];
        workItemData.Clear();

        if (jtd.IsArray)
        {
            Utility.JsonToList<ItemData>(workItemData, jtd);
            _SetItemPrice(workItemData, jtd);
        }

        _ConvItemShopDataToItem(warehouse_item_list, workItemData);
        //衣装・家具画面用
        JsonData avatarjd = data["closet_dia_use"];
        JsonData housejd = data["house_dia_use"];

        closetParam.UseCount = Utility.JsonToInt("use_count", avatarjd, String.Empty);
        closetParam.EffectCount = Utility.JsonToInt("effect_count", avatarjd, String.Empty);

        houseParam.UseCount = Utility.JsonToInt("use_count", housejd, String.Empty);
        houseParam.EffectCount = Utility.JsonToInt("effect_count", housejd, String.Empty);

    }

    public void SetShopStamp(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        // Cleared first so that stamp_list[i] lines up with jd[i] in the loop below.
        stamp_list.Clear();

        JsonData jd = data["stamp_list"];

        if (jd.IsArray)
        {
            Utility.JsonToList<StampData>(stamp_list, jd);
        }

        // Pairs stamp_list[i] with jd[i], which holds because the list was filled from jd just
        // above; when jd is not an array, num is 0 and the loop is skipped. A series whose
        // "stamps" is not an array throws, leaving the earlier series filled.
        int num = stamp_list.Count;
        for (int i = 0; i < num; i++)
        {
            var jsSeries = jd[i]["stamps"];
            if (jsSeries.IsArray)
            {
                Utility.JsonToList<StampData.Stamp>(stamp_list[i].stamp_series_list, jsSeries);
                // details gets the same fixed prefix that _ConvItemShopDataToItem puts before item
                // details.
                stamp_list[i].details = "[000000]" + stamp_list[i].details;
            }
            else
            {
                throw new Exception("broken stamp_list list data.");
            }
        }
    }
    /// <summary>
    /// Same steps as one category of SetShopItem, reading diamond_item_list into dia_list.
    /// </summary>
    public void SetShopDia(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        dia_list.Clear();
        List<ItemData> workItemData = new List<ItemData>();
        JsonData jd = data["shop_data"];
        JsonData jtd = jd["diamond_item_list"];

        if (jtd.IsArray)
        {
            Utility.JsonToList<ItemData>(workItemData, jtd);
            _SetItemPrice(workItemData, jtd);
        }

        _ConvItemShopDataToItem(dia_list, workItemData);
    }

    //Bannerをコンバート
    public void _ConvBannerData(List<ShopNotice.Banner> bannar)
    {
        //AdapterのBannerListに同期しておくため、clearして更新する。
        banner_list.Clear();

        // Each source banner yields one Banner, in order. url stays null when
        // GameUtility.IsInValidText is true for dat.url. A Web banner gets
        // WebViewConfig.WEBVIEW_ENTRY_POINT put before its url and becomes News only if the full
        // url equals WEBVIEW_NEWS; any other transit type keeps the raw url.
        foreach (ShopNotice.Banner dat in bannar)
        {
            Banner bat = new Banner();

            bat.fileName = dat.banner_file_name;
            bat.url = null;

            bat.eTransitType = (Banner.ETransitType)dat.transit_type;

            String url = dat.url;
            if (!GameUtility.IsInValidText(url))
            {
                if (bat.eTransitType == Banner.ETransitType.Web)
                {
                    bat.url = WebViewConfig.WEBVIEW_ENTRY_POINT + url;
                    bat.viewType = Banner.EViewType.Default;

                    //おしらせ画面の場合
                    if (bat.url == WebViewConfig.WEBVIEW_NEWS)
                    {
                        bat.viewType = Banner.EViewType.News;
                    }
                }
                else
                {
                    bat.url = url;
                }
            }

            banner_list.Add(bat);
        }
    }

    /// <summary>
    /// Reflects over PriceData's public fields. Each field whose name appears under json["price"]
    /// gets that value's text converted to the field type with Convert.ChangeType; e.g.
    /// {"coin_price":"300"} sets coin_price to 300 and leaves the other two fields unchanged. A
    /// field whose conversion raises InvalidCastException is skipped.
    /// </summary>
    private void _SetPrice(PriceData data, JsonData json)
    {

        JsonData jdp = json["price"];
        Type t = typeof(PriceData);
        var fs = t.GetFields();

        foreach (var f in fs)
        {
            JsonData wd;
            if (jdp.TryGetValue(f.Name, out wd))
            {
                try
                {
                    string str = wd.ToString();
                    object value = System.Convert.ChangeType(str, f.FieldType);
                    f.SetValue(data, value);
                }
                catch (InvalidCastException)
                {

                }
            }
        }
    }


    /// <summary>
    /// Pairs list[i] with json[i], so list must hold one ItemData per array element in the same
    /// order, as JsonToList over the same array has just produced. Each item gets a new PriceData,
    /// filled the same way as in _SetPrice.
    /// </summary>
    private void _SetItemPrice(List<ItemData> list, JsonData json)
    {
        int num = list.Count;
        for (int i = 0; i < num; i++)
        {
            JsonData jdp = json[i]["price"];
            Type t = typeof(PriceData);
            var fs = t.GetFields();
            PriceData data = new PriceData();

            foreach (var f in fs)
            {
                JsonData wd;
                if (jdp.TryGetValue(f.Name, out wd))
                {
                    try
                    {
                        string str = wd.ToString();
                        object value = System.Convert.ChangeType(str, f.FieldType);
                        f.SetValue(data, value);
                    }
                    catch (InvalidCastException)
                    {

                    }
                }
            }
            list[i].price = data;
        }
    }

    //アイテム系のデータベースチェックのため、ItemDataから変換
    public void _ConvItemShopDataToItem(List<ShopItem> itemList,List<ItemData> dataList)
    {
        // Appends one ShopItem per ItemData without clearing itemList, so callers clear it first.
        // diamond_price maps to BuyDia, coin_price to BuyCoin and platform_price to BuyMoney, and
        // the category type is cast to Item.EItem. dat.price must already be set.
        foreach (ItemData dat in dataList)
        {
            ShopItem sItem = new ShopItem();

            Item item = new Item();
            item.ShopId = dat.m_shop_id;
            item.ItemId = dat.m_item_id;
            item.ItemName = dat.name;
            item.ItemType = (Item.EItem)dat.item_category_type;
            item.BuyDia = dat.price.diamond_price;
            item.BuyCoin = dat.price.coin_price;
            item.BuyMoney = dat.price.platform_price;
            item.Detail = "[000000]" + dat.details;
            item.ProductCode = dat.product_id;
            item.ImageFileName = dat.item_file_name;
            sItem.ItemData = item;

            itemList.Add(sItem);
        }
    }

}
