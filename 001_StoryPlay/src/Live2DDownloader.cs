/*
 * Fetches the asset bundles each requested Live2D character needs and registers the loaded assets
 * in Live2DResourceManager under their asset names. LoadResource is a coroutine that handles one
 * Live2DPath at a time. For each, it first loads and parses the config bundle, because the model,
 * texture and physics names come from that config. It then loads the idle, requested and face
 * motions by name. Each Set* helper finds a bundle by the key it was loaded with, so it can only
 * run after that load has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Live2DDownloader
{
	public Live2DDownloader() { }
	/// <summary>
	/// Becomes true only after the whole list has been walked. A null list returns at once and
	/// leaves it as it was.
	/// </summary>
	public bool DownloadEnd { get; set; }
	/// <summary>
	/// Counts only the entries that get past the config step. Entries with a null ConfigPath or an
	/// unreadable config are skipped, so the count can end below the list length.
	/// </summary>
	public int LoadedCount { get; set; }

	public IEnumerator LoadResource(List<Live2DPath> list)
	{
		if (list == null) { yield break; }
		DownloadEnd = false;
		LoadedCount = 0;

		foreach (var path in list) 
		{
			if( path.ConfigPath == null ) {
				continue;
			}
			// The id picks the character's folder for every URL and local path built below.
			int characterId = ParseCharacterId( path.ConfigPath );
			int version = 1;
			string url = AssetUtility.GetCharacterUrl( characterId, path.ConfigPath + ".unity3d" );
			string localPath = AssetUtility.GetCharacterPath( characterId, path.ConfigPath + ".unity3d" ); 
			// AssetManager stores the bundle under this key, which folds in the URL and version 1.
			// The matching Set* call must pass the same key to find the bundle again.
			string key = AssetManager.CreateKey( url , version );

			IEnumerator loading = AssetManager.I.LoadAssetBundleFromLocal( localPath, url, version, key, "character_config_key", DownloadErrorPopupManager.BootType.None );
			// Steps the inner load by hand and passes each yielded value up to whoever runs this
			// coroutine. The lines after it therefore run only once the bundle load has finished.
			while( loading.MoveNext() ) { yield return loading.Current; }
			// Without a config the model, texture and physics names are unknown, so the rest of
			// this character is skipped.
			var configData = SetConfig( characterId , path.ConfigPath, key );
			if( configData == null ) {
				continue;
			}

			// The model, texture and physics bundle names come from the parsed config, not from
			// the Live2DPath.
			var charaUrl = AssetUtility.GetCharacterUrl( characterId, configData.GetModelName() + ".unity3d" );
			var charaLocalPath = AssetUtility.GetCharacterPath( characterId, configData.GetModelName() + ".unity3d" ); 
			key = AssetManager.CreateKey( charaUrl , version );
			loading = AssetManager.I.LoadAssetBundleFromLocal( charaLocalPath, charaUrl, version, key, "character_model_key", DownloadErrorPopupManager.BootType.None );
			while( loading.MoveNext() ) { yield return loading.Current; }
			SetModel( characterId, configData.GetModelName(), key );

			int texNum = configData.GetTextureNum();
			// Loads one bundle per texture. A texture count of 0 loads none.
			for( int i = 0; i < texNum; ++i )
			{
				var texUrl = AssetUtility.GetCharacterUrl( characterId, configData.GetTextureNameWithoutExtension(i) + ".unity3d" );
				var texLocalPath = AssetUtility.GetCharacterPath( characterId, configData.GetTextureNameWithoutExtension(i) + ".unity3d" ); 
				key = AssetManager.CreateKey( texUrl , version );
				loading = AssetManager.I.LoadAssetBundleFromLocal( texLocalPath, texUrl, version, key, "character_model_texture_key", DownloadErrorPopupManager.BootType.None );
				while( loading.MoveNext() ) { yield return loading.Current; }
				SetTexture( characterId, configData.GetTextureNameWithoutExtension(i), key );
			}

			// The idle motion is loaded for every character alongside the requested one, since
			// Live2DPlayer falls back to it.
			url = AssetUtility.GetCharacterUrl( characterId, CharacterConfig.GetIdleMotionName(characterId) + ".unity3d" );
			localPath = AssetUtility.GetCharacterPath( characterId, CharacterConfig.GetIdleMotionName(characterId) + ".unity3d" ); 
			key = AssetManager.CreateKey( url , version );
			loading = AssetManager.I.LoadAssetBundleFromLocal( localPath, url, version, key, "character_motion_key", DownloadErrorPopupManager.BootType.None );
			while( loading.MoveNext() ) { yield return loading.Current; }
			SetMotion( characterId, CharacterConfig.GetIdleMotionName(characterId), key );

			// The motion and face paths become the keys that Live2DPlayer later passes to
			// GetMotion and GetFaceMotion.
			url = AssetUtility.GetCharacterUrl( characterId, path.MotionPath + ".unity3d" );
			localPath = AssetUtility.GetCharacterPath( characterId, path.MotionPath + ".unity3d" ); 
			key = AssetManager.CreateKey( url , version );
			loading = AssetManager.I.LoadAssetBundleFromLocal( localPath, url, version, key, "character_motion_key", DownloadErrorPopupManager.BootType.None );
			while( loading.MoveNext() ) { yield return loading.Current; }
			SetMotion( characterId, path.MotionPath, key );

			url = AssetUtility.GetCharacterUrl( characterId, path.FacePath + ".unity3d" );
			localPath = AssetUtility.GetCharacterPath( characterId, path.FacePath + ".unity3d" ); 
			key = AssetManager.CreateKey( url , version );
			loading = AssetManager.I.LoadAssetBundleFromLocal( localPath, url, version, key, "character_motion_key", DownloadErrorPopupManager.BootType.None );
			while( loading.MoveNext() ) { yield return loading.Current; }
			SetFaceMotion( characterId, path.FacePath, key );

			url = AssetUtility.GetCharacterUrl( characterId, configData.GetPhysicsName() + ".unity3d" );
			localPath = AssetUtility.GetCharacterPath( characterId, configData.GetPhysicsName() + ".unity3d" ); 
			key = AssetManager.CreateKey( url , version );
			loading = AssetManager.I.LoadAssetBundleFromLocal( localPath, url, version, key, "character_physics_key", DownloadErrorPopupManager.BootType.None );
			while( loading.MoveNext() ) { yield return loading.Current; }
			SetPhysics( characterId, configData.GetPhysicsName(), key );

			++LoadedCount;
		}

		DownloadEnd = true;
		yield break;
	}

	/// <summary>
	/// Reads the config JSON from the bundle, parses it and registers it under the config path. A
	/// missing bundle fails Utility.VERIFY and returns null, which makes LoadResource skip the
	/// character.
	/// </summary>
	CharacterConfigData SetConfig( int characterId, string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( !Utility.VERIFY( assetBundle != null ) ) { return null; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var json = AssetBundleUtility.LoadJsonTextAssetFromAssetBundle( assetBundle , externalSourcePath , key, ".bytes" );

		var data = new CharacterConfigData();
		data.SetConfig( json );

		Live2DResourceManager.I.SetConfig( key, data );

		return data;

	}

	/// <summary>
	/// SetModel, SetMotion, SetFaceMotion and SetPhysics all follow one pattern. Each finds the
	/// bundle by its cache key, loads the .bytes text asset named key from the character's source
	/// path, and stores it under key. If the bundle is missing, nothing is stored.
	/// </summary>
	void SetModel( int characterId, string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( assetBundle == null) { return; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var asset = AssetBundleUtility.LoadTextAssetFromAssetBundle( assetBundle , externalSourcePath , key, ".bytes" );

		Live2DResourceManager.I.SetModel( key, asset );
	}

	/// <summary>
	/// Same pattern as SetModel, but loads a .png texture.
	/// </summary>
	void SetTexture( int characterId , string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( assetBundle == null) { return; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var asset = AssetBundleUtility.LoadTextureFromAssetBundle( assetBundle , externalSourcePath , key, ".png" );

		Live2DResourceManager.I.SetTexture( key, asset );
	}

	void SetMotion( int characterId, string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( assetBundle == null) { return; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var asset = AssetBundleUtility.LoadTextAssetFromAssetBundle( assetBundle , externalSourcePath , key, ".bytes" );

		Live2DResourceManager.I.SetMotion( key, asset );
	}

	void SetFaceMotion( int characterId, string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( assetBundle == null) { return; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var asset = AssetBundleUtility.LoadTextAssetFromAssetBundle( assetBundle , externalSourcePath , key, ".bytes" );

		Live2DResourceManager.I.SetFaceMotion( key, asset );
	}

	void SetPhysics( int characterId, string key, string assetKey )
	{
		UnityEngine.AssetBundle assetBundle = AssetManager.I.GetAssetBundle( assetKey );
		if( assetBundle == null) { return; }

		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( characterId );
		var asset = AssetBundleUtility.LoadTextAssetFromAssetBundle( assetBundle , externalSourcePath , key, ".bytes" );

		Live2DResourceManager.I.SetPhysics( key, asset );
	}

	/// <summary>
	/// Returns the value of the first digit run, so "chara012" gives 12. With no digits it returns
	/// 0. It also returns 0 when the digits overflow int, because TryParse writes 0 on failure.
	/// </summary>
	public int ParseCharacterId( string config )
	{
		Regex r = new Regex( @"\d+" );
		Match m = r.Match( config );
		int index = 0;
		if( m.Success )
		{
			int.TryParse( m.Value, out index );
		}

		return index;
	}

}
