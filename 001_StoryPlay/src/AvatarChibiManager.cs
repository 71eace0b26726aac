/*
 * Spawns chibi avatars from the Avatar_Chibi/Avatar_Chibi prefab and keeps them in a list so
 * DeleteAvatars can destroy them together. CreateAvatar parents each avatar, keeps it at zero
 * scale while AvatarChibiController.Init loads its image, then sets its facing and, for any
 * non-default position, the seated leg pose. SpriteLoadStatus turns false when any created
 * avatar's image fails, and returns to true only in Awake or DeleteAvatars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アバター管理ハンドラ、画像を設定して、アニメーションを管理する
/// </summary>
public class AvatarChibiManager : MonoBehaviour {
  // プレハブの名前
  private const string AVATAR_PREFAB_NAME = "Avatar_Chibi";

  // 作ったアバターリスト
  private List<GameObject> _avatarList;	

  public bool SpriteLoadStatus { get; private set; }

	void Awake() {
		_avatarList = new List<GameObject> ();
    SpriteLoadStatus = true;
	}

  // 前作ったアバターを削除
  public void DeleteAvatars() {
		// An empty list returns early, so UnloadUnusedAssets and the status reset are skipped.
		if (_avatarList.Count == 0) {
			return;
		}
    foreach (GameObject avatar in _avatarList) {
			DestroyImmediate(avatar, true);
		}
		_avatarList.Clear ();
		Resources.UnloadUnusedAssets();
    SpriteLoadStatus = true;
	}
	
  //img_path:画像のパス
  //creatPosition:画像生成場所
  //アバターを作る
  public IEnumerator CreateAvatar(Transform parentTrans, string img_path, float avatarDirection, Vector3 creatPosition) {
		//アバターをRoot下に作る
		GameObject avatar = (GameObject)Instantiate (Resources.Load ("Avatar_Chibi/Avatar_Chibi"));
    avatar.name = AVATAR_PREFAB_NAME;
		_avatarList.Add (avatar);
		avatar.transform.parent = parentTrans;

    // 座標を設定し、読み込みが終わるまで非表示にする
    avatar.transform.localPosition = creatPosition;
    avatar.transform.localScale = Vector3.zero;
    AvatarChibiController avatarChibiController = avatar.GetComponent<AvatarChibiController>();
		// The depth offset comes from the parent's UIWidget, so parentTrans needs that component.
		// After this, avatarDirection becomes the x scale, so -1 mirrors the avatar.
		yield return StartCoroutine(avatarChibiController.Init(img_path, parentTrans.GetComponent<UIWidget>().depth));

    // 画像の向きを設定
    avatar.transform.localScale = new Vector3(avatarDirection, 1f, 1f);

    // 座った画像の場所設定
    if (creatPosition != AvatarChibiConfig.CREATE_DEFAULT_POSITION) {
      // Any position other than the exact default counts as seated, for example
      // CREATE_SITDOWN_SELF_POSITION (80, -88, 0).
      SitDownLegRotate(avatar);
    }

    // 画像の読み込みに失敗した場合
    if (!avatarChibiController._imageSetter.SpriteLoadStatus) {
      SpriteLoadStatus = false;
    }
	}

  // アバターの脚を座った状態へ回転する
  public void SitDownLegRotate(GameObject avatar, bool rotateFlag = true) {
    // Only objects named by CreateAvatar are posed, and the fixed child paths below assume that
    // prefab's layout.
    if (avatar == null || avatar.name != AVATAR_PREFAB_NAME) {
      return;
    }

    GameObject leg_r = avatar.transform.FindChild("Root/Body_P/Leg_R").gameObject;
    GameObject leg_l = avatar.transform.FindChild("Root/Body_P/Leg_L").gameObject;
    GameObject topsUnder = avatar.transform.FindChild("Root/Body_P/TopsUnder").gameObject;

    // true applies the seated offsets and rotations; false restores the straight pose with zero
    // rotation.
    if (rotateFlag) {
      leg_r.transform.localPosition = new Vector3(17f, 13f, 0);
      leg_r.transform.localRotation = Quaternion.Euler(0f, 0f, -40);

      leg_l.transform.localPosition = new Vector3(24f, 9f, 0);
      leg_l.transform.localRotation = Quaternion.Euler(0f, 0f, -38);

      topsUnder.transform.localPosition = new Vector3(10f, 19f, 0);
      topsUnder.transform.localRotation = Quaternion.Euler(0f, 0f, -18);
    } else {
      leg_r.transform.localPosition = new Vector3(3, 19, 0);
      leg_r.transform.localRotation = Quaternion.Euler(0f, 0f, 0);

      leg_l.transform.localPosition = new Vector3(3, 19, 0);
      leg_l.transform.localRotation = Quaternion.Euler(0f, 0f, 0);

      topsUnder.transform.localPosition = new Vector3(2, 19, 0);
      topsUnder.transform.localRotation = Quaternion.Euler(0f, 0f, 0);
    }
  }
}
