/*
 * Static helpers for the shop: creating or reusing one shop popup found by name, and converting
 * avatar, stamp and notice records into ShopItem objects. Shop items and stamps are also turned
 * into GachaManager.ItemData display templates. The class also decides whether a template refers
 * to anything and whether the age popup must be shown. The notice-based converters pick the
 * concrete item kind from whichever specific id is positive, and they write that kind back into
 * the notice's item_category_type.
 */
using UnityEngine;
using System;

public static class ShopUtility 
{
    /// <summary>
    /// Name given to a newly created popup; FindShopInstance looks it up by this name, which is how
    /// a second create call reuses the first instance.
    /// </summary>
    private const string SHOP_POPUP_INSTANCE_NAME = "ShopPopup";
    
    /// <summary>
    /// Parents the shop under the object named UI Root at panel depth 31, and returns null if that
    /// root cannot be found.
    /// </summary>
    public static Shop CreateShop(Vector3 pos)
    {
        GameObject objRoot = GameUtility.FindGameObject("UI Root");
        if(!Utility.VERIFY(objRoot != null)) return null;
        
        GameObject objInstance = CreateShopInstance(31, objRoot.transform, pos);
        return objInstance.GetComponent<Shop>();
    }
    
    public static Shop CreateShop(Transform rootTrans)
    {
        GameObject objInstance = CreateShopInstance(31, rootTrans, Vector3.zero);
        return objInstance.GetComponent<Shop>();
    }

    public static Shop CreateShop(int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        GameObject objInstance = CreateShopInstance(panelDepth, rootTrans, vecPos);
        return objInstance.GetComponent<Shop>();
    }

    /// <summary>
    /// An existing popup is returned unchanged, so panelDepth, rootTrans and vecPos apply only to a
    /// newly created one. Returns null if the Shop resource cannot be loaded or instantiated.
    /// </summary>
    public static GameObject CreateShopInstance(int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        GameObject existingInstance = FindShopInstance();
        if(existingInstance != null) { return existingInstance; }
        
        GameObject asset = (GameObject)Resources.Load("Shop");
        if(!Utility.VERIFY(asset != null)) return null;
        
        GameObject objInstance = GameUtility.GameInstantiate(asset);
        if(!Utility.VERIFY(objInstance != null)) return null;
        
        objInstance.name = SHOP_POPUP_INSTANCE_NAME;
        
        // Parenting happens before the position is set, so vecPos is local to rootTrans; with a
        // null rootTrans the object stays unparented.
        if(rootTrans != null) { objInstance.transform.parent = rootTrans; }
        objInstance.transform.localPosition = vecPos;
        objInstance.transform.localScale = Vector3.one;
        
        UIPanel panel = objInstance.GetComponent<UIPanel>();
        panel.depth = panelDepth;

        return objInstance;
    }
    
    public static GameObject FindShopInstance()
    {
        // GameObject.Find only returns active objects, so an inactive popup is not found, and a
        // create call would make a new one.
        GameObject existingInstance = GameObject.Find(SHOP_POPUP_INSTANCE_NAME);
        return existingInstance;
    }
    
    /// <summary>
    /// Creates a shop item.
    /// </summary>
    /// <returns>The shop item.</returns>
    /// <param name="shopItem">AvatarShopItem.</param>
    /// <param name="isHouseItem">アイコンが家具のものならtrue</param>
    public static ShopItem createShopItem(AvatarShopItem shopItem, bool isHouseItem)
    {
        // ShopId and ItemId both come from ITEM_ID. The coin price comes from USE_APPLI_POINT and
        // the diamond price from EXCHANGE_COIN, with no money price.
        ShopItem item = new ShopItem();
        item.ItemData = new Item();
        item.ItemData.ShopId    = shopItem.ITEM_ID;
        item.ItemData.ItemId    = shopItem.ITEM_ID;
        item.ItemData.ItemName  = shopItem.NAME;
        item.ItemData.Detail    = string.Empty;
        
        item.ItemData.BuyCoin   = shopItem.USE_APPLI_POINT;
        item.ItemData.BuyDia    = shopItem.EXCHANGE_COIN;
        item.ItemData.BuyMoney  = 0;

        item.ItemData.ItemType = isHouseItem == true ? Item.EItem.Interior : Item.EItem.Avatar;

        item.Charm      = shopItem.CHARM;
        item.Num        = shopItem.ITEM_COUNT;
        
        return item;
    }

