/*
 * Shows a randomly chosen how-to page during loading, run one step per frame by a small state
 * machine. Start clears the texture, creates its own AssetUtility and arms the load state. The
 * load step takes the next path from a shuffled rotation and either shows its texture at once or
 * moves through polling and init states that load it later. SetLoadRatio drives the progress
 * gauge, and OnClick loads the next page while loading is below full.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LoadingHowToController : MonoBehaviour
{
    enum ESubTask
    {
        ESubTaskNone = 0,       //!< 劲岿
        ESubTaskLoadAssetBundle,

        ESubTaskLoadAssetBundleEnd,
        ESubTaskInit,
        ESubTaskUpdate,

        ESubTaskNum
    }
    private ESubTask eSubTask;

    //! 耕仿阂况扼捞告
    private float loadRatio;

    public UISprite loadGauge;
    public UITexture detailTexture;

    //! 惑困 背昏殿 蝶妨辑 矫累规 棵副扼绰 蝴捞 鞘夸窍促.
    private float width;

    private AssetUtility assetUtility;              //!< 率氰何 狼粮 包府 贸府
    private string loadName;
    private string assetKey;
    private List<string> howtoFiles;
    //------------------------------------------
    public System.Action clickCallBack;

    // Use this for initialization
    public void Start()
    {
        detailTexture.mainTexture = null;
        var go = new GameObject();
        assetUtility = go.AddComponent<AssetUtility>();

        eSubTask = ESubTask.ESubTaskLoadAssetBundle;
    }

    // Update is called once per frame
    public void Update()
    {
        // ESubTaskUpdate and ESubTaskNone do nothing, so the object idles once a page is shown or
        // when none exists.
        switch (eSubTask)
        {
            case ESubTask.ESubTaskNone:
                break;
            case ESubTask.ESubTaskLoadAssetBundle:
                SubTaskLoadAssetBundle();
                break;
            case ESubTask.ESubTaskLoadAssetBundleEnd:
                SubTaskLoadAssetBundleEnd();
                break;
            case ESubTask.ESubTaskInit:
                SubTaskInit();
                break;
            case ESubTask.ESubTaskUpdate:
                break;
        }
    }

    void SubTaskLoadAssetBundle()
    {

        // Null means no how-to files were found; the page stays blank and the state goes straight
        // to idle.
        loadName = GetRandomHowToId();

        if (loadName != null)
        {

            string resourceDirectory = AssetUtility.CreateExternalSourceUILoadingPath() + "howto/";
            string fileName = Path.GetFileName(loadName);

            AssetBundle assetBundle = null;

            //LoadHowToUI読み込み開始
            assetKey = assetUtility.LoadLoadingHowToUI(loadName, fileName, EXTERNAL_SORCE_CATEGORY.Titleresource, out assetBundle);

            // A bundle handed back at once lets the texture appear in this same frame; otherwise
            // the key is polled until AssetUtility reports it done.
            if (assetBundle != null)
            {
                Texture2D tex2D = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, resourceDirectory, fileName, ".png");
                if (tex2D != null)
                {
                    detailTexture.mainTexture = tex2D;
                    detailTexture.MakePixelPerfect();
                    eSubTask = ESubTask.ESubTaskUpdate;
                    return;
                }
            }

            eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
        }
        else
        {
            //nullの時は表示しない
            eSubTask = ESubTask.ESubTaskUpdate;
        }
    }

    void SubTaskLoadAssetBundleEnd()
    {
        if (assetUtility.IsDone(assetKey) == false)
        {
            return;
        }

        eSubTask = ESubTask.ESubTaskInit;
    }

    void SubTaskInit()
    {
        AssetBundle assetBundle;

        assetBundle = assetUtility.GetAssetBundle(assetKey);
        Utility.ASSERT_MESS((assetBundle != null), "InValidAccess");

        string resourceDirectory = AssetUtility.CreateExternalSourceUILoadingPath() + "howto/";
        string resourceName = Path.GetFileNameWithoutExtension(loadName);

        Texture2D tex2D = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, resourceDirectory, resourceName, ".png");
        if (tex2D != null)
        {
            detailTexture.mainTexture = tex2D;
            detailTexture.MakePixelPerfect();
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    //! 纳捞刚 己眠啊 汲沥窍绰 村积磊
    public void SetLoadRatio(float ratio)
    {
        // The first call records the gauge's laid-out width as full and empties the bar; a width
        // of zero counts as not yet recorded.
        if (width == 0)
        {
            width = loadGauge.width;
            loadGauge.width = 0;
        }

        loadRatio = Mathf.Clamp01(ratio);
        // The bar is the clamped ratio times the full width, cut to an int: with full width 400,
        // ratio 0.333 gives 133, and ratio 1.5 clamps to 1 and gives 400.
        float checkWidth = Mathf.Lerp(0, width, loadRatio);
        loadGauge.width = (int)checkWidth;
    }

    public string GetRandomHowToId()
    {
        // The list is built once and cached, so a missing folder or files added later are not
        // rescanned; an empty list makes every call return null.
        if (howtoFiles == null)
        {
            howtoFiles = new List<string>();

            string dir = string.Format("{0}/assets/assetbundle/{1}/resource/loading/howto/{2}/", Application.persistentDataPath, (int)EXTERNAL_SORCE_CATEGORY.Titleresource, "android");

            if (Directory.Exists(dir))
            {
                howtoFiles.AddRange(Directory.GetFiles(dir, "*.unity3d"));
                Utility.Shuffle(howtoFiles);
            }
        }

        if (howtoFiles.Count > 0)
        {
            // The front path moves to the back, so paths cycle in the shuffled order: [a, b, c]
            // returns a and leaves [b, c, a].
            string path = howtoFiles[0];
            howtoFiles.RemoveAt(0);
            howtoFiles.Add(path);
            return path;
        }

        return null;
    }

    public void OnClick()
    {
        // The page turns only while loading is below full and a page is idle, so a load in
        // progress is not restarted; the callback still runs on every click.
        if (loadRatio < 1.0f && eSubTask == ESubTask.ESubTaskUpdate)
        {
            assetKey = string.Empty;

            eSubTask = ESubTask.ESubTaskLoadAssetBundle;
        }

        if (clickCallBack!=null)
        {
            clickCallBack();
        }
    }
}
