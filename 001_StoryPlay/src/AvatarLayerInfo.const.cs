/*
 * Defines the drawing layers of an avatar image and how each part id spreads over them. Layer
 * lists every layer from front to back, so a lower enum value is drawn nearer the viewer.
 * PartsIDtoLayers turns a part id into its layers, and GetPartsId in the other half of this
 * partial class runs that mapping in reverse. ToName trims a layer to the name used in layer image
 * URLs. IsBaseBody marks the four shape layers, which no part id yields.
 */
using System.Collections.Generic;

/// <summary>
/// アバター関係で共通使用される定義
/// </summary>
public static partial class AvatarLayerInfo
{
    /// <summary>
    /// パーツ IDの最大
    /// </summary>
    public const int MAX_PARTS_ID = 31;
    /// <summary>
    /// 初期アイテム
    /// </summary>
    public readonly static int[] DefaultItems=
    {
        2, 
        4, 
        6, 
        8, 
        63, 
    };

    /// <summary>
    /// レイヤー
    /// </summary>
    public enum Layer
    {
        //(手前)
        ItemFront,

        /// <summary>
        /// Ordinals run from ItemFront at 0 to Background at 53. In an underscore-joined name, the
        /// first piece is the image file name (see ToName) and the rest are grouping labels.
        /// </summary>
        Glasses_Element,
        Hat_Element,
        LeftArmOuter_LeftArmGroup_Element,

        LeftArmSet_LeftArmGroup_Element,
        LeftArmTops_LeftArmGroup_Element,
        LeftArmHand_LeftArmGroup_Element,
        LeftArmAccessories_LeftArmGroup_Element,
        LeftArmHandItem_LeftArmGroup_Element,

        /// <summary>
        /// LeftArmShape, FaceShape, BodyShape and RightArmShape are the base body layers, and no
        /// part id maps to any of them.
        /// </summary>
        LeftArmShape_LeftArmGroup_Element,
        
        SetHead_Element,
        HairAccessories_Element,
        HairFront_Element,
        EyeSet_EyeGroup_Element,
        Eye_EyeGroup_Element,
        MouthSet_MouthGroup_Element,
        Mouth_MouthGroup_Element,
        EyebrowSet_EyebrowGroup_Element,
        Eyebrow_EyebrowGroup_Element,
        CheekSet_CheekGroup_Element,
        Cheek_CheekGroup_Element,
        Ear_Element,

        HairMiddle_Element,

        Neck_Element,
        FaceShape_Element,
        Outer_Element,
        Necklace_Element,
        SetTop_Element,
        SetBottoms_Element,
        Tops_Element,
        Boots_Element,
        Bottoms_Element,
        Inner_Element,
        Foot_Element,
        Socks_Element,
        BodyShape_Body_Element,
         
        RightArmOuter_RightArmGroup_Element,
        RightArmSet_RightArmGroup_Element,
        RightArmTops_RightArmGroup_Element,
        RightArmHand_RightArmGroup_Element,
        RightArmAccessories_RightArmGroup_Element,
        RightArmHandItem_RightArmGroup_Element,
        RightArmShape_RightArmGroup_Element,

        Wing_Element,

        NeckBack_Element,
        HairBack_Element,
        BottomsBack_Element,
        TopsBack_Element,
        SetBack_Element,
        OuterBack_Element,
        Tale_Element,

        //(奥)
        ItemBack1,  // 背景インテリア膝上
        ItemBack2,  // 背景インテリア足元
        Background,
    };

