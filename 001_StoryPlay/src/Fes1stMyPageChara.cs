/*
 * Loads a character's Live2D model from asset bundles and then plays its navigator lines, driven
 * by a step enum that Update dispatches on each frame. Init sets the character id and starts the
 * chain: fetch and parse the config bundle, request the model, textures and idle motion, wait
 * until every request is done, build the model, then stay in the update step. While NaviEnable is
 * true, that step takes the login line first and afterwards the first unplayed auto line from
 * Fes1stMyPageCharaMessage, runs PlayNavi as a coroutine and, through EndNavi, records the line as
 * played. Missing album data or a missing config bundle deactivates the object, which stops
 * Update.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fes1stMyPageChara : MonoBehaviour
{
    enum ESubTask
    {
        ESubTaskNone = 0,
        ESubTaskLoadAssetBundleConfig,
        ESubTaskLoadAssetBundleConfigEnd,
        ESubTaskLoadAssetBundle,
        ESubTaskLoadAssetBundleEnd,
        ESubTaskInitModel,
        ESubTaskUpdate,
        ESubTaskPlayNavi,
        ESubTaskEndNavi,

        ESubTaskNum,
    }

    /// <summary>
    /// Current step. The default, ESubTaskNone, does nothing until Init is called.
    /// </summary>
    private ESubTask eSubTask;

    public GameObject assetUtilityPrefab;

    [SerializeField]
    private CharacterModel model;

    [SerializeField]
    private Fes1stMyPageCharaMessage charaMessage;

    [SerializeField]
    private UILabel messageLabel;

    private AssetUtility assetUtility;

    private string assetCharaModelKey;
    private string assetCharaJsonKey;
    private List<string> assetCharaTextureKey = new List<string>();
    private string assetMotionKey;
    private string assetFaceKey;

    /// <summary>
    /// Stays 0, since the idle motion is the only motion added through AddMotion in
    /// SubTaskInitModel.
    /// </summary>
    private int idleMotionIdx;
    private CharacterConfigData charaConfig = new CharacterConfigData();
    private int characterId;
    private bool naviEnable;

    public bool NaviEnable
    {
        get { return naviEnable; }
        set { naviEnable = value; }
    }

    Fes1stMyPageCharaMessage.MessageData currentCharaMsg;
    AlbumDataManager.Live2DData live2dData;
    JsonData jsonData;

    public void Init(int chara_id)
    {
        characterId = chara_id;
        eSubTask = ESubTask.ESubTaskLoadAssetBundleConfig;
    }

    // Use this for initialization
    void Start()
    {

    }

    protected void Update()
    {
        switch (eSubTask)
        {
            case ESubTask.ESubTaskNone: break;
            case ESubTask.ESubTaskLoadAssetBundleConfig: SubTaskLoadAssetBundleConfig(); break;
            case ESubTask.ESubTaskLoadAssetBundleConfigEnd: SubTaskLoadAssetBundleConfigEnd(); break;
            case ESubTask.ESubTaskLoadAssetBundle: SubTaskLoadAssetBundle(); break;
            case ESubTask.ESubTaskLoadAssetBundleEnd: SubTaskLoadAssetBundleEnd(); break;
            case ESubTask.ESubTaskInitModel: SubTaskInitModel(); break;
            case ESubTask.ESubTaskUpdate: SubTaskUpdate(); break;
            case ESubTask.ESubTaskPlayNavi: SubTaskPlayNavi(); break;
            case ESubTask.ESubTaskEndNavi: SubTaskEndNavi(); break;
        }
    }

    private void SubTaskLoadAssetBundleConfig()
    {
        assetUtility = AssetUtility.GetAssetUtility();

        // Clears NaviEnable, so a value set between Init and this frame is lost; it has to be set
        // after this step has run.
        naviEnable = false;
        idleMotionIdx = 0;

        int curId = characterId;
        live2dData = AlbumDataManager.I.GetCurrentLive2DData(curId);
        if (live2dData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        AssetBundle bundle;
        // The returned key is polled in the next step, and a null out bundle is treated as a
        // failed request that hides the object.
        assetCharaJsonKey = assetUtility.LoadCustomCharacterConfig(curId, live2dData.live2d_file_name, 1, out bundle);
        if (bundle == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        eSubTask = ESubTask.ESubTaskLoadAssetBundleConfigEnd;
    }

    private void SubTaskLoadAssetBundleConfigEnd()
    {
        // Polled once per frame; the step only advances when the config request is done.
        if (!assetUtility.IsDone(assetCharaJsonKey))
            return;

        AssetBundle bundle = assetUtility.GetAssetBundle(assetCharaJsonKey);
        Utility.ASSERT_MESS(bundle != null, "InValidAccess");

        int curId = characterId;
        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(curId);
        jsonData = AssetBundleUtility.LoadJsonTextAssetFromAssetBundle(bundle, resourcePath, live2dData.live2d_file_name, ".bytes");

        charaConfig.DisposeConfig();
        charaConfig.SetConfig(jsonData);
        eSubTask = ESubTask.ESubTaskLoadAssetBundle;
    }

    private void SubTaskLoadAssetBundle()
    {
        int curId = characterId;

        AssetBundle bundle;
        // The model, every texture listed in the config and the idle motion are requested
        // together, and their keys are waited on in the next step.
        assetCharaModelKey = assetUtility.LoadCharacterModel(curId, charaConfig.GetModelName(), 1, out bundle);

        assetCharaTextureKey.Clear();
        for (int i = 0, i_max = charaConfig.GetTextureNum(); i < i_max; i++)
        {
            AssetBundle bundle_texture;
            string key = assetUtility.LoadCharacterModelTexture(curId, charaConfig.GetTextureNameWithoutExtension(i), 1, out bundle_texture);
            assetCharaTextureKey.Add(key);
        }

        AssetBundle bundle_motion;
        assetMotionKey = assetUtility.LoadCharacterMotion(curId, "00_idle.mtn", 1, out bundle_motion);

        eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
    }

    private void SubTaskLoadAssetBundleEnd()
    {
        // Returns without changing step while any request is pending, so this repeats each frame
        // until the model, the idle motion and all textures are done.
        if (!assetUtility.IsDone(assetCharaModelKey) || !assetUtility.IsDone(assetMotionKey))
            return;
        foreach (var key in assetCharaTextureKey)
        {
            if (!assetUtility.IsDone(key))
                return;
        }

        eSubTask = ESubTask.ESubTaskInitModel;
    }

    private void SubTaskInitModel()
    {
        AssetBundle bundle_model = assetUtility.GetAssetBundle(assetCharaModelKey);
        AssetBundle bundle_motion = assetUtility.GetAssetBundle(assetMotionKey);

        Utility.ASSERT_MESS((bundle_model != null && bundle_motion != null), "InValidAccess");

        int curId = CharacterManager.I.CharacterId;
        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(curId);
        TextAsset bytesModel = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundle_model, resourcePath, charaConfig.GetModelName(), ".bytes");
        model = this.GetComponent<CharacterModel>();
        model.SetModel(bytesModel);

        List<AssetBundle> textureBundleList = new List<AssetBundle>();
        foreach (var key in assetCharaTextureKey)
        {
            var bundle = assetUtility.GetAssetBundle(key);
            textureBundleList.Add(bundle);
        }

        // Textures are loaded in config order, so the i-th bundle pairs with the i-th texture name
        // and extension.
        for (int i = 0, i_max = textureBundleList.Count; i < i_max; i++)
        {
            Texture2D textureModel = AssetBundleUtility.LoadTextureFromAssetBundle(textureBundleList[i], resourcePath,
                charaConfig.GetTextureNameWithoutExtension(i), charaConfig.GetTextureNameExtension(i));
            model.AddTexture(textureModel);
        }

        // For id 5 the asset name is character005_00_idle.mtn, with the id padded to three digits.
        string name = string.Format("character{0:D3}_{1}", curId, "00_idle.mtn");

        TextAsset bytesMotion = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundle_motion, resourcePath, name, ".bytes");
        // A missing idle motion is not added, but the model is still initialised.
        if (bytesMotion != null)
        {
            model.AddMotion(bytesMotion);
        }

        model.Init();
        model.SetLayer(LayerMask.NameToLayer("UI"));
        model.PlayMotion(idleMotionIdx, true);

        model.SetEnableTagetPoint(true);

        // Bundles are released only after all of their assets have been read into the model above.
        assetUtility.UnloadAssetBundle(assetCharaModelKey, false);
        assetUtility.UnloadAssetBundle(assetMotionKey, false);
        foreach (var key in assetCharaTextureKey)
        {
            assetUtility.UnloadAssetBundle(key, false);
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    #region get message process
    private void SubTaskUpdate()
    {
        if (NaviEnable)
        {
            // The login line is offered until one has been marked played; IsPlayedLoginMessage
            // reports true when no login line exists, so auto lines follow straight away in that
            // case.
            if( !charaMessage.IsPlayedLoginMessage() ){
                currentCharaMsg = charaMessage.GetLoginMessageData();
            }
            else {
                currentCharaMsg = charaMessage.GetAutoMessage();
            }

            // A null result, such as when every auto line has been played, keeps this step, so the
            // check repeats each frame.
            if (currentCharaMsg != null)
            {
                // The step is set before StartCoroutine because the coroutine runs up to its first
                // yield at once. If it ended early with EndNavi, setting PlayNavi afterwards would
                // overwrite that and the machine would stay in PlayNavi.
                eSubTask = ESubTask.ESubTaskPlayNavi;
                StartCoroutine(PlayNavi());
            }
        }
    }

    /// <summary>
    /// Waiting step: PlayNavi runs on its own and moves the step to EndNavi when it ends.
    /// </summary>
    private void SubTaskPlayNavi()
    {

    }

    private void SubTaskEndNavi()
    {
        // Recording the line keeps GetAutoMessage from offering it again and lets
        // IsPlayedLoginMessage report true after a login line.
        charaMessage.EndMessage(currentCharaMsg);

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    private IEnumerator PlayNavi()
    {
        int curId = characterId;
        AssetBundle bundleMotion;
        // The motion key field is reused for the line's motion; the idle key was already released
        // in SubTaskInitModel.
        assetMotionKey = assetUtility.LoadCustomCharacterMotion(curId, currentCharaMsg.motion_file_name, 1, out bundleMotion);

        AssetBundle bundleFace;
        assetFaceKey = assetUtility.LoadCustomCharacterMotion(curId, currentCharaMsg.facial_file_name, 1, out bundleFace);

        // A null key skips its wait, and the bundle lookup and null check below then decide what
        // happens.
        while (assetMotionKey != null && !assetUtility.IsDone(assetMotionKey))
        { yield return null; }

        while (assetFaceKey != null && !assetUtility.IsDone(assetFaceKey))
        { yield return null; }

        bundleMotion = assetUtility.GetAssetBundle(assetMotionKey);
        bundleFace = assetUtility.GetAssetBundle(assetFaceKey);

        // On a failed load the line is ended at once, so later lines still play.
        if (bundleMotion == null || bundleFace == null)
        {
            eSubTask = ESubTask.ESubTaskEndNavi;
            yield break;
        }

        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(curId);
        TextAsset motion = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundleMotion, resourcePath, currentCharaMsg.motion_file_name, ".bytes");
        TextAsset faceMotion = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundleFace, resourcePath, currentCharaMsg.facial_file_name, ".bytes");

        if (motion == null || faceMotion == null)
        {
            eSubTask = ESubTask.ESubTaskEndNavi;
            yield break;
        }

        // The returned index is what the wait below polls for completion.
        int motionIdx = model.AddPlayMotion(motion);
        model.AddPlayFaceMotion(faceMotion);

        messageLabel.text = currentCharaMsg.messageText;

        while (!model.IsPlayFinishMotion(motionIdx))
        { yield return null; }

        // Returns to the idle motion once the line's motion has finished.
        model.PlayMotion(idleMotionIdx, true);

        eSubTask = ESubTask.ESubTaskEndNavi;
    }
    #endregion
}
