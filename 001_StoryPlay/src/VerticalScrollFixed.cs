/*
 * Keeps a scroll view's vertical position between scrollMinY and scrollMaxY by checking it every
 * frame and clamping it. Start caches the view's transform, its UIPanel and the panel's starting
 * clipOffset, which Update uses to move the clip region back along with the clamped position.
 */
using UnityEngine;

public class VerticalScrollFixed : MonoBehaviour
{
    public GameObject scrollView = null;    // 上限下限制限のあるScrollView
    private UIScrollView uiScrollview = null;
    private UIPanel uiScrollPanel = null;
    private Transform scrollTrans = null;
    public float scrollMinY = 0;            // ScrollViewの下限値
    public float scrollMaxY = 0;            // ScrollViewの上限値
    private Vector2 panelOffset = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        Utility.ASSERT_MESS(this.scrollView != null, "InValidParam scrollView is null");
        scrollTrans = this.scrollView.transform;
        uiScrollview = GameUtility.GetComponent<UIScrollView>(this.scrollView);
        uiScrollPanel = GameUtility.GetComponent<UIPanel>(this.scrollView);
        panelOffset = uiScrollPanel.clipOffset;
    }

    // Update is called once per frame
    void Update()
    {
        // スクロール位置が下限を超えていたら強制的に下限位置へ変更
        if (scrollTrans.localPosition.y < scrollMinY)
        {
            GameUtility.SetLocalYPosition(scrollTrans, scrollMinY);
            Vector2 offsetPos = Vector2.zero;
            offsetPos.y = scrollMinY * -1f;
            // Position and clip offset move in opposite directions: with a minimum of -100 and y
            // at -130, y is set to -100 and the offset becomes its starting value plus (0, 100).
            uiScrollPanel.clipOffset = panelOffset + offsetPos;
        }
        else if (scrollTrans.localPosition.y > scrollMaxY)
        // スクロール位置が上限を超えていたら強制的に上限位置へ変更
        {
            GameUtility.SetLocalYPosition(scrollTrans, scrollMaxY);
            Vector2 offsetPos = Vector2.zero;
            offsetPos.y = scrollMaxY * -1f;
            uiScrollPanel.clipOffset = panelOffset + offsetPos;
        }
    }
}
