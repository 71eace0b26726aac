/*
 * Shows a loading icon built from a character prefab that is loaded out of an asset bundle, driven
 * by a state machine in Update. ShowLoadingIconAnime starts loading only from the idle state and
 * activates the object. SubTaskInit instantiates the prefab under characterRoot and shows the
 * decoration and text. HideLoadingIconAnime deactivates everything, resets to idle and destroys
 * the spawned character, so the next show loads a new one.
 */
using UnityEngine;
using System.Linq;

public class LoadingIconController : MonoBehaviour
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

    public GameObject assetUtilityPrefab;
    private AssetUtility assetUtility;              //!< 率氰何 狼粮 包府 贸府
    private string assetAccessKey;

    public GameObject decoLoadingRoot;
    public GameObject tapIconRoot;
    public GameObject textIconRoot;
    public GameObject characterRoot;

    private int loadIconId;

    public virtual void ShowLoadingIconAnime()
    {
        // Calls made while a load or display is already running are ignored, so repeated shows do
        // not spawn a second character.
        if (eSubTask == ESubTask.ESubTaskNone)
        {
            eSubTask = ESubTask.ESubTaskLoadAssetBundle;
            gameObject.SetActive(true);
        }
    }

    public virtual void HideLoadingIconAnime()
    {
        decoLoadingRoot.SetActive(false);
        textIconRoot.SetActive(false);
        tapIconRoot.SetActive(false);

        gameObject.SetActive(false);
        eSubTask = ESubTask.ESubTaskNone;

        int childCnt = characterRoot.transform.childCount;
        if (childCnt <= 0) return;

        // Destroy is deferred to the end of the frame, so indices from the count taken above still
        // point at the existing children throughout this loop.
        for (int i = 0; i < childCnt; i++)
        {
            Transform trans = characterRoot.transform.GetChild(i);
            if (!!trans)
            {
                GameObject.Destroy(trans.gameObject);
            }
        }
    }

    public virtual void ShowTapIconAnime()
    {
        textIconRoot.SetActive(false);
        tapIconRoot.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        // The AssetUtility comes from a prefab instance made once in Start and is reused for every
        // later show.
        GameObject go = GameUtility.GameInstantiate(assetUtilityPrefab);
        assetUtility = go.GetComponent<AssetUtility>();
    }

    // Update is called once per frame
    void Update()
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
        int cnt = CharacterDataManager.I.Count;
        if (cnt == 0)
        {
            // With no character data, an id from 1 to 3 is picked: the int Random.Range excludes
            // its maximum, giving 0 to 2, plus 1.
            loadIconId = UnityEngine.Random.Range(0, 3) + 1; // id : 1-3
        }
        else
        {
            loadIconId = CharacterDataManager.I.Datas.ElementAt(UnityEngine.Random.Range(0, cnt)).id;
        }

        AssetBundle assetBundle = null;
        assetAccessKey = assetUtility.LoadLoadingIconCharacterUI(loadIconId, EXTERNAL_SORCE_CATEGORY.Titleresource, out assetBundle);

        // A null bundle means it is still loading, so the key is polled; a bundle given at once
        // goes straight to SubTaskInit.
        if (assetBundle == null)
        {
            eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
            return;
        }

        eSubTask = ESubTask.ESubTaskInit;
    }

    void SubTaskLoadAssetBundleEnd()
    {
        if (assetUtility.IsDone(assetAccessKey) == false)
        {
            return;
        }

        eSubTask = ESubTask.ESubTaskInit;
    }

    void SubTaskInit()
    {
        AssetBundle assetBundle = null;
        assetBundle = assetUtility.GetAssetBundle(assetAccessKey);
        Utility.ASSERT_MESS((assetBundle != null), "InValidAccess");

        string resourceDirectory = AssetUtility.CreateExternalSourceCharacterPath(loadIconId);
        // D3 pads the id to three digits: id 7 gives character007_ui_loadingicon.
        string resourceName = string.Format("character{0:D3}_ui_loadingicon",loadIconId);

        var prefab = AssetBundleUtility.LoadGameObjectFromAssetBundle(assetBundle, resourceDirectory, resourceName, ".prefab");
        if (prefab != null)
        {
            GameUtility.GameInstantiate(prefab, resourceName, characterRoot.transform, Vector3.zero, Vector3.one);
            prefab.SetActive(true);

            decoLoadingRoot.SetActive(true);
            textIconRoot.SetActive(true);
        }
        eSubTask = ESubTask.ESubTaskUpdate;
    }
}
