/*
 * Shows a random manual page and its character image during loading, using the same per-frame
 * state machine as the how-to screen but with two asset bundles, page and character, tracked by
 * two keys. GetRandomManualId picks the next page path and, as a side effect, sets loadCharaId
 * from that path; the load step uses that id for both bundles and the resource folders. If either
 * bundle or the page texture is not ready at once, both keys are polled until done and SubTaskInit
 * loads both textures.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

public class LoadingManualController : MonoBehaviour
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
    public UITexture characterTexture;
    public UITexture detailTexture;

    //! 惑困 背昏殿 蝶妨辑 矫累规 棵副扼绰 蝴捞 鞘夸窍促.
    private float width;

    private AssetUtility assetUtility;              //!< 率氰何 狼粮 包府 贸府
    private string loadName;
    private string assetKey;
    private string assetCharaKey;
    private int loadCharaId;
    private List<string> manualFiles;

    //------------------------------------------
    public System.Action clickCallBack;


    // Use this for initialization
    private void Start()
    {
        detailTexture.mainTexture = null;
        characterTexture.mainTexture = null;
        var go = new GameObject();
        assetUtility = go.AddComponent<AssetUtility>();

        eSubTask = ESubTask.ESubTaskLoadAssetBundle;
    }

    // Update is called once per frame
    private void Update()
    {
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
        // This call must come first: it sets loadCharaId, which every load below uses.
        loadName = GetRandomManualId();

        if (loadName != null)
        {
            AssetBundle manualAssetBundle;
            AssetBundle characterAssetBundle;

            string manualFileName = Path.GetFileName(loadName);
            assetKey = assetUtility.LoadLoadingManualUI(loadCharaId, loadName, manualFileName, EXTERNAL_SORCE_CATEGORY.Titleresource, out manualAssetBundle);

            //キャラクター情報
            assetCharaKey = assetUtility.LoadLoadingManualCharacterUI(loadCharaId, EXTERNAL_SORCE_CATEGORY.Titleresource, out characterAssetBundle);

            // Both bundles must come back at once for this path. The character image can still be
            // set here even when the page texture fails and the state falls through to polling.
            if (manualAssetBundle != null && characterAssetBundle != null)
            {
                string characterResourceDirectory = AssetUtility.CreateExternalSourceCharacterPath(loadCharaId);
                string characterResourceName = string.Format("character{0:D3}_ui_loadingmanual", loadCharaId);
                Texture2D characterTex2D = AssetBundleUtility.LoadTextureFromAssetBundle(characterAssetBundle, characterResourceDirectory, characterResourceName, ".png");
                if (characterTex2D != null)
                {
                    characterTexture.mainTexture = characterTex2D;
                    characterTexture.MakePixelPerfect();
                }

                string manualResourceDirectory = AssetUtility.CreateExternalSourceUILoadingManualPath(loadCharaId);
                Texture2D manualTex2D = AssetBundleUtility.LoadTextureFromAssetBundle(manualAssetBundle, manualResourceDirectory, manualFileName, ".png");
                if (manualTex2D != null)
                {
                    detailTexture.mainTexture = manualTex2D;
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
        // Waits until both the page and character bundles report done; either one still loading
        // keeps this state for another frame.
        if (assetUtility.IsDone(assetKey) == false || assetUtility.IsDone(assetCharaKey) == false)
        {
            return;
        }

        eSubTask = ESubTask.ESubTaskInit;
    }

    void SubTaskInit()
    {
        // キャラクター
        var assetBundle = assetUtility.GetAssetBundle(assetKey);
        var characterAssetBundle = assetUtility.GetAssetBundle(assetCharaKey);
        Utility.ASSERT_MESS((assetBundle != null && characterAssetBundle != null), "InValidAccess");

        string characterResourceDirectory = AssetUtility.CreateExternalSourceCharacterPath(loadCharaId);
        // Id 5 gives character005_ui_loadingmanual, padded to three digits by D3.
        string characterResourceName = string.Format("character{0:D3}_ui_loadingmanual", loadCharaId);
        string resourceDirectory = AssetUtility.CreateExternalSourceUILoadingManualPath(loadCharaId);
        string resourceName = Path.GetFileNameWithoutExtension(loadName);

        Texture2D characterTex2D = AssetBundleUtility.LoadTextureFromAssetBundle(characterAssetBundle, characterResourceDirectory, characterResourceName, ".png");
        if (characterTex2D != null)
        {
            characterTexture.mainTexture = characterTex2D;
            characterTexture.MakePixelPerfect();
        }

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
        // The first call takes the gauge's laid-out width as full and empties the bar. After that,
        // the bar is the clamped ratio times that width, cut to an int, so full width 400 and
        // ratio 0.5 give 200.
        if (width == 0)
        {
            width = loadGauge.width;
            loadGauge.width = 0;
        }

        loadRatio = Mathf.Clamp01(ratio);
        float checkWidth = Mathf.Lerp(0, width, loadRatio);
        loadGauge.width = (int)checkWidth;
    }

    public string GetRandomManualId()
    {
        // The list is built once: it gathers the .unity3d files from each character's manual
        // folder, using ids 1 to 3 when no character data is loaded, and it is not rescanned
        // later.
        if (manualFiles == null)
        {
            IEnumerable<int> characterIds;
            if (CharacterDataManager.I.Count == 0)
            {
                characterIds = Enumerable.Range(1, 3);   // id : 1-3
            }
            else
            {
                // The ids are copied out of the character data into an array sized by its Count.
                var array = new int[CharacterDataManager.I.Count];
                var enumerator = CharacterDataManager.I.Datas.GetEnumerator();
                var i = 0;
                while (enumerator.MoveNext())
                {
                    array[i] = enumerator.Current.id;
                    ++i;
                }
                characterIds = array;
            }

            manualFiles = new List<string>();

            foreach (int characterId in characterIds)
            {
                string dir = string.Format("{0}/assets/assetbundle/{1}/resource/loading/manual/character{2:D3}/{3}/", Application.persistentDataPath, (int)EXTERNAL_SORCE_CATEGORY.Titleresource, characterId, "android");
                if (Directory.Exists(dir))
                {
                    // A folder that fails to list adds no files and does not stop the scan of the
                    // other folders.
                    try
                    {
                        var files = Directory.GetFiles(dir, "*.unity3d");
                        manualFiles.AddRange(files);
                    }
                    catch
                    {

                    }
                }
            }

            // This shuffles the list: every file from
            // every character is mixed into one rotation.
            Utility.Shuffle(manualFiles);
        }

        if (manualFiles.Count > 0)
        {
            // The front path moves to the back, so pages cycle in the shuffled order before any
            // page repeats.
            string path = manualFiles[0];
            manualFiles.RemoveAt(0);
            manualFiles.Add(path);

            // The greedy .+ makes the match take the digits after the last /character in the path:
            // .../manual/character012/android/x.unity3d sets loadCharaId to 12. With no match, the
            // previous id stays.
            Regex reg = new Regex(@".+/character(\d+)");
            Match match = reg.Match(path);

            if (match.Success)
            {
                loadCharaId = int.Parse(match.Groups[1].Value);
            }

            return path;
        }

        return null;
    }

    /// <summary>
    /// タッチでTipsページめくるため
    /// </summary>
    public void OnClick()
    {
        // The page turns only while loading is below full and the current page is idle; the
        // callback runs on every click.
        if (loadRatio < 1.0f && eSubTask == ESubTask.ESubTaskUpdate)
        {
            // Both textures are cleared so the old page and character are not shown while the next
            // pair loads.
            detailTexture.mainTexture = null;
            characterTexture.mainTexture = null;

            assetKey = string.Empty;
            assetCharaKey = string.Empty;

            eSubTask = ESubTask.ESubTaskLoadAssetBundle;
        }

        if (clickCallBack != null)
        {
            clickCallBack();
        }
    }
}
