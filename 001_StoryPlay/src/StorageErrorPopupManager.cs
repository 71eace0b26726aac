using UnityEngine;

public sealed class StorageErrorPopupManager
{
    public enum BootType
    {
        None = 0,
        RebootType = 1,
        TopType = 2,

        Num = 3
    }

    private GameObject popupInstance;
    private BootType bootType;

    private StorageErrorPopupManager()
    {
        popupInstance = null;
        bootType = BootType.None;
    }
    
    static StorageErrorPopupManager instance = new StorageErrorPopupManager();
    public static StorageErrorPopupManager GetInstance()
    {
        return instance;
    }
    public static StorageErrorPopupManager I
    {
        get { return instance; }
    }

    public bool IsShowPopup
    {
        get { return bootType != BootType.None; }
    }

    public void ShowPopup(BootType type)
    {
        if (IsShowPopup)
        {
            return;
        }

        bootType = type;

        bool isReboot = bootType == BootType.RebootType;
        // Depth is three above the shop blocker so the popup sits over it.
        popupInstance = LimitPopupUtility.ShowDeviceFreeSpacePopup(isReboot, ScriptPopUI.DEPTH_SHOP_BLOCKER + 3
            , OnBtnCallBack);
    }

    public void OnBtnCallBack(ScriptPopupButton btn)
    {
        if (bootType == BootType.RebootType)
        {
            // 再起動
            GameUtility.Quit();
        }
        else
        {
            // タイトルへ戻る
            GameSceneController.loadTopScene();
        }

        Object.Destroy(popupInstance);
        popupInstance = null;
        bootType = BootType.None;
    }
}
