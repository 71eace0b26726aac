/// <summary>
/// Static checks of the current user's jewel and coin balance and of free space in the avatar and
/// room item inventories, each returning false or 0 when its guarded condition fails.
/// </summary>
public static class ItemLimitUtility
{

  /// <summary>
  /// ダイヤが足りているかどうか
  /// </summary>
  public static bool IsBuyDiaItem(int diaPrice)
  {
    User user = UserManager.I.Me;
    if (Utility.VERIFY(user != null) == false) return false;

    return diaPrice <= user.Jewel;
  }

  /// <summary>
  /// コインが足りているかどうか
  /// </summary>
  public static bool IsBuyCoinItem(int coinPrice)
  {
    User user = UserManager.I.Me;
    if (Utility.VERIFY(user != null) == false) return false;

    return coinPrice <= user.Coin;
  }

  /// <summary>
  /// 衣装アイテムがいっぱいではないかどうか
  /// </summary>
  public static bool IsAvatarItemFreeSpace()
  {
    User user = UserManager.I.Me;
    if (Utility.VERIFY(user != null) == false) return false;

    return user.AvatarItemCount < user.AvatarItemCountMax;
  }

  /// <summary>
  /// 家具アイテムがいっぱいではないかどうか
  /// </summary>
  public static bool IsHouseAvatarItemFreeSpace()
  {
    User user = UserManager.I.Me;
    if (Utility.VERIFY(user != null) == false) return false;

    return user.AvatarRoomItemCount < user.AvatarRoomItemCountMax;
  }

  public static int GetItemExtensionMax(int useCount, int effectCount)
  {
    User user = UserManager.I.Me;
    if (Utility.VERIFY(effectCount > 0) == false) return 0;
    if (Utility.VERIFY(user != null) == false) return 0;

    // Integer division: useCount 3 and effectCount 30 give 3 * (100/30) = 9, and any effectCount
    // above 100 gives 0.
    int useMax = useCount * (100/effectCount);
    // Returns the smaller of useMax and the jewel balance, e.g. 9 against 5 jewels returns 5.
    if (user.Jewel > useMax)
    {
      return useMax;
    }
    else
    {
      return user.Jewel;
    }
  }
}
