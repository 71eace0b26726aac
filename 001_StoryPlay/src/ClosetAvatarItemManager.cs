/*
 * Holds a shared list of closet avatar items read by position; an index outside the list is
 * reported through Utility.ASSERT_MESS and returns null instead of throwing.
 */
using LitJson;
using System;
using System.Collections.Generic;

public sealed class ClosetAvatarItemManager
{
	private List<ClosetAvatarItem> list = new List<ClosetAvatarItem>();

	private ClosetAvatarItemManager()
	{
	}

	private static ClosetAvatarItemManager instance = new ClosetAvatarItemManager();

	public static ClosetAvatarItemManager GetInstance()
	{
		return ClosetAvatarItemManager.instance;
	}

	public static ClosetAvatarItemManager I
	{
		get
		{
			return ClosetAvatarItemManager.instance;
		}
	}

	public int Count
	{
		get
		{

			return this.list.Count;
		}
	}

	public ClosetAvatarItem GetAvatarItem(int index)
	{
		try
		{
			// With 3 items, index 3 or -1 lands in the catch below.
			return this.list[index];
		}
		catch (ArgumentOutOfRangeException exception)
		{
			Utility.ASSERT_MESS(false, exception.Message);
		}
		return null;
	}

	public void SetClosetAvatarItem(JsonData data)
	{
	}
}
