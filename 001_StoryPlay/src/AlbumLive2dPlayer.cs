/*
 * Loads and shows one character's Live2D model through a step machine advanced in Update. Init
 * stores the character and file names and starts the config step. Each load step moves on when its
 * bundle comes back at once, or otherwise moves to a matching End step that polls IsDone on the
 * load key. The parsed config gives the model and texture names, and then the model, texture and
 * idle motion bundles load together. The model is built only after Play sets autoPlay; Release
 * clears the flag and destroys the model.
 */
using UnityEngine;
public class AlbumLive2dPlayer : UnitBehaviour
{
	enum ESubTask
	{
		ESubTaskNone,
		ESubTaskLoadConfigAssetBundle,
		ESubTaskLoadConfigAssetBundleEnd,
		ESubTaskLoadConfigSetting,
		ESubTaskLoadAssetBundle,
		ESubTaskLoadAssetBundleEnd,
		ESubTaskInitModel,
		ESubTaskUpdate,
		ESubTaskNum,
	};

	/// <summary>
	/// None idles until Init is called, and Update does nothing further once ESubTaskUpdate is
	/// reached.
	/// </summary>
	ESubTask eSubTask = ESubTask.ESubTaskNone;

	AssetUtility assetUtility = null;
	string assetConfigKey;
	string assetCharaModelKey;
	string assetCharaTextureKey;
	string assetMotionKey;

	CharacterModel model;
	ApiRequest apiRequest;
	int			characterId;
	CharacterConfigData charaConfig;
	string configFileName;
	string modelFileName;
	string textureFileName;

	bool autoPlay;

	protected override void Start()
	{		
		if(assetUtility == null)
			assetUtility = GameUtility.GetAssetUtility();

		charaConfig = new CharacterConfigData();

		base.Start();
	}

	protected override void Update()
	{
		switch(eSubTask)
		{
		case ESubTask.ESubTaskNone:
			break;
		case ESubTask.ESubTaskLoadConfigAssetBundle:
			SubTaskLoadConfigAssetBundle();
			break;
		case ESubTask.ESubTaskLoadConfigAssetBundleEnd:
			SubTaskLoadConfigAssetBundleEnd();
			break;
		case ESubTask.ESubTaskLoadConfigSetting:
			SubTaskLoadConfigSetting();
			break;
		case ESubTask.ESubTaskLoadAssetBundle:
			SubTaskLoadAssetBundle();
			break;
		case ESubTask.ESubTaskLoadAssetBundleEnd:
			SubTaskLoadAssetBundleEnd();
			break;
		case ESubTask.ESubTaskInitModel:
			SubTaskInitModel();
			break;
		case ESubTask.ESubTaskUpdate:
			break;
		}
	}

	public void Init(int characterId, string configFileName, string modelFileName, string textureFileName)
	{
		this.characterId = characterId;
		this.configFileName = configFileName;
		this.modelFileName = modelFileName;
		this.textureFileName = textureFileName;
		eSubTask = ESubTask.ESubTaskLoadConfigAssetBundle;
	}

	public void Play()
	{
		autoPlay = true;
	}

	/// <summary>
	/// Clearing autoPlay stops a load in progress at the model init step, and any existing model is
	/// destroyed.
	/// </summary>
	public void Release()
	{
		autoPlay = false;
		if (model) {
			model.DestroyModel ();
		}
	}

	/// <summary>
	/// Keeps the request but adds nothing to it.
	/// </summary>
	public override void PreRequest(ApiRequest request)
	{
		apiRequest = request;
	}

	public override void OnRequestCompleted()
	{
	}

	private void SubTaskLoadConfigAssetBundle()
	{
		AssetBundle assetBundle;
		// A null bundle sends the machine to the End step, which polls this key until it is done
		// before the config is read.
		assetConfigKey = assetUtility.LoadBaseCharacterConfig(characterId, configFileName, 1, out assetBundle);
		if(assetBundle == null)
		{
			eSubTask = ESubTask.ESubTaskLoadConfigAssetBundleEnd;
			return;
		}
		eSubTask = ESubTask.ESubTaskLoadConfigSetting;
	}

