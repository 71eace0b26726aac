/*
 * Shows and hides a loading indicator whose sprite turns in steps while the panel is active.
 */
using UnityEngine;
class NLoadingDialog : MonoBehaviour {
    const int ANGLE_LIMIT = 360;

    static NLoadingDialog _Instance = null;
    int _Angle;
    public GameObject NguiObject;
    public UISprite Image;

    public static NLoadingDialog Singleton() {
        if (_Instance == null) {
            _Instance = FindObjectOfType(typeof(NLoadingDialog)) as NLoadingDialog;
        }
        return _Instance;
    }
    void Start() {
        Hide();
    }
    public void Show() {
        NguiObject.SetActive(true);
    }
    public void Hide() {
        NguiObject.SetActive(false);
    }
    void Update() {
        if (NguiObject.activeSelf == false) {
            return;
        }
        // The angle gains 9 per frame and wraps at 360, and integer division snaps it to 45-degree
        // steps. For example, 99 / 45 * 45 = 90, so the sprite jumps every five frames.
        _Angle += 9;
        _Angle %= ANGLE_LIMIT;
        Vector3 angles = Image.transform.localRotation.eulerAngles;
        angles.z = _Angle / 45 * 45;
        Image.transform.localRotation = Quaternion.Euler(angles);
    }
}
