/*
 * A popup showing one friend's name and profile icon. Init stores the friend model, fills the name
 * and sets Update to start the icon download; the stored coroutine reference becomes null when the
 * download calls back, which moves Update to Idle. OnDestroy stops an unfinished download and
 * destroys the loaded texture.
 */
using UnityEngine;
using System.Collections;

public class LGGimmeStaminaSuccessPopup : MonoBehaviour
{
  public string mid { get { return data.mid; } }
  public string IconURL { get { return data == null ? string.Empty : data.pictureUrl; } }

  private enum Subtask {
    loadLGIcon,    // LINEアイコンのロード
    waitLoadLGIcon,  // ロード終了待ち

    Idle,  //　待機中
  }

  private Popup3DAnimator popupAnm = null;
  private Subtask subtask = Subtask.Idle;

  private UITexture lineIconTexture = null;
  private UILabel nameLabel = null;

  private LGUnity.LGUnityFriendModel data = new LGUnity.LGUnityFriendModel();
  public void Init(LGUnity.LGUnityFriendModel src) {
    // Relies on popupAnm from Awake, so Init must come after the component has awoken.
    popupAnm.showPopup(false, 0);

    // 受け取った情報をデータとして保存
    this.data = src;

    // transform.Find returns null for a missing child path, and the GetComponent call then throws.
    this.lineIconTexture = transform.Find("DefaultEntry/lineIcon").GetComponent<UITexture>();
    this.nameLabel = transform.Find("DefaultEntry/Name").GetComponent<UILabel>();

    this.nameLabel.text = this.data.displayName;

    subtask = Subtask.loadLGIcon;
  }

  void Awake() {
    popupAnm = GetComponent<Popup3DAnimator>();
  }

  void Update() {
    switch(subtask) {
      // Iconのロード
      case Subtask.loadLGIcon : {
        StartCoroutine(
          this.loadLGIconCoroutine = SOLBENEXPictureUtility.GetPicture(this.IconURL,
            delegate (Texture2D texture) {
              this.loadLGIconCoroutine = null;
              // A null texture leaves the current icon unchanged.
              if(texture != null) {
                this.lineIconTexture.mainTexture = texture;
              }
            }
          )
        );
      } subtask = Subtask.waitLoadLGIcon; break;
      // Iconのロード終了待ち
      case Subtask.waitLoadLGIcon: {
        if (this.loadLGIconCoroutine != null) {
          // 何もしない
        }
        else {
          subtask = Subtask.Idle;
        }
      } break;
    }
  }

  private IEnumerator loadLGIconCoroutine = null;

  void OnDestroy() {
    if (this.loadLGIconCoroutine != null) {
      StopCoroutine(this.loadLGIconCoroutine);
      this.loadLGIconCoroutine = null;
    }
    if (this.lineIconTexture != null && this.lineIconTexture.mainTexture != null) {
      Destroy(this.lineIconTexture.mainTexture);
    }
  }

  public void OnButton() {
    this.popupAnm.hidePopup();
    // Destroying the object runs OnDestroy, which frees the icon texture.
    Destroy(gameObject);
  }
}
