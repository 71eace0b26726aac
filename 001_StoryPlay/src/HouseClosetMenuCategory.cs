/// <summary>
/// Decides which closet menu tab an item belongs to from its category and, for outside items, its
/// area. Each Is predicate tests one tab's categories. The two All predicates combine the interior
/// or exterior predicates. CheckCategory maps a tab to its predicate. The three enums share integer
/// values, so interior and exterior tabs line up with the same button indices.
/// </summary>
public static class HouseClosetMenuCategory 
{
    public static bool IsInsideReformCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.InWall ||
            category == HouseCategoryInfo.Category.InMainFloor ||
            category == HouseCategoryInfo.Category.Stairs
            ;
    }
    public static bool IsSofaCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.Sofa
            ;
    }
    public static bool IsBedCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.Bed
            ;
    }
    public static bool IsWall2FCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.Wall2F
             ;
    }
    public static bool IsWall1FCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.Wall1F
             ;
    }
    public static bool IsFloor1FCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.Floor1F
             ;
    }
    public static bool IsInsideMainFloorCategory(HouseCategoryInfo.Category category)
    {
        return
            category == HouseCategoryInfo.Category.MainFloor
             ;
    }
    public static bool IsInsideAllCategory(HouseCategoryInfo.Category category)
    {
        return (IsInsideReformCategory(category) ||
               IsSofaCategory(category) ||
               IsBedCategory(category) ||
               IsWall2FCategory(category) ||
               IsWall1FCategory(category) ||
               IsFloor1FCategory(category) ||
               IsInsideMainFloorCategory(category)
             );
    }
    /// <summary>
    /// Garden items outside the SideBack area go to the MainFloorOuter tab. IsGardenCategory takes
    /// the SideBack ones, so each Garden item matches exactly one of the two.
    /// </summary>
    public static bool IsOutSideMainFloorCategory(HouseCategoryInfo.Category category, HouseLayerInfo.Area area)
    {
        return category == HouseCategoryInfo.Category.Garden && area != HouseLayerInfo.Area.SideBack;
    }
    public static bool IsGardenCategory(HouseCategoryInfo.Category category, HouseLayerInfo.Area area)
    {
        return category == HouseCategoryInfo.Category.Garden && area == HouseLayerInfo.Area.SideBack;
    }
    public static bool IsOutSideReformCategory(HouseCategoryInfo.Category category, HouseLayerInfo.Area area)
    {
        // The area argument is not used; only the category decides.
        return category == HouseCategoryInfo.Category.OutWall ||
            category == HouseCategoryInfo.Category.OutMainFloor ||
            category == HouseCategoryInfo.Category.Roof;
    }
    public static bool IsDogHouseCategory(HouseCategoryInfo.Category category)
    {
        return category == HouseCategoryInfo.Category.DogHouse;
    }
    public static bool IsOutSideAllCategory(HouseCategoryInfo.Category category, HouseLayerInfo.Area area)
    {
        return (
            IsOutSideMainFloorCategory(category, area) ||
            IsGardenCategory(category, area) ||
            IsOutSideReformCategory(category, area) ||
            IsDogHouseCategory(category)
            );
    }
    /// <summary>
    /// Any tab value without a case, including Num, returns false. All picks the interior or
    /// exterior union according to isInterior.
    /// </summary>
    public static bool CheckCategory(HouseLayerInfo.Area area, HouseCategoryInfo.Category category, ESelectMenuBtn eMenuIndex, bool isInterior)
    {
        ESelectMenuBtn index = eMenuIndex;
        switch (index)
        {
            case ESelectMenuBtn.Reform:
                return IsInsideReformCategory(category);
            case ESelectMenuBtn.Sofa:
                return IsSofaCategory(category);
            case ESelectMenuBtn.Bed:
                return IsBedCategory(category);
            case ESelectMenuBtn.Wall2F:
                return IsWall2FCategory(category);
            case ESelectMenuBtn.Wall1F:
                return IsWall1FCategory(category);
            case ESelectMenuBtn.Floor1F:
                return IsFloor1FCategory(category);
            case ESelectMenuBtn.MainFloor:
                return IsInsideMainFloorCategory(category);
            case ESelectMenuBtn.ReformOuter:
                return IsOutSideReformCategory(category, area);
            case ESelectMenuBtn.Garden:
                return IsGardenCategory(category, area);
            case ESelectMenuBtn.MainFloorOuter:
                return IsOutSideMainFloorCategory(category, area);
            case ESelectMenuBtn.DogHouse:
                return IsDogHouseCategory(category);
            case ESelectMenuBtn.All:
                return isInterior ? IsInsideAllCategory(category) : IsOutSideAllCategory(category, area);
        }
        return false;
    }

    /// <summary>
    /// Values 0 to 6 and All = 10 equal the matching ESelectMenuBtn values. SwitchClosetMode
    /// compares them with button indices to decide which interior tabs to show.
    /// </summary>
    public enum EInteriorMenu
    {
        Reform = 0,
        Sofa,
        Bed,
        Wall2F,
        Wall1F,
        Floor1F,
        MainFloor,
        All = 10,
    }
    /// <summary>
    /// Values run 7 to 11 (ReformOuter, Garden, MainFloorOuter, All, DogHouse), matching
    /// ESelectMenuBtn. All = 10 is shared with the interior menu.
    /// </summary>
    public enum EExteriorMenu
    {
        ReformOuter = 7,
        Garden,
        MainFloorOuter,
        All,
        DogHouse,
    }
    public enum ESelectMenuBtn
    {
        Reform = 0,
        Sofa,
        Bed,
        Wall2F,
        Wall1F,
        Floor1F,
        MainFloor,
        ReformOuter,
        Garden,
        MainFloorOuter,
        All,
        DogHouse,
        /// <summary>
        /// Num is 12, the button count asserted in HouseClosetUI.Start. eCurrent uses it to mean no
        /// tab is selected.
        /// </summary>
        Num,
    };
}
