/*
 * Keeps loaded Live2D assets in six name-keyed tables, one per asset kind, behind a single
 * instance reached through I. Setters keep the first asset stored under a name and ignore later
 * ones. Getters report a missing name through Utility.ASSERT_MESS and return null. UnloadAsset
 * empties every table at once.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Live2DResourceManager
{

	AssetUtility assetUtility;

	/// <summary>
	/// Keys are the names the downloader passes in, such as the config path, model name or motion
	/// path.
	/// </summary>
	Dictionary<string, CharacterConfigData> charaConfigList;
	Dictionary<string, TextAsset> charaModelList;
	Dictionary<string, Texture2D> charaTexList;
	Dictionary<string, TextAsset> charaMotionList;
	Dictionary<string, TextAsset> charaFaceMotionList;
	Dictionary<string, TextAsset> charaPhysicsList;

	Live2DResourceManager()
	{
		assetUtility = AssetUtility.GetAssetUtility();
		charaConfigList = new Dictionary<string, CharacterConfigData>();
		charaModelList = new Dictionary<string, TextAsset>();
		charaTexList = new Dictionary<string, Texture2D>();
		charaMotionList = new Dictionary<string, TextAsset>();
		charaFaceMotionList = new Dictionary<string, TextAsset>();
		charaPhysicsList = new Dictionary<string, TextAsset>();
	}

	static Live2DResourceManager instance = new Live2DResourceManager();

	public static Live2DResourceManager I
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Adding a key that is already present does nothing, so reloading a character keeps the
	/// earlier asset.
	/// </summary>
	public void SetConfig( string key, CharacterConfigData config )
	{
		if( !charaConfigList.ContainsKey( key ) )
		{
			charaConfigList.Add( key, config );
		}
	}

	/// <summary>
	/// A missing key asserts with "NotConfig" plus the key, then returns null.
	/// </summary>
	public CharacterConfigData GetConfig( string key )
	{
		CharacterConfigData config = null;
		if( !charaConfigList.TryGetValue( key, out config ) )
		{
			Utility.ASSERT_MESS( false, "NotConfig: " + key );
		}

		return config;
	}

	public void SetModel( string key, TextAsset asset )
	{
		if( !charaModelList.ContainsKey( key ) )
		{
			charaModelList.Add( key, asset );
		}
	}

	public TextAsset GetModel( string key )
	{
		TextAsset model = null;
		if( !charaModelList.TryGetValue( key, out model ) )
		{
			Utility.ASSERT_MESS( false, "NotModel: " + key );
		}
		
		return model;
	}

	public void SetTexture( string key, Texture2D asset )
	{
		if( !charaTexList.ContainsKey( key ) )
		{
			charaTexList.Add( key, asset );
		}
	}

	public Texture2D GetTexture( string key )
	{
		Texture2D tex = null;
		if( !charaTexList.TryGetValue( key, out tex ) )
		{
			Utility.ASSERT_MESS( false, "NotTexture: " + key );
		}
		
		return tex;
	}

	
	public void SetMotion( string key, TextAsset asset )
	{
		if( !charaMotionList.ContainsKey( key ) )
		{
			charaMotionList.Add( key, asset );
		}
	}

	public TextAsset GetMotion( string key )
	{
		TextAsset asset = null;
		if( !charaMotionList.TryGetValue( key, out asset ) )
		{
			Utility.ASSERT_MESS( false, "NotMotion: " + key );
		}
		
		return asset;
	}

	
	public void SetFaceMotion( string key, TextAsset asset )
	{
		if( !charaFaceMotionList.ContainsKey( key ) )
		{
			charaFaceMotionList.Add( key, asset );
		}
	}

	public TextAsset GetFaceMotion( string key )
	{
		TextAsset asset = null;
		if( !charaFaceMotionList.TryGetValue( key, out asset ) )
		{
			Utility.ASSERT_MESS( false, "NotFaceMotion: " + key );
		}
		
		return asset;
	}

	
	public void SetPhysics( string key, TextAsset asset )
	{
		if( !charaPhysicsList.ContainsKey( key ) )
		{
			charaPhysicsList.Add( key, asset );
		}
	}

	public TextAsset GetPhysics( string key )
	{
		TextAsset asset = null;
		if( !charaPhysicsList.TryGetValue( key, out asset ) )
		{
			Utility.ASSERT_MESS( false, "NotPhysics: " + key );
		}
		
		return asset;
	}

	/// <summary>
	/// Only the references held here are dropped; this method does not touch the bundles in
	/// AssetManager. Afterwards every getter asserts until the downloader runs again.
	/// </summary>
	public void UnloadAsset()
	{
		charaFaceMotionList.Clear();
		charaMotionList.Clear();
		charaTexList.Clear();
		charaModelList.Clear();
		charaConfigList.Clear();
		charaPhysicsList.Clear();
	}
}
