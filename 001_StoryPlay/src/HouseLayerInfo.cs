/*
 * Describes the house scene's layers as a numbered enum, groups them into areas, and answers
 * questions about each layer through static lookups: which areas hold which layers, whether a
 * layer lies inside, outside or in both views, which screen corner it belongs to, and whether it
 * is a base, single, fixed or non-rotating layer. Area and Layer are numbered independently, so
 * every conversion between them goes through an explicit switch. The location and corner checks
 * compare raw Layer values, so their answers depend on the declaration order of Layer. Two
 * parallel Position tables of 79 entries each hold fixed coordinates, and no method here reads
 * them. The methods read no shared state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// マイハウスで使用する層見番号と座標などを格納しています。
/// </summary>
public static class HouseLayerInfo
{
	/// <summary>
	/// マイハウスで使用する層。
	/// </summary>
	public enum Layer
	{
		/// <summary>
		/// Numbering starts at 1 and each later member counts up by one, so w1a is 6, f1b 26, st1
		/// 28, mf1a 29, mf27a 55, OutWall 56 and mf27b 79. GetLocation and the corner checks
		/// compare these values, so inserting or moving a member changes their answers.
		/// </summary>
		BackGround = 1, // 背景(白壁) BackGround
		sf1,			// 背景サイド(キッチン・風呂場の壁の左側) side front
		InMainFloor,	// 内装:メインフロア
		InWall,			// 内装:壁
		Roof,			// 屋根
        /// <summary>
        /// First-floor wall hooks w1a to w10a take 6 to 15. IsBottomLeftLayer and
        /// IsBottomRightLayer split them by value range.
        /// </summary>
        w1a,			// 1階:壁装飾フック01  wall
		w2a,			// 1階:壁装飾フック02  wall
		w3a,			// 1階:壁装飾フック03  wall
		w4a,			// 1階:壁装飾フック04  wall
		w5a,			// 1階:壁装飾フック05  wall
		w6a,			// 1階:壁装飾フック06  wall
		w7a,			// 1階:壁装飾フック07  wall
		w8a,			// 1階:壁装飾フック08  wall
		w9a,			// 1階:壁装飾フック09  wall
		w10a,			// 1階:壁装飾フック10  wall
		w1b,			// 2階:壁装飾フック01  wall
		w2b,			// 2階:壁装飾フック02  wall
		w3b,			// 2階:壁装飾フック03  wall
		w4b,			// 2階:壁装飾フック04  wall
		w5b,			// 2階:壁装飾フック05  wall
		/// <summary>
		/// f1a to f5a are 21 to 25. Bed, sofa and stairs follow as 26, 27 and 28, and each has its
		/// own Area.
		/// </summary>
		f1a,			// 1階:床装飾フック01  floor
		f2a,			// 1階:床装飾フック02  floor
		f3a,			// 1階:床装飾フック03  floor
		f4a,			// 1階:床装飾フック04  floor
		f5a,			// 1階:床装飾フック05  floor
		f1b,			// ベッド
		f2b,			// ソファ
		st1,			// 階段
		/// <summary>
		/// Inside hooks mf1a to mf27a occupy 29 to 55 without gaps, which is the block the
		/// MainFloor area covers.
		/// </summary>
		mf1a,			// 内装メインフロア装飾フック01  main floor
		mf2a,			// 内装メインフロア装飾フック02  main floor
		mf3a,			// 内装メインフロア装飾フック03  main floor
		mf4a,			// 内装メインフロア装飾フック04  main floor
		mf5a,			// 内装メインフロア装飾フック05  main floor
		mf6a,			// 内装メインフロア装飾フック06  main floor
		mf7a,			// 内装メインフロア装飾フック07  main floor
		mf8a,			// 内装メインフロア装飾フック08  main floor
		mf9a,			// 内装メインフロア装飾フック09  main floor
		mf10a,			// 内装メインフロア装飾フック10  main floor
		mf11a,			// 内装メインフロア装飾フック11  main floor
		mf12a,			// 内装メインフロア装飾フック12  main floor
		mf13a,			// 内装メインフロア装飾フック13  main floor
		mf14a,			// 内装メインフロア装飾フック14  main floor
		mf15a,			// 内装メインフロア装飾フック15(ソファの根本)  main floor
		mf16a,			// 内装メインフロア装飾フック16(ベッド回りの根本)  main floor
	    mf17a,          // 内装メインフロア装飾フック17  main floor
        mf18a,          // 内装メインフロア装飾フック18  main floor
        mf19a,          // 内装メインフロア装飾フック19  main floor
        mf20a,          // 内装メインフロア装飾フック20  main floor
        mf21a,          // 内装メインフロア装飾フック21  main floor
        mf22a,          // 内装メインフロア装飾フック22  main floor
        mf23a,          // 内装メインフロア装飾フック23  main floor
        mf24a,          // 内装メインフロア装飾フック24  main floor
        mf25a,          // 内装メインフロア装飾フック25  main floor
        mf26a,          // 内装メインフロア装飾フック26  main floor
        mf27a,			// 内装メインフロア装飾フック27  main floor
        /// <summary>
        /// GetLocation treats this member as the boundary. A value below 56 is Inside unless it is
        /// BackGround, sf1 or Roof, and OutWall itself and everything after it are Outside.
        /// </summary>
        OutWall,		// 外装:壁
        OutMainFloor,	// 外装:メインフロア
        /// <summary>
        /// Outside hooks begin at 6. There are no mf1b to mf5b members, so the b block holds 22
        /// hooks, mf6b (58) through mf27b (79).
        /// </summary>
        mf6b,			// 外観メインフロア装飾フック06  main floor back
        mf7b,			// 外観メインフロア装飾フック07  main floor back
        mf8b,			// 外観メインフロア装飾フック08  main floor back
        mf9b,			// 外観メインフロア装飾フック09  main floor back
        mf10b,			// 外観メインフロア装飾フック10  main floor back
        mf11b,			// 外観メインフロア装飾フック11  main floor back
        mf12b,			// 外観メインフロア装飾フック12(犬小屋)  main floor back
        mf13b,			// 外観メインフロア装飾フック13  main floor back
        mf14b,			// 外観メインフロア装飾フック14  main floor back
        mf15b,			// 外観メインフロア装飾フック15(ソファの根本)  main floor back
        mf16b,			// 外観メインフロア装飾フック16(ベッド回りの根本)  main floor back
        mf17b,          // 外観メインフロア装飾フック17  main floor back
        mf18b,          // 外観メインフロア装飾フック18  main floor back
        mf19b,          // 外観メインフロア装飾フック19  main floor back
        mf20b,          // 外観メインフロア装飾フック20  main floor back
        mf21b,          // 外観メインフロア装飾フック21  main floor back
        mf22b,          // 外観メインフロア装飾フック22  main floor back
        mf23b,          // 外観メインフロア装飾フック23  main floor back
        mf24b,          // 外観メインフロア装飾フック24  main floor back
        mf25b,          // 外観メインフロア装飾フック25  main floor back
        mf26b,          // 外観メインフロア装飾フック26  main floor back
        mf27b,			// 外観メインフロア装飾フック27  main floor back
    }

	/// <summary>
	/// Groups of layers that are edited together. Its values run 1 to 16 in an order unrelated to
	/// Layer (OutWall is 3 here but 56 in Layer), so an Area cannot be cast to a Layer.
	/// AreaIDtoLayers, AreaIDtoSetLayers and GetSingleLayer do the mapping instead.
	/// </summary>
	public enum Area
	{
		/// <summary>
		/// GetName reads this text by reflection, and every member of Area carries one such
		/// attribute.
		/// </summary>
		[Description("背景")]
		Background = 1,	// BackGround

		[Description("背景サイドアイテム")]
		SideBack,		// sf1

        [Description("外壁")]
		OutWall,		// OutWall

		[Description("通路")]
		OutMainFloor,	// OutMainFloor

		/// <summary>
		/// Garden covers the outside hooks mf6b to mf27b in AreaIDtoLayers. AreaIDtoSetLayers
		/// leaves out mf12b, which DogHouse yields on its own.
		/// </summary>
		[Description("外観メインフロア")]
		Garden,			// mf12b↓

		[Description("内壁")]
		InWall,			// InWall

		[Description("内床")]
		InMainFloor,	// InMainFloor

		[Description("屋根")]
		Roof,			// Roof

		[Description("1階壁アイテム")]
		Wall1F,			// w1a↓

		[Description("2階壁アイテム")]
		Wall2F,			// w1b↓

		[Description("1階床アイテム")]
		Floor1F,		// f1a↓

		[Description("ソファ")]
		Sofa,			// f2b

		[Description("ベッド")]
		Bed,			// f1b

		[Description("階段")]
		Stairs,			// st1

        /// <summary>
        /// MainFloor covers all 27 inside hooks in AreaIDtoLayers, and 25 of them in
        /// AreaIDtoSetLayers.
        /// </summary>
        [Description("内観メインフロア")]
		MainFloor,      // mf14a↓

		[Description("犬小屋")]
		DogHouse		// mf12b
    };

    /// <summary>
    /// 指定地点に置かれた際の位置
    /// </summary>
    public enum Location
    {
        /// <summary>
        /// Common is the value GetLocation gives BackGround, sf1 and Roof, placing them in neither
        /// Inside nor Outside.
        /// </summary>
        Common = 0,
        Inside,     //いえの中
        Outside,    //お庭
    }

	/// <summary>
    /// いえの中とお庭の切り替えにて座標を変換する
    /// </summary>
    public static Location GetLocation(this Layer layer)
    {
        // The three shared layers must be checked first, because BackGround (1), sf1 (2) and Roof
        // (5) would otherwise pass the Inside test below.
        switch (layer)
        {
            case Layer.BackGround:
            case Layer.Roof:
            case Layer.sf1:
                return Location.Common;
        }
        // Every other layer splits on its enum value. For example, mf27a is 55, below OutWall's
        // 56, so it is Inside, while OutWall (56), OutMainFloor (57) and mf6b (58) are Outside.
        return ((int)layer < (int)Layer.OutWall) ? Location.Inside : Location.Outside;
    }

    /// <summary>
    /// エリアのDescription名を返す。
    /// </summary>
	public static string GetName(this Area area)
	{
		// Looks up the enum field named by the value's text and reads its DescriptionAttribute. A
		// value with no named member, such as (Area)0, prints as a number, so GetMember returns an
		// empty array and indexing [0] throws IndexOutOfRangeException.
		DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Area).GetMember(area.ToString())[0], typeof(DescriptionAttribute));
		// GetCustomAttribute returns null for a member without a Description, and this line would
		// then throw NullReferenceException.
		return attribute.Description;
	}

    /// <summary>
    /// 指定エリアに含まれる層を返すIteratorです。
    /// </summary>
    public static IEnumerable<Layer> AreaIDtoLayers(Area areaId)
    {
        // Yields every layer of an area in Layer declaration order: one layer for single areas,
        // and each hook in turn for hook areas. DogHouse has no case here, so it and any undefined
        // value give an empty sequence. As an iterator, the method runs nothing until the caller
        // enumerates it.
        switch (areaId)
        {
            case Area.Background:
                yield return Layer.BackGround;
                break;
            case Area.SideBack:
                yield return Layer.sf1;
                break;
            case Area.InMainFloor:
                yield return Layer.InMainFloor;
                break;
            case Area.InWall:
                yield return Layer.InWall;
                break;
            case Area.Roof:
                yield return Layer.Roof;
                break;
            case Area.Wall1F:
                yield return Layer.w1a;
                yield return Layer.w2a;
                yield return Layer.w3a;
                yield return Layer.w4a;
                yield return Layer.w5a;
                yield return Layer.w6a;
                yield return Layer.w7a;
                yield return Layer.w8a;
                yield return Layer.w9a;
                yield return Layer.w10a;
                break;
            case Area.Wall2F:
                yield return Layer.w1b;
                yield return Layer.w2b;
                yield return Layer.w3b;
                yield return Layer.w4b;
                yield return Layer.w5b;
                break;
            case Area.Floor1F:
                yield return Layer.f1a;
                yield return Layer.f2a;
                yield return Layer.f3a;
                yield return Layer.f4a;
                yield return Layer.f5a;
                break;
            case Area.Bed:
                yield return Layer.f1b;
                break;
            case Area.Sofa:
                yield return Layer.f2b;
                break;
            case Area.Stairs:
                yield return Layer.st1;
                break;
            // All 27 inside hooks, including mf15a and mf16a, which AreaIDtoSetLayers leaves out.
            case Area.MainFloor:
                yield return Layer.mf1a;
                yield return Layer.mf2a;
                yield return Layer.mf3a;
                yield return Layer.mf4a;
                yield return Layer.mf5a;
                yield return Layer.mf6a;
                yield return Layer.mf7a;
                yield return Layer.mf8a;
                yield return Layer.mf9a;
                yield return Layer.mf10a;
                yield return Layer.mf11a;
                yield return Layer.mf12a;
                yield return Layer.mf13a;
                yield return Layer.mf14a;
                yield return Layer.mf15a;
                yield return Layer.mf16a;
                yield return Layer.mf17a;
                yield return Layer.mf18a;
                yield return Layer.mf19a;
                yield return Layer.mf20a;
                yield return Layer.mf21a;
                yield return Layer.mf22a;
                yield return Layer.mf23a;
                yield return Layer.mf24a;
                yield return Layer.mf25a;
                yield return Layer.mf26a;
                yield return Layer.mf27a;
                break;
            case Area.OutWall:
                yield return Layer.OutWall;
                break;
            case Area.OutMainFloor:
                yield return Layer.OutMainFloor;
                break;
            // Outside hooks mf6b through mf27b, 22 in all, with mf12b included.
            case Area.Garden:
                yield return Layer.mf6b;
                yield return Layer.mf7b;
                yield return Layer.mf8b;
                yield return Layer.mf9b;
                yield return Layer.mf10b;
                yield return Layer.mf11b;
                yield return Layer.mf12b;
                yield return Layer.mf13b;
                yield return Layer.mf14b;
                yield return Layer.mf15b;
                yield return Layer.mf16b;
                yield return Layer.mf17b;
                yield return Layer.mf18b;
                yield return Layer.mf19b;
                yield return Layer.mf20b;
                yield return Layer.mf21b;
                yield return Layer.mf22b;
                yield return Layer.mf23b;
                yield return Layer.mf24b;
                yield return Layer.mf25b;
                yield return Layer.mf26b;
                yield return Layer.mf27b;
                break;
        }
    }


    /// <summary>
    /// 指定エリアに含まれる層を返すIteratorです。
    /// </summary>
    public static IEnumerable<Layer> AreaIDtoSetLayers(Area areaId)
    {
        // Like AreaIDtoLayers, but MainFloor and Garden yield a chosen subset in a fixed,
        // non-sequential order, and DogHouse yields mf12b. The layers it leaves out (mf15a, mf16a,
        // mf12b, mf15b, mf16b and mf18b) are exactly those IsFixedLayer reports, so a caller
        // walking this sequence for any area never meets a fixed layer. Callers receive layers in
        // exactly the written order.
        switch (areaId)
        {
            case Area.Background:
                yield return Layer.BackGround;
                break;
            case Area.SideBack:
                yield return Layer.sf1;
                break;
            case Area.InMainFloor:
                yield return Layer.InMainFloor;
                break;
            case Area.InWall:
                yield return Layer.InWall;
                break;
            case Area.Roof:
                yield return Layer.Roof;
                break;
            case Area.Wall1F:
                yield return Layer.w1a;
                yield return Layer.w2a;
                yield return Layer.w3a;
                yield return Layer.w4a;
                yield return Layer.w5a;
                yield return Layer.w6a;
                yield return Layer.w7a;
                yield return Layer.w8a;
                yield return Layer.w9a;
                yield return Layer.w10a;
                break;
            case Area.Wall2F:
                yield return Layer.w1b;
                yield return Layer.w2b;
                yield return Layer.w3b;
                yield return Layer.w4b;
                yield return Layer.w5b;
                break;
            case Area.Floor1F:
                yield return Layer.f1a;
                yield return Layer.f2a;
                yield return Layer.f3a;
                yield return Layer.f4a;
                yield return Layer.f5a;
                break;
            case Area.Bed:
                yield return Layer.f1b;
                break;
            case Area.Sofa:
                yield return Layer.f2b;
                break;
            case Area.Stairs:
                yield return Layer.st1;
                break;
            // 25 hooks in a set order that starts at mf14a and ends at mf5a. mf15a and mf16a are
            // absent.
            case Area.MainFloor:
                yield return Layer.mf14a;
                yield return Layer.mf13a;
                yield return Layer.mf12a;
                yield return Layer.mf19a;
                yield return Layer.mf18a;
                yield return Layer.mf17a;
                yield return Layer.mf9a;
                yield return Layer.mf8a;
                yield return Layer.mf7a;
                yield return Layer.mf6a;
                yield return Layer.mf25a;
                yield return Layer.mf24a;
                yield return Layer.mf23a;
                yield return Layer.mf3a;
                yield return Layer.mf2a;
                yield return Layer.mf1a;
                yield return Layer.mf26a;
                yield return Layer.mf27a;
                yield return Layer.mf20a;
                yield return Layer.mf21a;
                yield return Layer.mf22a;
                yield return Layer.mf10a;
                yield return Layer.mf11a;
                yield return Layer.mf4a;
                yield return Layer.mf5a;
                break;
            case Area.OutWall:
                yield return Layer.OutWall;
                break;
            case Area.OutMainFloor:
                yield return Layer.OutMainFloor;
                break;
            // 18 hooks starting at mf14b. mf12b, mf15b, mf16b and mf18b are absent.
            case Area.Garden:
                yield return Layer.mf14b;
                yield return Layer.mf13b;
                yield return Layer.mf19b;
                yield return Layer.mf17b;
                yield return Layer.mf9b;
                yield return Layer.mf8b;
                yield return Layer.mf7b;
                yield return Layer.mf6b;
                yield return Layer.mf25b;
                yield return Layer.mf24b;
                yield return Layer.mf23b;
                yield return Layer.mf26b;
                yield return Layer.mf27b;
                yield return Layer.mf20b;
                yield return Layer.mf21b;
                yield return Layer.mf22b;
                yield return Layer.mf10b;
                yield return Layer.mf11b;
                break;
            // The dog house layer comes out alone under its own area here, while AreaIDtoLayers
            // gives DogHouse nothing and puts mf12b under Garden.
            case Area.DogHouse:
                yield return Layer.mf12b;
                break;
        }
    }


    /// <summary>
    /// 基礎エリアか
    /// </summary>
    public static bool IsBaseArea(Area areaId)
    {
        // True for the six areas whose single layer GetBaseLayer also lists. SideBack, although it
        // has one layer, is not a base area.
        switch(areaId){	
		case Area.Background:
		case Area.OutWall:
		case Area.OutMainFloor:
		case Area.InWall:
		case Area.InMainFloor:
		case Area.Roof:
            return true;
		}
        return false;
    }


    /// <summary>
    /// ひとつの層で完結するか
    /// </summary>
    public static bool IsSingleArea(Area areaId)
    {
        // True for exactly the areas that AreaIDtoLayers maps to one layer: the six base areas,
        // SideBack, Sofa, Bed and Stairs. The hook areas Wall1F, Wall2F, Floor1F, MainFloor and
        // Garden return false, and so does DogHouse.
        switch (areaId)
        {
            case Area.Background:
            case Area.SideBack:

            case Area.OutWall:
            case Area.OutMainFloor:
            case Area.InWall:
            case Area.InMainFloor:
            case Area.Roof:

            // Furniture and stairs each own one layer: f2b, f1b and st1.
            case Area.Sofa:
            case Area.Bed:
            case Area.Stairs:
                return true;
        }

        return false;
    }


    /// <summary>
    /// エリアIDから対応する層を返す
    /// </summary>
	public static Layer GetSingleLayer(Area areaId)
    {
        // Requires an area for which IsSingleArea holds, checked through Utility.ASSERT before the
        // mapping.
        Utility.ASSERT(IsSingleArea(areaId));

        switch (areaId)
        {
            case Area.Background:
                return Layer.BackGround;
            case Area.SideBack:
                return Layer.sf1;

            case Area.InMainFloor:
                return Layer.InMainFloor;
            case Area.InWall:
                return Layer.InWall;
            case Area.Roof:
                return Layer.Roof;

            case Area.Bed:
                return Layer.f1b;
            case Area.Sofa:
                return Layer.f2b;
            case Area.Stairs:
                return Layer.st1;

            case Area.OutWall:
                return Layer.OutWall;
            case Area.OutMainFloor:
                return Layer.OutMainFloor;
            case Area.DogHouse:
                return Layer.mf12b;
        }

        // Areas with no case above, such as Wall1F, MainFloor or an undefined value, return
        // BackGround, the same result the Background area gives.
        return Layer.BackGround;
    }


    /// <summary>
    /// 固定レイヤーか
    /// </summary>
    public static bool IsFixedLayer(Layer layerId)
    {
        // The six fixed hooks are mf15a, mf16a, mf15b, mf16b, mf18b and the dog house mf12b. These
        // are exactly the layers AreaIDtoSetLayers omits, and all of them except mf12b and mf18b
        // also pass IsBaseAvatarLayer.
        switch (layerId)
        {
            case Layer.mf12b:
            case Layer.mf15b:
            case Layer.mf16b:
            case Layer.mf18b:
            case Layer.mf15a:
			case Layer.mf16a:
				return true;
		}
		return false;
	}


    /// <summary>
    /// 左上レイヤーか
    /// </summary>
    public static bool IsUpLeftLayer(Layer layerId)
    {
        // For every layer except the six base layers, exactly one of the four corner checks is
        // true, and base layers get false from all four. Upper left holds the second-floor hooks
        // w1b and w2b (16 to 17) plus the bed f1b.
        if (layerId >= Layer.w1b && layerId <= Layer.w2b)
        {
            return true;
        }
        if (layerId == Layer.f1b)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 右上レイヤーか
    /// </summary>
    public static bool IsUpRightLayer(Layer layerId)
    {
        // Upper right holds the second-floor hooks w3b to w5b (18 to 20) plus the sofa f2b.
        if (layerId >= Layer.w3b && layerId <= Layer.w5b)
        {
            return true;
        }
        if (layerId == Layer.f2b)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 左下レイヤーか
    /// </summary>
	public static bool IsBottomLeftLayer(Layer layerId)
    {
        // Ranges are inclusive and compare raw Layer values, so they stay correct only while the
        // hook members keep their declared order. First-floor wall hooks w1a to w4a and w6a to w9a
        // are on the left, leaving w5a and w10a to IsBottomRightLayer.
        if (layerId >= Layer.w6a && layerId <= Layer.w9a)
        {
            return true;
        }
        if (layerId >= Layer.w1a && layerId <= Layer.w4a)
        {
            return true;
        }
        if (layerId >= Layer.f1a && layerId <= Layer.f3a)
        {
            return true;
        }
        // Inside hooks alternate sides in runs. Runs 1 to 3, 6 to 9, 12 to 14, 17 to 20 and 23 to
        // 25 are left, and the runs between them belong to IsBottomRightLayer.
        if ((layerId >= Layer.mf1a && layerId <= Layer.mf3a)
            || (layerId >= Layer.mf6a && layerId <= Layer.mf9a)
            || (layerId >= Layer.mf12a && layerId <= Layer.mf14a)
            || (layerId >= Layer.mf17a && layerId <= Layer.mf20a)
            || (layerId >= Layer.mf23a && layerId <= Layer.mf25a))
        {
            return true;
        }
        // The outside runs differ from the inside ones. For example, mf15b sits on the left here
        // (in 12 to 15), while mf15a is on the right.
        if ((layerId >= Layer.mf6b && layerId <= Layer.mf9b)
            || (layerId >= Layer.mf12b && layerId <= Layer.mf15b)
            || (layerId >= Layer.mf17b && layerId <= Layer.mf20b)
            || (layerId >= Layer.mf23b && layerId <= Layer.mf25b))
        {
            return true;
        }
        // The side layer sf1 is the only non-hook layer counted on the left.
        if (layerId == Layer.sf1)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 右下レイヤーか
    /// </summary>
    public static bool IsBottomRightLayer(Layer layerId)
    {
        // w5a and w10a are the last hooks of w1a to w5a and of w6a to w10a.
        if (layerId == Layer.w5a)
        {
            return true;
        }
        if (layerId == Layer.w10a)
        {
            return true;
        }
        if (layerId >= Layer.f4a && layerId <= Layer.f5a)
        {
            return true;
        }
        // These inside runs (4 to 5, 10 to 11, 15 to 16, 21 to 22 and 26 to 27) are exactly the
        // ones IsBottomLeftLayer leaves out.
        if ((layerId >= Layer.mf4a && layerId <= Layer.mf5a)
            || (layerId >= Layer.mf10a && layerId <= Layer.mf11a)
            || (layerId >= Layer.mf15a && layerId <= Layer.mf16a)
            || (layerId >= Layer.mf21a && layerId <= Layer.mf22a)
            || (layerId >= Layer.mf26a && layerId <= Layer.mf27a))
        {
            return true;
        }
        // The range mf16b to mf16b matches mf16b alone. With the other runs, this covers every
        // outside hook that IsBottomLeftLayer leaves out, so mf6b to mf27b each land on exactly
        // one side.
        if ((layerId >= Layer.mf10b && layerId <= Layer.mf11b)
            || (layerId >= Layer.mf16b && layerId <= Layer.mf16b)
            || (layerId >= Layer.mf21b && layerId <= Layer.mf22b)
            || (layerId >= Layer.mf26b && layerId <= Layer.mf27b))
        {
            return true;
        }
        // Stairs st1 is the only non-hook layer counted on the right.
        if (layerId == Layer.st1)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 固定アイテム位置(テーブル3行目・4行目)
	/// </summary>
	public struct Position
	{
		/// <summary>
		/// Both fields are readonly, so a Position cannot change after construction.
		/// </summary>
		public readonly float x;
		public readonly float y;

		public Position(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
	/// <summary>
	/// Fixed item coordinates, 79 entries matched to slots only by their index, so adding or
	/// removing one shifts every later entry. ToolPositions below also has 79 entries. The index is
	/// not the Layer value: slot 5 carries the mf1a label, while Layer value 5 is Roof. In the
	/// garden block, rows step down by 21.5 (337.812, 359.312, 380.812, 402.312) and alternate
	/// between six slots from -40 to 360 and five slots from 0 to 320, spaced 80 apart.
	/// </summary>
	public static readonly Position[] Positions = new Position[]
	{ 
		new Position(    0f,    0f ), // dummy( Layer.BackGround	)
		new Position(    0f,    0f ), // dummy( Layer.sf1			)
		new Position(    0f,    0f ), // dummy( Layer.InMainFloor	)
		new Position(    0f,    0f ), // dummy( Layer.InWall		)
		new Position(    0f,    0f ), // dummy( Layer.Roof			)
		
		new Position(  82.034f,  248.443f ), // mf1a
		new Position( 145.927f,  248.443f ), // mf2a
		new Position( 209.819f,  248.443f ), // mf3a
		new Position( 273.71f,   248.443f ), // mf4a
		new Position( 337.604f,  248.443f ), // mf5a
		new Position(  82.034f,  314.823f ), // mf6a
		new Position( 145.927f,  314.823f ), // mf7a
		new Position( 209.819f,  314.823f ), // mf8a
		new Position( 273.71f,   314.823f ), // mf9a
		new Position( 337.604f,  314.823f ), // mf10a
		new Position(  82.026f,  110.334f ), // mf11a
		new Position( 145.868f,  110.334f ), // mf12a
		new Position( 209.814f,  110.334f ), // mf13a
		new Position( 273.71f,   110.334f ), // mf14a
		new Position( 337.604f,  110.334f ), // mf15a
		new Position(  82.035f,  281.813f ), // mf16a
		new Position( 145.927f,  281.813f ), // mf17a
		new Position( 209.819f,  281.813f ), // mf18a
		new Position( 273.71f,   281.813f ), // mf19a
		new Position( 337.609f,  281.813f ), // mf20a
		new Position(  59.547f,  110.227f ), // mf21a
		new Position( 209.751f,  110.227f ), // mf22a
		new Position( 360.022f,  163.333f ), // mf23a
		new Position(      0f,  316.312f ), // mf24a
		new Position(     80f,  316.312f ), // mf25a
		new Position(    160f,  316.312f ), // mf26a
		new Position(    240f,  316.312f ), // mf27a
		new Position(    320f,  316.312f ),

		// mf6b以降は3x3←2x3に変更し、変数名は不変のまま要素数追加
		new Position(    -40f,  337.812f ), // mf6b
		new Position(     40f,  337.812f ), // mf7b
		new Position(    120f,  337.812f ), // mf8b
		new Position(    200f,  337.812f ), // mf9b
		new Position(    280f,  337.812f ), // mf10b
		new Position(    360f,  337.812f ), // mf11b
		new Position(      0f,  359.312f ), // mf12b
		new Position(     80f,  359.312f ), // mf13b
		new Position(    160f,  359.312f ), // mf14b
		new Position(    240f,  359.312f ), // mf15b
		new Position(    320f,  359.312f ), // mf16b
		new Position(    -40f,  380.812f ), // mf17b
		new Position(     40f,  380.812f ), // mf18b
		new Position(    120f,  380.812f ), // mf19b
		new Position(    200f,  380.812f ), // mf20b
		new Position(    280f,  380.812f ), // mf21b
		new Position(    360f,  380.812f ), // mf22b
		new Position(      0f,  402.312f ), // mf23b
		new Position(     80f,  402.312f ), // mf24b
		new Position(    160f,  402.312f ), // mf25b
		new Position(    240f,  402.312f ), // mf26b
		new Position(    320f,  402.312f ), // mf27b

        // mf15a以降はお庭での3x3
        new Position(      0f,      0f ), // mf15a
		new Position(      0f,      0f ), // mf16a

        new Position(    -40f,  337.812f ), // mf17a ← mf6bと同じ
		new Position(     40f,  337.812f ), // mf18a ← mf7bと同じ
		new Position(    120f,  337.812f ), // mf19a ← mf8bと同じ
		new Position(    200f,  337.812f ), // mf20a ← mf9bと同じ
		new Position(    280f,  337.812f ), // mf21a ← mf10bと同じ
		new Position(    360f,  337.812f ), // mf22a ← mf11bと同じ
		new Position(      0f,  359.312f ), // mf23a ← mf12bと同じ
		new Position(     80f,  359.312f ), // mf24a ← mf13bと同じ
		new Position(    160f,  359.312f ), // mf25a ← mf14bと同じ
		new Position(    240f,  359.312f ), // mf26a ← mf15bと同じ
		new Position(    320f,  359.312f ), // mf27a ← mf16bと同じ
		new Position(    -40f,  380.812f ), // mf6b ← mf17bと同じ
		new Position(     40f,  380.812f ), // mf7b ← mf18bと同じ
		new Position(    120f,  380.812f ), // mf8b ← mf19bと同じ
		new Position(    200f,  380.812f ), // mf9b ← mf20bと同じ
		new Position(    280f,  380.812f ), // mf10b ← mf21bと同じ
		new Position(    360f,  380.812f ), // mf11b ← mf22bと同じ
		new Position(      0f,  402.312f ), // mf12b ← mf23bと同じ
		new Position(     80f,  402.312f ), // mf13b ← mf24bと同じ
		new Position(    160f,  402.312f ), // mf14b ← mf25bと同じ
		new Position(    240f,  402.312f ), // mf15b ← mf26bと同じ
		new Position(    320f,  402.312f ), // mf16b ← mf27bと同じ
	};

    /// <summary>
    /// 固定アイテムツール回転位置(テーブル5行目・6行目)
    /// </summary>
    public static readonly Position[] ToolPositions = new Position[]
    { 
        new Position(      0f,      0f ), // dummy( Layer.BackGround	)
		new Position(      0f,      0f ), // dummy( Layer.sf1			)
		new Position(      0f,      0f ), // dummy( Layer.InMainFloor	)
		new Position(      0f,      0f ), // dummy( Layer.InWall		)
		new Position(      0f,      0f ), // dummy( Layer.Roof			)
		
		new Position(   -158f,   110f ), // mf1a
		new Position(    -88f,   110f ), // mf2a
		new Position(    -30f,   110f ), // mf3a
		new Position(     26f,   110f ), // mf4a
		new Position(    -12f,   110f ), // mf5a
		new Position(   -158f,    60f ), // mf6a
		new Position(    -88f,    60f ), // mf7a
		new Position(    -30f,    60f ), // mf8a
		new Position(     26f,    60f ), // mf9a
		new Position(    -12f,    60f ), // mf10a
		new Position(   -145f,     0f ), // mf11a
		new Position(    -70f,     0f ), // mf12a
		new Position(   -130f,     0f ), // mf13a
		new Position(    -60f,     0f ), // mf14a
		new Position(      3f,     0f ), // mf15a
		new Position(   -120f,    60f ), // mf16a
		new Position(    -60f,    60f ), // mf17a
		new Position(      5f,    60f ), // mf18a
		new Position(    -65f,    60f ), // mf19a
		new Position(     26f,    60f ), // mf20a
		new Position(   -110f,   -13f ), // mf21a
		new Position(    -75f,   -13f ), // mf22a
		new Position(     26f,   175f ), // mf23a
		new Position(   -174f,	 7f ), // mf24a
		new Position(    -98f,	 7f ), // mf25a
		new Position(	 -25f,	 7f ), // mf26a
		new Position(    -75f,	 7f ), // mf27a

        new Position(   -12f,    7f  ), // mf6b
		new Position(   -186f,  -7f  ), // mf7b
		new Position(   -138f,  -7f  ), // mf8b
		new Position(   -63f,   -7f  ), // mf9b
		new Position(   17f,    -7f  ), // mf10b
		new Position(   -50f,   -7f  ), // mf11b
		new Position(   26f,    -7f  ), // mf12b
        new Position(   -173f,  -12f ), // mf13b
        new Position(   -96f,   -12f ), // mf14b
        new Position(   -15f,   -12f ), // mf15b
		new Position(   26f,    -12f ), // mf16b
		new Position(   26f,    -12f ), // mf17b
		new Position(   -186f,  -27f ), // mf18b
		new Position(   -128f,  -27f ), // mf19b
		new Position(    -60f,  -27f ), // mf20b
		new Position(     26f,  -27f ), // mf21b
		new Position(    -60f,  -27f ), // mf22b
		new Position(     26f,  -27f ), // mf23b
        new Position(   -178f,  -34f ), // mf24b
        new Position(   -107f,  -34f ), // mf25b
        new Position(    -17f,  -34f ), // mf26b
        new Position(    -90f,  -34f ), // mf27b
		new Position(    -17f,  -34f ), // mf27b

        new Position(      0f,      0f ), // mf15a
        new Position(      0f,      0f ), // mf16a

		new Position(   -185f,  10f  ), // mf17a ← mf11aと同じ
		new Position(   -113f,  10f  ), // mf18a ← mf12aと同じ
		new Position(   -53f,   10f  ), // mf19a ← mf13aと同じ
		new Position(   26f,    10f  ), // mf20a ← mf14aと同じ
		new Position(   -38f,   10f  ), // mf21a ← mf15aと同じ
		new Position(   4f,     10f  ), // mf22a ← mf16aと同じ
		new Position(   -154f,  -7f  ), // mf23a ← mf17aと同じ
		new Position(   -90f,   -7f  ), // mf24a ← mf18aと同じ
		new Position(   -15f,   -7f  ), // mf25a ← mf19aと同じ
		new Position(   26f,    -7f  ), // mf26a ← mf20aと同じ
		new Position(   26f,    -7f  ), // mf27a ← mf21aと同じ
		new Position(   -186f,  -28f ), // mf6b ← mf22bと同じ
		new Position(   -121f,  -28f ), // mf7b ← mf23bと同じ
		new Position(   -50f,   -28f ), // mf8b ← mf24bと同じ
		new Position(   26f,    -28f ), // mf9b ← mf25bと同じ
		new Position(   -50f,   -28f ), // mf10b ← mf26bと同じ
		new Position(   26f,    -28f ), // mf11b ← mf27bと同じ
		new Position(   -154f,  -26f ), // mf12b ← mf6bと同じ
		new Position(   -67f,   -26f ), // mf13b ← mf7bと同じ
		new Position(   8f,     -26f ), // mf14b ← mf8bと同じ
		new Position(   -70f,   -26f ), // mf15b ← mf9bと同じ
		new Position(   -20f,   -26f ), // mf16b ← mf10bと同じ
    };


    /// <summary>
    /// 基礎レイヤー一覧
    /// </summary>
	public static Layer[] GetBaseLayer()
	{
		// Builds a new array on each call, so a caller may change the result without affecting
		// later calls. The six layers match IsBaseLayer and the layers of the areas IsBaseArea
		// accepts.
		return new Layer[]
		{
			Layer.BackGround,
			Layer.InMainFloor,
		    Layer.InWall,
		    Layer.Roof,
		    Layer.OutWall,
		    Layer.OutMainFloor,
		};
	}


    /// <summary>
    /// 基礎レイヤーか
    /// </summary>
    public static bool IsBaseLayer(Layer layer)
    {
        // Checks the same six layers as GetBaseLayer, but with a switch, so no array is built.
        switch(layer){	
		case Layer.BackGround:	
		case Layer.InMainFloor:	
		case Layer.InWall:		
		case Layer.Roof:			
		case Layer.OutWall:		
		case Layer.OutMainFloor:	
			return true;
		}

		return false;
    }


    /// <summary>
    /// True for mf15a, mf16a, mf15b and mf16b, which is IsFixedLayer's set without mf12b and mf18b.
    /// </summary>
    public static bool IsBaseAvatarLayer(Layer layer)
    {
        switch(layer){
            case Layer.mf15a:
            case Layer.mf16a:
            case Layer.mf15b:
            case Layer.mf16b:
			return true;
		}

		return false;
    }


    /// <summary>
    /// 固定かつ単一アイテム表示所の層か
    /// </summary>
    public static bool IsSingleLayer(Layer layer)
    {
        // Exactly the eleven layers GetSingleLayer can return, including the dog house layer
        // mf12b.
        switch(layer){	
		case Layer.BackGround:	
		case Layer.sf1:			
		case Layer.InMainFloor:	
		case Layer.InWall:		
		case Layer.Roof:			
		case Layer.f1b:			
		case Layer.f2b:			
		case Layer.st1:			
		case Layer.OutWall:		
		case Layer.OutMainFloor:	
		case Layer.mf12b:			
			return true;
		}
		return false;
	}


	/// <summary>
	/// 回転しないレイヤー、よって回転に強いレイヤーか
	/// </summary>
	public static bool IsRotateLayer(Layer layer)
	{
		// Returns false for the bed f1b, the sofa f2b and the dog house mf12b, and true for every
		// other layer, base layers included.
		switch (layer)
		{
			case Layer.f1b:
			case Layer.f2b:
			case Layer.mf12b:
			return false;
		}
		return true;
	}
}
