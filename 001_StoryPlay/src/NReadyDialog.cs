/*
 * Shows and hides a ready panel that cycles through its glyph sprites, enabling one at a time.
 */
using UnityEngine;
public class NReadyDialog : MonoBehaviour {
    static NReadyDialog _Instance = null;

    public GameObject NguiObject;
    public UISprite[] Gryphs;

    public static NReadyDialog Singleton() {
        if (_Instance == null) {
            _Instance = FindObjectOfType(typeof(NReadyDialog)) as NReadyDialog;
        }
        return _Instance;
    }


    public void Show() {
        NguiObject.SetActive(true);
    }
    public void Hide() {
        NguiObject.SetActive(false);
    }
    void Start() {
        Singleton();
        Hide();
    }
    void Update() {
        // Time.time * 10 picks a new index every tenth of a second. With 4 glyphs at 1.23 s, 12 %
        // 4 = 0, so only glyph 0 is shown.
        for (short i = 0; i < Gryphs.Length; ++i) {
            Gryphs[i].enabled = (i == ((int)(Time.time * 10) % Gryphs.Length));
        }
    }
}