    /// <summary>
    /// Creates a shop item.
    /// </summary>
    /// <returns>The shop item.</returns>
    /// <param name="shopItem">StampData</param>
    /// <param name="imgFileName">Item file name.</param>
    public static ShopItem createShopItem(ShopManager.StampData shopItem, string imgFileName)
    {
        // Uses the series id as ItemId and leaves ShopId unset; the item is priced only in
        // diamonds, through GetPrice.
        ShopItem item = new ShopItem();
        item.ItemData = new Item();
        item.ItemData.ItemId    = shopItem.m_stamp_series_id;
        item.ItemData.ItemName  = shopItem.name;
        item.ItemData.Detail    = shopItem.details;
        
        item.ItemData.BuyDia    = shopItem.GetPrice();
        item.ItemData.BuyCoin   = 0;
        item.ItemData.BuyMoney  = 0;

        item.ItemData.ImageFileName = imgFileName;
        // Only a flag value of 1 counts as set; 0 or any other value gives false.
        item.SaleItem = shopItem.sale_flag == 1 ? true : false;
        item.NewItem = shopItem.new_flag == 1 ? true : false;

        item.ItemData.ItemType = Item.EItem.Stamp;
        
        item.Charm      = 0;
        
        return item;
    }

    /// <summary>
    /// Copies the notice's generic fields first, then overrides type and ids from the first
    /// positive specific id, checked in the order avatar, room, stamp. For example,
    /// m_avatar_item_id 0 with m_avatar_room_item_id 12 gives ItemType Interior, with ItemId,
    /// ShopId and AvatarHouseItemId all 12. The notice object itself is changed as well, because
    /// its item_category_type is rewritten.
    /// </summary>
    public static ShopItem createShopItem(ShopManager.ShopNotice.NoticeItem noticeItem)
    {
        ShopItem item = new ShopItem();
        item.ItemData = new Item();
        item.ItemData.ShopId = noticeItem.m_shop_id;
        item.ItemData.ItemId = noticeItem.m_item_id;
        item.ItemData.ItemName = noticeItem.name;
        
        item.ItemData.BuyDia = noticeItem.price.diamond_price;
        item.ItemData.BuyCoin = noticeItem.price.coin_price;
        item.ItemData.BuyMoney = noticeItem.price.platform_price;

        item.ItemData.ImageFileName = noticeItem.image_file_name;
        item.ItemData.ItemType = (Item.EItem)noticeItem.item_category_type;
        item.ItemData.ProductCode = noticeItem.productCode;
        // PurchaseModel is copied only for items that have a product code.
        if (!string.IsNullOrEmpty(item.ItemData.ProductCode))
        {
            item.PurchaseModel = noticeItem.PurchaseModel;
        }

		if(noticeItem.m_avatar_item_id > 0)
		{
            noticeItem.item_category_type = (int)Item.EItem.Avatar;
            item.ItemData.ItemType = Item.EItem.Avatar;
            item.ItemData.ItemId = noticeItem.m_avatar_item_id;
            item.ItemData.ShopId = noticeItem.m_avatar_item_id;
            item.ItemData.AvatarItemId = noticeItem.m_avatar_item_id;
            item.Charm = noticeItem.charm;
            item.Num = noticeItem.item_count;
		}
		else if(noticeItem.m_avatar_room_item_id > 0)
		{
            noticeItem.item_category_type = (int)Item.EItem.Interior;
            item.ItemData.ItemType = Item.EItem.Interior;
            item.ItemData.ItemId = noticeItem.m_avatar_room_item_id;
            item.ItemData.ShopId = noticeItem.m_avatar_room_item_id;
            item.ItemData.AvatarHouseItemId = noticeItem.m_avatar_room_item_id;
            item.Charm = noticeItem.charm;
            item.Num = noticeItem.item_count;
        }
        else if (noticeItem.m_stamp_series_id > 0)
        {
            noticeItem.item_category_type = (int)Item.EItem.Stamp;
            item.ItemData.ItemType = Item.EItem.Stamp;
            // Stamp notices keep the notice's ShopId and set neither Charm nor Num.
            item.ItemData.ItemId = noticeItem.m_stamp_series_id;
        }
        return item;
    }