    /// <summary>
    /// パーツIDとレイヤー群の対応
    /// </summary>
    /// <param name="partsId"></param>
    /// <returns></returns>
    public static IEnumerable<Layer> PartsIDtoLayers(int partsId)
    {
        // Part ids match AvatarPartsInfo.Parts values 1 to 31. Within each case the layers come
        // back to front: part 6 gives OuterBack (49), RightArmOuter (36), Outer (25), then
        // LeftArmOuter (3). An id with no case, such as 0 or anything above MAX_PARTS_ID, yields
        // nothing.
        switch (partsId)
        {
        case 1: // 背景
            yield return Layer.Background;
            break;
        case 2: // 背景インテリア02
            yield return Layer.ItemBack2;
            break;
        case 3: // 背景インテリア01
            yield return Layer.ItemBack1;
            break;
        case 4: // しっぽ
            yield return Layer.Tale_Element;
            break;
        case 5: // 羽根
            yield return Layer.Wing_Element;
            break;
        case 6: // アウター
            yield return Layer.OuterBack_Element;
            yield return Layer.RightArmOuter_RightArmGroup_Element;
            yield return Layer.Outer_Element;
            yield return Layer.LeftArmOuter_LeftArmGroup_Element;
            break;
        case 7: // セット服
            yield return Layer.SetBack_Element;
            // RightArmAccessories has no part of its own; only the set outfit, part 7, yields it.
            yield return Layer.RightArmAccessories_RightArmGroup_Element;
            yield return Layer.RightArmSet_RightArmGroup_Element;
            yield return Layer.SetBottoms_Element;
            yield return Layer.SetTop_Element;
            yield return Layer.SetHead_Element;
            yield return Layer.LeftArmSet_LeftArmGroup_Element;
            break;
        case 8: // トップス
            yield return Layer.TopsBack_Element;
            yield return Layer.RightArmTops_RightArmGroup_Element;
            yield return Layer.Tops_Element;
            yield return Layer.LeftArmTops_LeftArmGroup_Element;
            break;
        case 9: // ボトムス
            yield return Layer.BottomsBack_Element;
            yield return Layer.Bottoms_Element;
            break;
        case 10: // 髪
            yield return Layer.HairBack_Element;
            yield return Layer.HairMiddle_Element;
            yield return Layer.HairFront_Element;
            break;
        case 11: // マフラー
            yield return Layer.NeckBack_Element;
            yield return Layer.Neck_Element;
            break;
        // Part 12 yields no layer, so GetPartsId never returns 12.
        case 12: // ボディ
            // BaseLayer.BaseBodyとして独自に表示する
            break;
        case 13: // 右手アイテム
            yield return Layer.RightArmHandItem_RightArmGroup_Element;
            break;
        case 14: // てぶくろ
            yield return Layer.RightArmHand_RightArmGroup_Element;
            yield return Layer.LeftArmHand_LeftArmGroup_Element;
            break;
        case 15: // ソックス
            yield return Layer.Socks_Element;
            break;
        case 16: // パンプス
            yield return Layer.Foot_Element;
            break;
        case 17: // インナー
            yield return Layer.Inner_Element;
            break;
        case 18: // ブーツ
            yield return Layer.Boots_Element;
            break;
        case 19: // ネックレス
            yield return Layer.Necklace_Element;
            break;
        case 20: // イヤリング
            yield return Layer.Ear_Element;
            break;
        case 21: // チーク
            yield return Layer.Cheek_CheekGroup_Element;
            break;
        case 22: // セットメイク
            // Set make-up fills all four face groups at once through their Set layers. Parts 21,
            // 23, 24 and 25 use the single layers instead.
            yield return Layer.CheekSet_CheekGroup_Element;
            yield return Layer.EyebrowSet_EyebrowGroup_Element;
            yield return Layer.MouthSet_MouthGroup_Element;
            yield return Layer.EyeSet_EyeGroup_Element;
            break;
        case 23: // アイブロウ
            yield return Layer.Eyebrow_EyebrowGroup_Element;
            break;
        case 24: // リップ
            yield return Layer.Mouth_MouthGroup_Element;
            break;
        case 25: // アイメイク
            yield return Layer.Eye_EyeGroup_Element;
            break;
        case 26: // ヘアアクセ
            yield return Layer.HairAccessories_Element;
            break;
        case 27: // 左手アイテム
            yield return Layer.LeftArmHandItem_LeftArmGroup_Element;
            break;
        case 28: // 左手アクセ
            yield return Layer.LeftArmAccessories_LeftArmGroup_Element;
            break;
        case 29: // ハット
            yield return Layer.Hat_Element;
            break;
        case 30: // メガネ
            yield return Layer.Glasses_Element;
            break;
        case 31: // 手前インテリア
            yield return Layer.ItemFront;
            break;
        }
        yield break;
    }
    /// <summary>
    /// レイヤーのファイル名部分
    /// </summary>
    /// <param name="layer"></param>
    /// <returns></returns>
    public static string ToName(this Layer layer)
    {
        // LeftArmOuter_LeftArmGroup_Element gives LeftArmOuter, while ItemFront has no underscore
        // and comes back whole. Because the test is idx > 0, a name starting with an underscore
        // would also come back whole.
        string s = layer.ToString();
        int idx = s.IndexOf('_');
        return (idx > 0) ? s.Substring(0, idx) : s;
    }

    /// <summary>
    /// ベースレイヤー判定
    /// </summary>
    public static bool IsBaseBody(this AvatarLayerInfo.Layer layer)
    {
        switch (layer)
        {
        // These four are exactly the layers PartsIDtoLayers never yields, so GetPartsId returns 0
        // for each of them.
        case Layer.BodyShape_Body_Element:
        case Layer.FaceShape_Element:
        case Layer.LeftArmShape_LeftArmGroup_Element:
        case Layer.RightArmShape_RightArmGroup_Element:
            return true;
        }
        return false;
    }

}
