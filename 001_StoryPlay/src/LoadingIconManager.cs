/// <summary>
/// Singleton that counts show requests for the one registered LoadingIconController, so overlapping
/// loads share a single icon. Two shows and one hide leave the count at 1 and the icon visible;
/// only the second hide reaches 0 and hides it. The tap icon only shows while the count is above
/// zero.
/// </summary>
public sealed class LoadingIconManager
{
    private LoadingIconController ctrlRef = null;
    private int loadCounter = 0;
    public int LoadCounter
    {
        get { return loadCounter; }
    }

    /// <summary>
    /// When false, show and tap-icon requests are ignored.
    /// </summary>
    private bool loadUIEnable = true;

    private LoadingIconManager() { }

    static private LoadingIconManager instance = new LoadingIconManager();

    //! インスタンス取得
    static public LoadingIconManager GetInstance()
    {
        return instance;
    }

    static public LoadingIconManager I
    {
        get { return instance; }
    }

    public void SetLoadingIconCtrl(LoadingIconController ctrl) { ctrlRef = ctrl; }

    public void SetLoadEnable(bool enable)
    {
        loadUIEnable = enable;
    }

    public bool IsLoadEnable()
    {
        return loadUIEnable;
    }

    public void ShowLoadingIconAnime()
    {
        if (!IsLoadEnable())
        {
            return;
        }

        if (ctrlRef != null)
        {
            // The count only changes when a controller is set, so calls made before
            // SetLoadingIconCtrl are not counted.
            loadCounter++;
            ctrlRef.ShowLoadingIconAnime();
        }
    }

    public void HideLoadingIconAnime()
    {
        // If loading is disabled between a show and its hide, the hide still lowers the count
        // so that the icon can hide.
        if (!IsLoadEnable() && loadCounter <= 0)
        {
            return;
        }

        if (ctrlRef != null)
        {
            loadCounter--;
            if (loadCounter <= 0)
            {
                loadCounter = 0;    // マイナス値対策
                ctrlRef.HideLoadingIconAnime();
            }
        }

    }

    public void ShowLoadingTapIconAnime()
    {
        if (!IsLoadEnable())
        {
            return;
        }

        if (ctrlRef != null)
        {
            if (loadCounter > 0)
            {
                ctrlRef.ShowTapIconAnime();
            }
        }
    }
}