    /// <summary>
    /// get of Item for Display
    /// </summary>
    /// <returns>The item template from shop item.</returns>
    /// <param name="shopItem">ShopItem.</param>
    public static GachaManager.ItemData CreateItemTemplateFromShopItem(ShopItem shopItem)
    {
        // Enum.IsDefined rejects values cast into Item.EItem that have no declared member, so such
        // items yield null instead of a template.
        if(!Enum.IsDefined(typeof(Item.EItem), shopItem.ItemData.ItemType))
        {
            return null;
        }
        
        GachaManager.ItemData data = new GachaManager.ItemData();
        
        data.m_item_id = shopItem.ItemData.ItemId;
        data.category = (int)shopItem.ItemData.ItemType;
        data.name = shopItem.ItemData.ItemName;
        data.details = shopItem.ItemData.Detail;
        data.image_file_name = shopItem.ItemData.ImageFileName;

        switch (shopItem.ItemData.ItemType)
        {
            // Avatar and interior ids move to their own field and m_item_id is zeroed, so only one
            // id field is positive.
            case Item.EItem.Avatar:
                data.m_avatar_item_id = shopItem.ItemData.ItemId;
                data.m_item_id = 0;
                break;

            case Item.EItem.Interior:
                data.m_avatar_room_item_id = shopItem.ItemData.ItemId;
                data.m_item_id = 0;
                break;
        }

        return data;
    }

    /// <summary>
    /// get of Item for Display
    /// </summary>
    /// <returns>The item template from shop item.</returns>
    /// <param name="stampData">stampData.</param>
    public static GachaManager.ItemData CreateItemTemplateFromStamp(ShopManager.StampData.Stamp stampData)
    {
        // Built from a single stamp, using m_stamp_id rather than a series id as the item id.
        GachaManager.ItemData data = new GachaManager.ItemData();

        data.m_item_id          = stampData.m_stamp_id;
        data.category           = (int)Item.EItem.Stamp;
        data.name               = stampData.name;
        data.details            = stampData.details;
        data.image_file_name    = stampData.stamp_file_name;

        return data;
    }

    public static GachaManager.ItemData CreateItemTemplateFromShopItem(ShopManager.ShopNotice.NoticeItem noticeItem)
    {
        // The check uses the notice's stored int before any override below. An undeclared category
        // therefore returns null even when an avatar, room or stamp id is set.
        if(!Enum.IsDefined(typeof(Item.EItem), noticeItem.item_category_type))
        {
           return null;
        }

        GachaManager.ItemData data = new GachaManager.ItemData();

        data.m_item_id = noticeItem.m_item_id;
        data.category = noticeItem.item_category_type;
        data.name = noticeItem.name;
        data.details = noticeItem.solicitation_text;
        data.image_file_name = noticeItem.image_file_name;

        // Same priority as the ShopItem converter: avatar, then room, then stamp, with the chosen
        // kind also written back into the notice. Unlike the other overload, m_item_id keeps the
        // notice's value for avatar and interior.
        if (noticeItem.m_avatar_item_id > 0)
        {
            noticeItem.item_category_type = (int)Item.EItem.Avatar;
            data.category = (int)Item.EItem.Avatar;
            data.m_avatar_item_id = noticeItem.m_avatar_item_id;
        }
        else if (noticeItem.m_avatar_room_item_id > 0)
        {
            noticeItem.item_category_type = (int)Item.EItem.Interior;
            data.category = (int)Item.EItem.Interior;
            data.m_avatar_room_item_id = noticeItem.m_avatar_room_item_id;
        }
        else if (noticeItem.m_stamp_series_id > 0)
        {
            noticeItem.item_category_type = (int)Item.EItem.Stamp;
            data.category = (int)Item.EItem.Stamp;
            data.m_item_id = noticeItem.m_stamp_series_id;
            // A null lookup result keeps the notice's own image file name.
            string filename = ShopManager.I.GetSeriesStampMainTextureName(noticeItem.m_stamp_series_id);
            if (filename != null)
            {
                data.image_file_name = filename;
            }
        }
        return data;
    }

    /// <summary>
    /// Checks whether the item data refers to any item.
    /// </summary>
    /// <returns>True if any item id or point value is set.</returns>
    /// <param name="data">ItemData.</param>
    public static bool IsEnableItem(GachaManager.ItemData data)
    {
        // False only when all four values are zero or negative; for example, ids all 0 with
        // appli_point 100 still counts as an item.
        if (data.m_item_id <= 0 &&
            data.m_avatar_item_id <= 0 &&
            data.m_avatar_room_item_id <= 0 &&
            data.appli_point <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows the popup when no date was saved, when the saved text cannot be parsed, or when at
    /// least 2592000 seconds have passed since that date. A saved date in the future gives a
    /// negative span and so returns false.
    /// </summary>
    public static bool IsShowAgePopup()
    {
        if(SaveData.I.ShopAgeDate == string.Empty)
        {
            return true;
        }
        
        DateTime saveDateTime;
        if(DateTime.TryParse(SaveData.I.ShopAgeDate, out saveDateTime))
        {
            if ((DateTime.Now - saveDateTime).TotalSeconds >= 2592000)
            {
                return true;
            }
        }
        else
        {
            return true;
        }
        
        return false;
    }

}
