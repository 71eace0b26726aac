/*
 * Holds the house item category enum. Each member carries a System.ComponentModel Description
 * attribute with a Japanese label that reflection can read, and only All is given an explicit
 * number.
 */
using System.ComponentModel;

public static class HouseCategoryInfo {

	/// <summary>
	/// カテゴリID
	/// </summary>
	public enum Category
	{
		[Description("全て"				)]		All = 0,
		/// <summary>
		/// Base follows All as 1, so inserting a member shifts every later value.
		/// </summary>
		[Description("素体アイテム"		)]		Base,
		[Description("販売アイテム"		)]		Buy,
		[Description("背景"				)]		Background,
		[Description("外壁"				)]		OutWall,
		[Description("通路"				)]		OutMainFloor,
		[Description("内壁"				)]		InWall,
		[Description("内床"				)]		InMainFloor,
		[Description("屋根"				)]		Roof,
		[Description("外観メインフロア"	)]		Garden,
		[Description("1階壁"				)]		Wall1F,
		[Description("2階壁"				)]		Wall2F,
		[Description("1階床"				)]		Floor1F,
		[Description("ソファ"				)]		Sofa,
		[Description("ベッド"				)]		Bed,
		[Description("犬小屋"				)]		DogHouse,
		[Description("内観メインフロア"	)]		MainFloor,
		[Description("階段"				)]		Stairs,
	}
}
