using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class AvatarManager
{
    //キャラクター情報取得時に受け取るジェイソンのデータ格納クラスと
    //キャラクター情報の本体
    private AvatarItem      AvatarItem          = null;                 //このゲームで使っているデータ
    private AvatarCategory  AvatarCategory      = null;                 //このゲームで使っているカテゴリデータ
    private AvatarParts     AvatarParts         = null;                 //このゲームで使ってパーツコード
    private AvatarCoordinate AvatarCoordinate   = null;                 //コーデ番号毎アイテム情報
    /// <summary>
    /// RequestSnapPost resets this to 0, and ResponseSnapPost sets it from bonus_coin.
    /// </summary>
    private int bonusCoin = 0;          //ウインドウショット撮影によって取得したコイン
    /// <summary>
    /// These defaults (1, 2, 1) hold until SetItems finds avatar_sell_rate or dia_use in a reply.
    /// </summary>
    private float avatarSellRate = 1f;  //アバターアイテム売却レート
    private int diaUseCount = 2;        //ドレッシングルーム利用可能回数
    private int closetEffectCount = 1;  //ドレッシングルームの効果回数

    /// <summary>
    /// Keyed by item id. SetItemInfo fills it as a whole and GetItemInfo reads it.
    /// </summary>
    private Dictionary<int,ItemInfo> itemInfos = new Dictionary<int, ItemInfo>();

    /// <summary>
    /// Read-only copy of the AvatarItem.Items fields, filled through Utility.JsonToObject in
    /// SetItemInfo.
    /// </summary>
    public class ItemInfo
    {
        //アイテムID
        public readonly int   ITEM_ID;
            
        //アイテムカテゴリID
        public readonly int   CATEGORY_ID;
	
        //パーツID
        public readonly int   PARTS_ID;
        
        //購入に必要なポイント
        public readonly int   USE_APPLI_POINT;
        
        //アピールポイント
        public readonly int   CHARM;
        
        //買取価格
        public readonly int   OPTION_01;
        
        //未使用で現在も不明
        public readonly int   OPTION_02;
        
        //アイテム名
        public readonly string  NAME;

        //買取可能フラグ 1=可能 0=不可
        public readonly int  SALE_FLAG;
    }
	
    #region - コンストラクタ
    // コンストラクタ
    AvatarManager()
    {
    }
    private static AvatarManager instance = new AvatarManager();
    public static AvatarManager GetInstance()
    {
        return instance;
    }
    public static AvatarManager I { get { return instance; } }

    #endregion - コンストラクタ

    public float GetAvatarSellRate()
    {
        return avatarSellRate;
    }
    public int GetBonusCoin()
    {
        return bonusCoin;
    }
    public int DiaUseCount()
    {
        return diaUseCount;
    }
    public int ClosetEffectCount()
    {
        return closetEffectCount;
    }
    #region - 各API呼び出し処理
    //-----------------------------------------------------------
    //このキャラクターのアバター作成 
    //-----------------------------------------------------------
    private class CreateParam : SnsId
    {
        public CreateParam(int sns_id, int type)
            : base(sns_id)
        {
        }
    }

    /// <summary>
    /// Enqueues avatar creation for the logged-in user (SaveData.I.UserID), the same user whose
    /// status SetAvatar updates.
    /// </summary>
    public static void CreateAvatar(ApiRequest request)
    {
        //サーバーでアバター作成
        request.AddPreRequest("/avatar/self/create", new CreateParam(SaveData.I.UserID, 0));
    }

    /// <summary>
    /// Stores data.url as the logged-in user's avatar URL. A reply without a data member leaves the
    /// URL unchanged.
    /// </summary>
    public static void SetAvatar(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("avatar create request is failed." + data["error_msg"].ToString());
        }
        // ユーザステータス取得
        UserStatus userStatus = UserStatusManager.I.FindUserStatus(SaveData.I.UserID);

        if (data.TryGetValue("data", out data))
        {
            userStatus.avatarStatus.AvatarUrl = Utility.JsonToString("url", data);
        }
    }




    //-----------------------------------------------------------
    //アイテム情報取得
    //-----------------------------------------------------------
    public static void RequestItems(ApiRequest request, int sns_id)
    {
        // SetItems expects its @params to be an SnsId like this one, naming whose closet to
        // refill.
        request.AddPreRequest("/avatar/self/closet_item_get", new SnsId(sns_id));
    }

    public void SetItems(object @params, JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("avatar item request is failed." + data["error_msg"].ToString());
        }

        JsonData avatar_sell_rate;

        // The rate is parsed from the JSON value's string form; when the key is absent, the
        // previous rate is kept.
        if( data.TryGetValue( "avatar_sell_rate", out avatar_sell_rate ) )
        {
            this.avatarSellRate = float.Parse( avatar_sell_rate.ToString() );
        }

        JsonData dia_use_count;
        if (data.TryGetValue("dia_use", out dia_use_count))
        {
            // use_count and effect_count are both read from the dia_use object.
            this.diaUseCount = Utility.JsonToInt("use_count", dia_use_count);
            this.closetEffectCount = Utility.JsonToInt("effect_count", dia_use_count);
        }

        if (data.TryGetValue("data", out data))
        {
            // @params must be an SnsId or a subclass, or this cast throws.
            SnsId id = (SnsId)@params;
            // ユーザステータス取得
            UserStatus userStatus = UserStatusManager.I.FindUserStatus(id.sns_id);
            // The list is cleared before the type check. A None reply therefore leaves it empty,
            // and an unexpected type throws with the list already emptied.
            userStatus.avatar.closets.Clear();

            switch (data.GetJsonType())
            {
            case JsonType.Array:
                Utility.JsonToList<Avatar.Closet>(userStatus.avatar.closets, data);
                break;
            case JsonType.None:
                //data["closet"]の中身が空の場合は空で返ってくるが
                //今回は何も指定してないので問題ないはず
                break;

            default:
                throw new Exception("avatar item request is failed");
            }
        }
    }
    /// <summary>
    /// Puton and sell send ids in closet_list, while putoff uses ClosetPutOffListParam with
    /// item_list.
    /// </summary>
    private class ClosetListParam : SnsId
    {
        public int[] closet_list;
        public ClosetListParam(int[] items)
        {
            closet_list = items;
        }
    }

    private class ClosetPutOffListParam : SnsId
    {
        public int[] item_list;
        public ClosetPutOffListParam(int[] items)
        {
            item_list = items;
        }
    }



    //-----------------------------------------------------------
    //キャラクターアイテム リスト更新
    //-----------------------------------------------------------
    public static void GetCategoryItemGet(ApiRequest request)
    {
        // Sends 0 as item_category_id, the same value as AvatarCategoryInfo.Category.All.
        request.AddPreRequest("/avatar/self/category_item_get", new Dictionary<string, int>() { { "item_category_id", 0 } });
    }

    public void RegistCategoryItemMaster(JsonData data)
    {
        if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data))
        {
            throw new Exception("invalid house category item json.");
        }

        // Created on first load and later cleared in place, so a caller holding the object from
        // GetAvatarItem sees the new rows.
        if (this.AvatarItem == null)
        {
            this.AvatarItem = new AvatarItem();
        }
        else
        {
            this.AvatarItem.items.Clear();
        }

        // Item rows sit under data.ITEMS, whereas the category and parts masters read data
        // directly.
        Utility.JsonToList<AvatarItem.Items>(this.AvatarItem.items, data["ITEMS"]);
    }

    public AvatarItem GetAvatarItem()
    {
        return this.AvatarItem;
    }

    //-----------------------------------------------------------
    //キャラクターアイテムカテゴリマスタ 更新
    //-----------------------------------------------------------
    public static void GetCategoryMasterGet(ApiRequest request)
    {
        request.AddPreRequest("/avatar/self/category_get",
            new Dictionary<string, int>()
            {
                { "item_list", 0 },
                { "parent_item_category_id", 0 }
            });
    }

    public void RegistCategoryMaster(JsonData data)
    {
        if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data))
        {
            throw new Exception("invalid category item json.");
        }

        if (this.AvatarCategory == null)
        {
            this.AvatarCategory = new AvatarCategory();
        }
        else
        {
            this.AvatarCategory.categorys.Clear();
        }

        Utility.JsonToList<AvatarCategory.CATEGORYS>(this.AvatarCategory.categorys, data);
    }

    //-----------------------------------------------------------
    //キャラクターパーツマスタ 更新
    //-----------------------------------------------------------
    public static void GetPartsMasterGet(ApiRequest request)
    {
        request.AddPreRequest("/avatar/self/parts_get", null);
    }

    public void RegistPartsMaster(JsonData data)
    {
        if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data))
        {
            throw new Exception("invalid parts item json.");
        }

        if (this.AvatarParts == null)
        {
            this.AvatarParts = new AvatarParts();
        }
        else
        {
            this.AvatarParts.parts.Clear();
        }

        Utility.JsonToList<AvatarParts.PARTS>(this.AvatarParts.parts,data);
    }

    //-----------------------------------------------------------
    //アバターウインドーショット
    //-----------------------------------------------------------
    public void RequestSnapPost( ApiRequest request )
    {
        // Cleared before the call so that a reply without bonus_coin leaves 0 rather than the
        // coins from an earlier snap.
        this.bonusCoin = 0;

        request.AddPreRequest("/avatar/self/snap_post", null);
    }

    public void ResponseSnapPost(JsonData data)
    {
        if(data == null || (int)data["result"] != 0 )
        {
            throw new Exception("invalid request snap post.");
        }

        JsonData bonus_coin;

        if( data.TryGetValue( "bonus_coin", out bonus_coin ) )
        {
            bonusCoin = int.Parse( bonus_coin.ToString() );
        }
    }

    //-----------------------------------------------------------
    //コーデ追加
    //-----------------------------------------------------------
    public void RequestCoordinateAdd( ApiRequest request ,int number)
    {
        // ClosetCoordinate adds only the coordinate number to SnsId.
        request.AddPreRequest( "/avatar/self/coordinate_add", new ClosetCoordinate( number ) );
    }

    public void ResponseCoordinateAdd( JsonData data )
    {
        if (data == null || (int)data["result"] != 0 )
        {
            throw new Exception("invalid request coordinateAdd.");
        }
    }

    //-----------------------------------------------------------
    //コーデアイテム情報取得
    //-----------------------------------------------------------
    public void RequestCoordinateGet( ApiRequest request,int number)
    {
        request.AddPreRequest("/avatar/self/coordinate_get", new ClosetCoordinate( number ));
    }

    public void ResponseCoordinateGet(object @params, JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("avatar CoordinateGet request is failed." + data["error_msg"].ToString());
        }

        if (data.TryGetValue("data", out data))
        {
            SnsId id = (SnsId)@params;
            // ユーザステータス取得
            UserStatus userStatus = UserStatusManager.I.FindUserStatus(id.sns_id);
            // Handled as in SetItems: the list is cleared first, an Array refills it, None leaves
            // it empty and any other type throws.
            userStatus.avatarCoordinate.closets.Clear();

            switch (data.GetJsonType())
            {
            case JsonType.Array:
                Utility.JsonToList<AvatarCoordinate.Coordinate>(userStatus.avatarCoordinate.closets, data);
                break;
            case JsonType.None:
                //data["closet"]の中身が空の場合は空で返ってくるが
                //今回は何も指定してないので問題ないはず
                break;

            default:
                throw new Exception("avatar CoordinateGet request is failed");
            }
        }
    }

    //-----------------------------------------------------------
    //アイコンキャッシュ削除
    //-----------------------------------------------------------
    static void ClearCacheImage()
    {
        // Drops the logged-in user's cached icons, whichever closet ids were sent.
        AvatarIconController.ClearCache(SaveData.I.UserID);
    }

    //-----------------------------------------------------------
    //アイテム着る
    //-----------------------------------------------------------
    public static void RequestItemPuton(ApiRequest request, params int[] closetId)
    {
        request.AddPreRequest("/avatar/self/closet_item_puton", new ClosetListParam(closetId));
        // The cache is cleared as soon as the call is enqueued, before any reply arrives.
        ClearCacheImage();
    }

    //-----------------------------------------------------------
    //アイテム脱ぐ
    //-----------------------------------------------------------
    public static void RequestItemPutoff(ApiRequest request, params int[] closetId)
    {
        request.AddPreRequest("/avatar/self/closet_item_putoff", new ClosetPutOffListParam(closetId));
        ClearCacheImage();
    }

    //-----------------------------------------------------------
    //アイテム売却
    //-----------------------------------------------------------
    public static void RequestItemSell(ApiRequest request, params int[] closetId)
    {
        // Unlike puton and putoff, selling does not clear the icon cache.
        request.AddPreRequest("/avatar/self/closet_item_sell", new ClosetListParam(closetId));
    }

    // 結果のみがでてくるリクエストの応答
    public static void ResponseResult(ApiRequest.Response response)
    {
        // Shared check for calls whose reply carries only result; the exception message names
        // response.method.
        var data = response.data;
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception(response.method + " is failed.");
        }
    }

    //-----------------------------------------------------------
    //キャラクターUrl 取得 系
    //-----------------------------------------------------------
    public static string GetSelfImageUrl(int sns_id)
    {
        // For sns_id 123 this gives public_api/self_image/9/123.png on AVATAR_DOMAIN. The fixed
        // segment 9 appears in every self_image URL built here.
        return string.Format(
            "http://{0}/public_api/self_image/{1}/{2}.png",
            GameConfig.AVATAR_DOMAIN, 9, sns_id);
    }
    public static string GetSelfImageUrl(int sns_id, SelfImageType type)
    {
        return GetSelfImageUrl(sns_id.ToString(), type);
    }
    public static string GetSelfImageUrl(string sns_id, SelfImageType type)
    {
        // None adds no suffix. Any other type appends an underscore and its lower-cased name, so
        // 123 with Trans becomes 123_trans.png.
        string srt =(type == SelfImageType.None) ?
            "http://{0}/public_api/self_image/{1}/{2}.png"
            : "http://{0}/public_api/self_image/{1}/{2}_{3}.png";
        return string.Format(
            srt,
            GameConfig.AVATAR_DOMAIN, 9,
            sns_id, type.ToString().ToLower());
    }
    /// <summary>
    /// キャラクターを指定したイメージURLを取得
    /// </summary>
    /// <param name="id">キャラクターID</param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetHisImageUrl(int id, SelfImageType type)
    {
        // The file name is chara, the id and the lower-cased type: id 5 with thumb gives
        // chara5_thumb.png. None has no branch here and becomes _none.
        return string.Format(
                "http://{0}/public_api/self_image/{1}/chara{2}_{3}.png",
                GameConfig.AVATAR_DOMAIN, 9,id,
                type.ToString().ToLower());
    }

    //-----------------------------------------------------------
    //指定したアイテムを着た時の キャラクターUrl 取得
    //-----------------------------------------------------------
    public static string GetSelfTmpImageUrl( int sns_id , int[] items)
    {
        StringBuilder itemnum = new StringBuilder();
        // Builds items[0]=a&items[1]=b and so on: {10, 25} gives items[0]=10&items[1]=25. An empty
        // array leaves nothing after the question mark.
        for (int i = 0, num = items.Length; i < num; ++i)
        {
            if (0 == i)
            {
                itemnum.Append("items[0]=");
                itemnum.Append(items[0]);
            }
            else
            {
                itemnum.Append("&items[");
                itemnum.Append(i);
                itemnum.Append("]=");
                itemnum.Append(items[i]);
            }
        }

        return string.Format(
            "http://{0}/public_api/self_tmp_image/{1}/{2}.png?{3}",
            GameConfig.AVATAR_DOMAIN, 9, sns_id, itemnum.ToString());
    }

    //-----------------------------------------------------------
    //指定したアイテムを着た時の コーディ画像Url 取得
    //-----------------------------------------------------------
    public static string GetSelfCoordinateImageUrl( int sns_id , int index)
    {
        // The assert rejects index 0. The number is placed between _coordinate. and .png.
        Utility.ASSERT( index != 0 );
        return string.Format(
            "http://{0}/public_api/self_image/{1}/{2}_coordinate.{3}.png",
            GameConfig.AVATAR_DOMAIN, 9, sns_id, index );
    }

    //-----------------------------------------------------------
    //レイヤー画像Url 取得
    //-----------------------------------------------------------
    /// <summary>
    /// レイヤー画像取得URLを作成する
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    /// <param name="type">画像タイプ(獲得画面用とか)</param>
    /// <param name="layerName">レイヤー名( = Layer.ToName() )</param>
    /// <returns></returns>
    public static string GetLayerImageUrl(int itemId, ImageType type, string layerName)
    {
        // Item 100 with Small and layer HairBack gives
        // self_item_layer_image/100_small.HairBack.png.
        return string.Format(
            "http://{0}/public_api/self_item_layer_image/{1}_{2}.{3}.png",
            GameConfig.AVATAR_DOMAIN, itemId, type.ToString().ToLower(), layerName );
    }

    //-----------------------------------------------------------
    //アイテム画像Url 取得
    //-----------------------------------------------------------
    public static string GetThumbnailImageUrl( int itemId )
    {
        // Gives self_item_image/100_thumb.png for item 100.
        return string.Format(
            "http://{0}/public_api/self_item_image/{1}_thumb.png",
            GameConfig.AVATAR_DOMAIN, itemId );
    }

    #endregion - 各API呼び出し処理

    /// <summary>
    /// 指定アイテムのアイテム情報を取得
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    public ItemInfo GetItemInfo(int itemId)
    {
        ItemInfo info;
        // Returns null for any id not loaded by the last SetItemInfo.
        if (!itemInfos.TryGetValue(itemId, out info))
        {
            info = null;
        }
        return info;
    }
    /// <summary>
    /// アイテム情報のリストをクリアする
    /// </summary>
    public void ClearItemInfos()
    {
        this.itemInfos.Clear();
    }

    /// <summary>
    /// レスポンスからアイテム情報を取得
    /// </summary>
    /// <param name="data"></param>
    public void SetItemInfo(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("failed to get self item info.");
        }

        if (data.TryGetValue("data", out data))
        {
            // Old entries are dropped only when the reply has data; a reply without data keeps the
            // previous map.
            this.itemInfos.Clear();

            switch (data.GetJsonType())
            {
            case JsonType.Object:
                // Each key is an item id as text and each value is an item object, so {"100":
                // {...}} is stored under 100. A non-numeric key makes int.Parse throw, and a
                // repeated id makes Add throw.
                foreach (System.Collections.DictionaryEntry entry in data as System.Collections.IDictionary)
                {
                    var item = new ItemInfo();
                    Utility.JsonToObject(item, entry.Value as JsonData);
                    this.itemInfos.Add(int.Parse(entry.Key.ToString()), item);
                }
                break;
            case JsonType.None:    // null の場合 (itemId が無い)
                break;
            default:
                throw new Exception("failed to get self item info.");
            }
        }
    }

    //画像の形態を指定する enum
    public enum SelfImageType
    {
        /// <summary>
        /// Every name except None is lower-cased into a URL suffix by GetSelfImageUrl and
        /// GetHisImageUrl.
        /// </summary>
        None,           //背景付き

        Trans,          //透過バージョン

        small,

        thumb,

        window,

        smallsprite,

        coordinate,

        snap

    }

    /// <summary>
    /// 画像サイズ
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Lower-cased into GetLayerImageUrl file names as normal or small.
        /// </summary>
        Normal = 0,
        Small  = 1,
    }

    //コーデ取得情報
    private class ClosetCoordinate : SnsId
    {
        /// <summary>
        /// Sent by RequestCoordinateAdd and RequestCoordinateGet. Being an SnsId subclass, it also
        /// passes the cast in ResponseCoordinateGet.
        /// </summary>
        public int coordinate_number;
        public ClosetCoordinate( int number )
        {
            coordinate_number = number;
        }
    }
}
