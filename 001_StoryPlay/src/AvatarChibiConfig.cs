/*
 * Holds the avatar sprite-sheet layout: spawn positions, the part and expression enums, and
 * rectangles read on Awake from every sprite under Avatar_Chibi/Avatar_Sprite/ whose name matches
 * an enum member. AvatarChibiImgSetter later cuts each downloaded texture using these rectangles.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarChibiConfig : MonoBehaviour {
  /// <summary>
  /// AvatarChibiManager treats any spawn position other than this one as seated and bends the legs.
  /// </summary>
  public static Vector3 CREATE_DEFAULT_POSITION = new Vector3(50f, -80f, 0f);
  public static Vector3 CREATE_SITDOWN_SELF_POSITION = new Vector3(80f, -88f, 0f);
  public static Vector3 CREATE_SITDOWN_CHARA_POSITION = new Vector3(140f, -88f, 0f);

  public enum E_BONES {
    BackHair,
    BackBody,
    Arm_R,
    Leg_R,
    Leg_L,
    Body,
    Face,
    Eyes,
    Hair,
    TopsUnder,
    Tops,
    Arm_L,
  }

  public enum E_ACTION {
    Normal,
    SitDown,
  }

  public enum E_EXPRESSION_VARIETY {
    Eyes,
    Eyes_1,
  }
  internal Dictionary<E_BONES, Rect> _spriteRects;
  internal Dictionary<E_EXPRESSION_VARIETY, Rect> _expressionRects;

  /// <summary>
  /// Awakeの時に、スプライトを読み込んでrectデータを読み取る
  /// </summary>
  void Awake() {
    // Sprite情報取得
    _spriteRects = new Dictionary<E_BONES, Rect>();
    _expressionRects = new Dictionary<E_EXPRESSION_VARIETY, Rect>();
    Sprite[] sprites = Resources.LoadAll<Sprite>("Avatar_Chibi/Avatar_Sprite/");
    for (int i = 0; i < sprites.Length; i++) {
      // Sprites with other names are ignored. Two sprites with the same enum name would make
      // Dictionary.Add throw.
      if (System.Enum.IsDefined(typeof(E_BONES), sprites[i].name)) {
        _spriteRects.Add((E_BONES)System.Enum.Parse(typeof(E_BONES), sprites[i].name), sprites[i].rect);
      }

      // This is not an else: a sprite named Eyes matches both enums and lands in both
      // dictionaries.
      if (System.Enum.IsDefined(typeof(E_EXPRESSION_VARIETY), sprites[i].name)) {
        _expressionRects.Add((E_EXPRESSION_VARIETY)System.Enum.Parse(typeof(E_EXPRESSION_VARIETY), sprites[i].name), sprites[i].rect);
      }
    }
  }
}
