/*
 * Shows one Live2D character on the CharacterModel attached to the same object, driven by a small
 * state machine in Update. Play records the requested paths and layout, then switches to the init
 * step. On the next Update, the model is rebuilt only for the parts that differ from the last
 * shown paths. A requested motion plays once, then the looping idle motion takes over. Every asset
 * is read from Live2DResourceManager, so Live2DDownloader must have loaded it first.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Live2DPlayer : UnitBehaviour
{
	enum ESubTask
	{
		ESubTaskNone = 0,
		ESubTaskInitModel,
		ESubTaskPlayMotion,
		ESubTaskUpdate,
		ESubTaskNum,
	}

	/// <summary>
	/// In ESubTaskNone and ESubTaskUpdate, Update does nothing until the next Play.
	/// </summary>
	ESubTask eSubTask = ESubTask.ESubTaskNone;
	CharacterConfigData charaConfig = null;
	Vector3 modelPos = Vector3.zero;
	Vector3 modelScale = Vector3.one;

	CharacterModel model;
	/// <summary>
	/// The character id parsed from the config path, used to choose the idle motion name.
	/// </summary>
	int currentId = 0;
	int idleMotionIdx;
	int currentMotionId;
	int currentFaceMotionId;
	Live2DPath requestModel = new Live2DPath();
	/// <summary>
	/// The paths currently shown, compared with requestModel so that unchanged parts are not
	/// reloaded.
	/// </summary>
	Live2DPath currentModel = new Live2DPath();

	public Live2DPlayer() {}

	protected override void Start () 
	{
		base.Start();

		model = GetComponent<CharacterModel>();
	}

	protected override void Update () 
	{
		switch( eSubTask )
		{ 
		case ESubTask.ESubTaskNone:
			break;

		case ESubTask.ESubTaskInitModel:
			SubTaskInitModel();
			break;

		case ESubTask.ESubTaskPlayMotion:
			SubTaskPlayMotion();
			break;

		case ESubTask.ESubTaskUpdate:
			break;
		}
	}

	void SubTaskInitModel()
	{

		gameObject.transform.localPosition = modelPos;
		gameObject.transform.localScale = modelScale;

		var idleName = CharacterConfig.GetIdleMotionName(currentId);

		if( currentModel.ConfigPath != requestModel.ConfigPath )
		{
			charaConfig = Live2DResourceManager.I.GetConfig( requestModel.ConfigPath );

			// If the config is not loaded, this returns while still in the init state, so the step
			// is retried every frame.
			if( !Utility.VERIFY( charaConfig != null ) ) { return; }

			model.DestroyModel();
			model.SetModel( Live2DResourceManager.I.GetModel( charaConfig.GetModelName() ) );
			
			model.SetLayer( gameObject.layer );
			
			model.SetPhysics( Live2DResourceManager.I.GetPhysics( charaConfig.GetPhysicsName() ) );

			model.SetLipsync( true );
			
			int texNum = charaConfig.GetTextureNum();
			for( int i = 0; i < texNum; ++i )
			{
				model.AddTexture( Live2DResourceManager.I.GetTexture( charaConfig.GetTextureNameWithoutExtension(i) ) );
			}
			
			model.AddMotion( Live2DResourceManager.I.GetMotion( idleName ) );
			
			model.Init();
		}
		
		if( currentModel.FacePath != requestModel.FacePath )
		{
			currentFaceMotionId = model.AddPlayFaceMotion( Live2DResourceManager.I.GetFaceMotion( requestModel.FacePath ) );
		}

		// A request that names the idle motion, or the motion already shown, goes straight to the
		// idle loop.
		if( currentModel.MotionPath != requestModel.MotionPath && idleName != requestModel.MotionPath )
		{
			currentMotionId = model.AddPlayMotion( Live2DResourceManager.I.GetMotion( requestModel.MotionPath ) );	
			eSubTask = ESubTask.ESubTaskPlayMotion;
		}
		else
		{
			// アイドルモーション
			model.PlayMotion( idleMotionIdx, true );
			eSubTask = ESubTask.ESubTaskUpdate;
		}

		currentModel.ConfigPath = requestModel.ConfigPath;
		currentModel.MotionPath = requestModel.MotionPath;
		currentModel.FacePath = requestModel.FacePath;
	}

	void SubTaskPlayMotion()
	{
		if( !model.IsPlayFinishMotion( currentMotionId ) ) { return; }

		// アイドルモーション
		model.PlayMotion( idleMotionIdx, true );
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	public void Play( StoryPlay.ArticleLive2DModel modelData, AudioSource audioSource, bool enableCenter )
	{

		if( modelData == null ) 
		{
			DestroyResource();
			eSubTask = ESubTask.ESubTaskNone;
			return; 
		}

		// With no digits the id stays 1. Digits too large for int make TryParse set it to 0.
		Regex r = new Regex( @"\d+" );
		Match m = r.Match( modelData.ConfigPath );

		currentId = 1;
		if( m.Success )
		{
			int.TryParse( m.Value, out currentId );
		}

		requestModel.ConfigPath = modelData.ConfigPath;
		requestModel.MotionPath = modelData.MotionPath;
		requestModel.FacePath = modelData.FacePath;

		var LayoutModel = modelData.Search<StoryPlay.ActLive2D>() as StoryPlay.ActLive2D;

		// BACK pushes the model back to z 1 and uses y 0.15. FRONT lowers it to y -0.1.
		modelPos.z = (LayoutModel.Far == StoryPlay.TinyFarType.BACK) ? 1.0f : 0.0f;
		modelPos.y = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? -0.1f : 0.15f;

		// LEFT and RIGHT set x to ±0.3 at FRONT or ±0.25 otherwise, and use scale 0.7 when not
		// FRONT. Only LEFT honours enableCenter, which puts x at 0. Any other type keeps x and
		// scale from the previous Play.
		if( LayoutModel.live2dType == StoryPlay.Live2DFarType.LEFT )
		{
			modelPos.x = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? -0.3f : -0.25f;
			modelPos.x = enableCenter ? 0.0f : modelPos.x;

			modelScale.x = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? 1.0f : 0.7f;
			modelScale.y = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? 1.0f : 0.7f;
		}
		if( LayoutModel.live2dType == StoryPlay.Live2DFarType.RIGHT )
		{
			modelPos.x = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? 0.3f : 0.25f;
			modelScale.x = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? 1.0f : 0.7f;
			modelScale.y = (LayoutModel.Far == StoryPlay.TinyFarType.FRONT ) ? 1.0f : 0.7f;
		}	

		eSubTask = ESubTask.ESubTaskInitModel;
	}

	/// <summary>
	/// Clearing the shown paths makes the next init step treat each requested path as changed,
	/// unless that path is empty. The model is then rebuilt even for the same character.
	/// </summary>
	public void DestroyResource()
	{
		model.DestroyModel();
		modelPos = Vector3.zero;
		modelScale = Vector3.one;

		currentModel.ConfigPath = string.Empty;
		currentModel.FacePath = string.Empty;
		currentModel.MotionPath = string.Empty;
	}
}
