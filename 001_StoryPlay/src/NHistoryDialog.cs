/*
 * Shows a history panel that joins a list of text lines into one scrolling label. Callers reach
 * the scene instance through Singleton, pass the lines to Show, and close the panel with Hide,
 * OnClose or a press on the object. Show resets the transform and starts a coroutine that fills
 * the label and then adjusts the scroll view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
class NHistoryDialog : MonoBehaviour {
    static NHistoryDialog _Instance = null;
    List<String> _Texts;

    public GameObject NguiObject;
    public UIScrollView ScrollView;
    public UILabel LabelComponent;
    public GUIStyle FontStyle;

    public static NHistoryDialog Singleton() {
        if (_Instance == null) {
            _Instance = FindObjectOfType(typeof(NHistoryDialog)) as NHistoryDialog;
        }
        return _Instance;
    }
    /// <summary>
    /// Write-only helper that changes only the y of NguiObject's local position, keeping x and z.
    /// </summary>
    float _Y { set { Vector3 p = NguiObject.transform.localPosition; p.y = value; NguiObject.transform.localPosition = p; } }
    public bool IsShown() {
        return NguiObject.activeSelf;
    }
    void Start() {
        transform.localPosition = new Vector3(0, 0, 0);
        Singleton();
        Hide();
        FontStyle.font = GuiConfig.Singleton().DefaultFont;
        LabelComponent.text = String.Empty;
    }
    public void Show(List<String> texts) {
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        _Y = 0f;
        NguiObject.SetActive(true);
        _Texts = texts;
        StartCoroutine(UpdateText());
    }
    void Update() {
    }
    public void Hide() {
        NguiObject.SetActive(false);
    }
    IEnumerator UpdateText() {
        // A null list gives an empty label; otherwise the lines are joined with the platform
        // newline.
        LabelComponent.text = _Texts == null ? String.Empty : String.Join(Environment.NewLine, _Texts.ToArray());
        // Waiting one frame before each scroll step lets the scroll view work with the label's new
        // size.
        yield return 0;
        ScrollView.UpdateScrollbars(true);
        yield return 0;
        ScrollView.SetDragAmount(0f, 1f, false);
        ScrollView.verticalScrollBar.value = 1f;
    }
    public void OnClose() {
        Hide();
    }
    /// <summary>
    /// A press down on this object closes the dialog; the release is ignored.
    /// </summary>
    void OnPress(bool isDown) {
        if (isDown) {
            OnClose();
        }
    }
}