	private void SubTaskLoadConfigAssetBundleEnd()
	{
		if(!assetUtility.IsDone(assetConfigKey))
			return;
		eSubTask = ESubTask.ESubTaskLoadConfigSetting;
	}

	private void SubTaskLoadConfigSetting()
	{
		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetConfigKey);
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");

		string filePath = AssetUtility.CreateExternalSourceCharacterPath(characterId);
		// Reads the config JSON from the character's folder in the bundle; the model and texture
		// names it yields drive the next step.
		LitJson.JsonData jsonData = AssetBundleUtility.LoadJsonTextAssetFromAssetBundle(assetBundle, filePath, configFileName, ".bytes");

		charaConfig.SetConfig(jsonData);
		eSubTask = ESubTask.ESubTaskLoadAssetBundle;
	}

	private void SubTaskLoadAssetBundle()
	{
		if(assetUtility == null)
			assetUtility  = GameUtility.GetAssetUtility();

		AssetBundle assetBundle;
		assetCharaModelKey = assetUtility.LoadCharacterModel(characterId, charaConfig.GetModelName(), 1, out assetBundle);
		AssetBundle textureAssetBundle;
		assetCharaTextureKey = assetUtility.LoadCharacterModelTexture(characterId, charaConfig.GetTextureNameWithoutExtension(0), 1, out textureAssetBundle);
		AssetBundle motionAssetBundle;
		// The idle motion file name is fixed, and all three loads must finish before the model is
		// built.
		assetMotionKey = assetUtility.LoadCharacterMotion(characterId, "00_idle.mtn", 1, out motionAssetBundle);

		if(assetBundle == null || textureAssetBundle == null || motionAssetBundle == null)
		{
			eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
			return;
		}
		eSubTask = ESubTask.ESubTaskInitModel;
	}

	private void SubTaskLoadAssetBundleEnd()
	{
		if(!assetUtility.IsDone(assetCharaModelKey) ||
		   !assetUtility.IsDone(assetCharaTextureKey) ||
		   !assetUtility.IsDone(assetMotionKey))
			return;
		eSubTask = ESubTask.ESubTaskInitModel;
	}

	private void SubTaskInitModel()
	{
		// Repeats every frame until Play sets autoPlay, with the loaded bundles kept until then.
		if (!autoPlay) {
			return;
		}

		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetCharaModelKey);
		AssetBundle textureAssetBundle = assetUtility.GetAssetBundle(assetCharaTextureKey);
		AssetBundle motionAssetBundle = assetUtility.GetAssetBundle(assetMotionKey);
		Utility.ASSERT_MESS(assetBundle != null && textureAssetBundle != null && motionAssetBundle != null, "InValidAccess");

		string folderPath = AssetUtility.CreateExternalSourceCharacterPath(characterId);
		// The id is padded to three digits, so id 7 gives character007_00_idle.mtn.
		string motionName = string.Format("character{0:D3}_{1}", characterId, "00_idle.mtn");

		TextAsset assetFile = AssetBundleUtility.LoadTextAssetFromAssetBundle(assetBundle, folderPath, charaConfig.GetModelName(), ".bytes");
		Texture2D textureFile = AssetBundleUtility.LoadTextureFromAssetBundle(textureAssetBundle, folderPath, charaConfig.GetTextureNameWithoutExtension(0), ".png");
		TextAsset motionFile = AssetBundleUtility.LoadTextAssetFromAssetBundle(motionAssetBundle, folderPath, motionName, ".bytes");

		model = base.GetComponent<CharacterModel>();
		model.SetModel(assetFile);
		model.AddTexture(textureFile);
		// The motion is optional: without it the model is still set up, but no motion is added or
		// played.
		if (motionFile) {
			model.AddMotion (motionFile);
		}			
		model.Init();

		if (motionFile) {
			bool play = model.PlayMotion(0, true);
			Debug.Log("live2d : " + play);
		}

		// Frees the three bundles once the model has taken its model, texture and motion assets.
		assetUtility.UnloadAssetBundle(assetCharaModelKey, false);
		assetUtility.UnloadAssetBundle(assetCharaTextureKey, false);
		assetUtility.UnloadAssetBundle(assetMotionKey, false);

		eSubTask = ESubTask.ESubTaskUpdate;
	}
}
