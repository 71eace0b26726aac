/*
 * Runs a sliding banner strip built from supplied textures, with optional left and right buttons
 * and timed auto-advance. InitBanner clones bannerBase for each non-null texture, routes each
 * clone's ScrollBase press and release to pause and resume auto-move, lays out the grid and adds a
 * UIWrapContent. Until InitBanner succeeds, Update does nothing. After moveTime, UpdateBanner
 * slides bannerRoot by one item over moveNextTime seconds, shifting the panel clip offset the
 * opposite way so the visible window stays put.
 */
using UnityEngine;

public class CustomBannerController : MonoBehaviour {
    public GameObject bannerRoot;
    public GameObject gridObject;
    UIGrid grid;
    public GameObject bannerBase;
    public GameObject btnLeft;
    public GameObject btnRight;
    public int itemWidth;
    public float moveTime;
    public float moveNextTime;
    UIPanel bannerRootPanel;
    int labelWidth;
    UICenterOnChild center;
    UIWrapContent uiWrap;
    int currentIndex;
    int totalBanner;
    float moveTimer;
    float moveNextTimer;
    bool initBanner;
    bool isBannerAutoMove = true;
    /// <summary>
    /// 1 moves the content toward negative x and -1 the other way; it resets to 1 after every
    /// slide.
    /// </summary>
    float moveDir = 1f;
    MoveState eState;
    /// <summary>
    /// Start values captured when a slide begins, so the Lerp runs between fixed endpoints.
    /// </summary>
    float fromRootPos;
    float fromPanelRootPos;

    enum MoveState
    {
        None,
        Move,
    }

    public void OnPress()
    {
        isBannerAutoMove = false;
    }

    public void OnRelease()
    {
        isBannerAutoMove = true;
    }

    protected void Awake() {
        bannerRootPanel = bannerRoot.GetComponent<UIPanel>();
        grid = gridObject.GetComponent<UIGrid>();
        center = gridObject.GetComponent<UICenterOnChild>();
        center.onCenter = onCenter;
    }

    protected void Update() {
        UpdateBanner();
    }

    //バナー自動移動
    public void UpdateBanner() {
        if (!initBanner || !isBannerAutoMove)
            return;

        // The state check keeps a new slide from starting in the middle of one.
        if ((Time.time - moveTimer) > moveTime && eState == MoveState.None)
        {
            eState = MoveState.Move;
            moveNextTimer = Time.time;
            fromRootPos = bannerRoot.transform.localPosition.x;
            fromPanelRootPos = bannerRootPanel.clipOffset.x;
        }

        if (eState == MoveState.Move) {
            // With itemSize 300 and moveDir 1, at t = 0.5 the root x goes from 0 to -150 while the
            // clip offset goes from 0 to 150.
            var nextPos = (int)(uiWrap.itemSize * moveDir);
            var t = Mathf.Clamp01((Time.time - moveNextTimer) / moveNextTime);

            var setPos = Mathf.Lerp(fromRootPos, fromRootPos - nextPos, t);
            Vector3 localPos = bannerRoot.transform.localPosition;
            localPos.x = setPos;
            bannerRoot.transform.localPosition = localPos;

            setPos = Mathf.Lerp(fromPanelRootPos, fromPanelRootPos + nextPos, t);
            Vector2 localOffsetPos = bannerRootPanel.clipOffset;
            localOffsetPos.x = setPos;
            bannerRootPanel.clipOffset = localOffsetPos;

            // A finished slide restarts the wait and restores the default direction.
            if(t >= 1)
            {
                eState = MoveState.None;
                moveTimer = Time.time;
                moveDir = 1f;
            }
        }
    }

    public void onCenter(GameObject gameObject) {
        moveTimer = Time.time;  //バナーが切り替わったタイミングでタイマーを初期化
    }

    public void OnLeft()
    {
        if (eState == MoveState.None)
        {
            // Backdating the timer makes the wait count as already over, so the next frame starts
            // a slide to the left. This has no effect while a slide is running or while auto-move
            // is paused by a press.
            moveTimer = Time.time - moveTime;
            moveDir = -1f;
        }
    }

    public void OnRight()
    {
        if (eState == MoveState.None)
        {
            moveTimer = Time.time - moveTime;
            moveDir = 1f;
        }
    }

    public void InitBanner(Texture2D[] bannerTextures, Texture2D leftBtnTex, Texture2D rightBtnTex)
    {
        // A null array hides the whole object, while an empty one leaves the strip uninitialized
        // and visible.
        if(bannerTextures == null)
        {
            gameObject.transform.gameObject.SetActive(false);
            return;
        }

        if (bannerTextures.Length > 0)
        {
            int length = bannerTextures.Length;
            int count = 0;
            for (int i = 0; i < length; i++)
            {
                if (bannerTextures[i] != null)
                {

                    // バナー生成
                    GameObject targetImage = GameUtility.GameInstantiate(bannerBase, string.Format("CustomBanner{0:D4}", i), gridObject.transform,
                                            Vector3.zero, Vector3.one);
                    ScrollBase scrollBase = targetImage.GetComponent<ScrollBase>();
                    scrollBase.OnPressEvent  += OnPress;
                    scrollBase.OnReleaseEvent += OnRelease;
                    UITexture uiTexture = GameUtility.FindChildComponent<UITexture>(targetImage, "Background");
                    uiTexture.mainTexture = bannerTextures[i];
                    // Sizes the texture to its pixel dimensions.
                    uiTexture.MakePixelPerfect();

                    ++count;
                }
            }

            // 進む・戻るボタン
            if (leftBtnTex != null)
            {
                UITexture tex = btnLeft.GetComponent<UITexture>();
                tex.mainTexture = leftBtnTex;
                tex.MakePixelPerfect();
            }
            else
            {
                btnLeft.SetActive(false);
            }

            if (rightBtnTex != null)
            {
                UITexture tex = btnRight.GetComponent<UITexture>();
                tex.mainTexture = rightBtnTex;
                tex.MakePixelPerfect();
            }
            else
            {
                btnRight.SetActive(false);
            }

            Destroy(bannerBase);

            grid.Reposition();
            // Added after Reposition, and its itemSize also sets the slide distance in
            // UpdateBanner.
            uiWrap = gridObject.AddComponent<UIWrapContent>();
            uiWrap.itemSize = itemWidth;

            // Counts only the non-null textures.
            totalBanner = count;

            initBanner = true;
        }
    }
}
