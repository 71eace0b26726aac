/*
 * Sets up the UIRoot on the same object for a 1280 by 720 design size, fits either width or height
 * by aspect ratio, and reports the screen-to-design height ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour
{
    private UIRoot uiRoot_;
    public int manualWidth = 1280;
    public int manualHeight = 720;

    public float ratio
    {
        get
        {
            if (!this.uiRoot_) {
                return 1.0f;
            }

            // With a 1080-pixel screen height and a design height of 720, this gives 1.5.
            return (float)Screen.height / (float)this.uiRoot_.manualHeight;
        }
    }

    void Awake()
    {
        this.uiRoot_ = GetComponent<UIRoot>();

        float origin = (float)this.manualHeight / (float)this.manualWidth;
        float actual = (float)Screen.height / (float)Screen.width;

        this.uiRoot_.manualWidth = this.manualWidth;
        this.uiRoot_.manualHeight = this.manualHeight;

        // Both ratios are height over width. The design gives 720/1280 = 0.5625, while a 2048 by
        // 1536 screen gives 0.75; that screen is relatively taller, so width is fitted.
        if (actual > origin)
        {
            this.uiRoot_.fitHeight = false;
            this.uiRoot_.fitWidth = true;
        }
        else
        {
            this.uiRoot_.fitHeight = true;
            this.uiRoot_.fitWidth = false;
        }

        enabled = false;
    }

    void Update()
    {
        if (!this.uiRoot_ || this.manualWidth <= 0 || this.manualHeight <= 0) {
            return;
        }
    }
}
