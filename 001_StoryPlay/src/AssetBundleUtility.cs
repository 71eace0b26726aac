/*
 * Static helpers that pull one asset out of a loaded AssetBundle by fileName, casting it to the
 * requested type; each returns null when bundle or fileName is null.
 */
using UnityEngine;
using LitJson;

public static class AssetBundleUtility
{
	//AssetBundleからGameObjectを取得する
	public static GameObject LoadGameObjectFromAssetBundle(AssetBundle bundle,
	                                                       string filePath, string fileName, string fileExt)
	{
		if (bundle != null && fileName != null)
		{
			// Direct cast: a null Load result passes through as null, while an object of another
			// type throws InvalidCastException; the same holds for the TextAsset and Texture2D
			// helpers.
			return (GameObject)bundle.Load(fileName);
		}

		return null;
	}

	//AssetBundleからTextAssetを取得する
	public static TextAsset LoadTextAssetFromAssetBundle(AssetBundle bundle,
	                                                     string filePath, string fileName, string fileExt)
	{
		if (bundle != null && fileName != null)
		{
			return (TextAsset)bundle.Load(fileName);
		}

		return null;
	}

	//AssetBundleからTextureを取得する
	public static Texture2D LoadTextureFromAssetBundle(AssetBundle bundle,
	                                                   string filePath, string fileName, string fileExt)
	{
		if (bundle != null && fileName != null)
		{
			return (Texture2D)bundle.Load(fileName);
		}

		return null;
	}

	//AssetBundleからUIAtlasを取得する
	public static UIAtlas LoadUIAtlasFromAssetBundle(AssetBundle bundle,
	                                                 string filePath, string fileName)
	{
		if (bundle != null && fileName != null)
		{
			// fileName is only checked for null here: every object in the bundle is loaded and the
			// UIAtlas of the first GameObject carrying one is returned, or null if none does.
			Object[] objects = bundle.LoadAll();
			foreach (Object obj_ in objects)
			{
				if (obj_ is GameObject)
				{
					GameObject obj = obj_ as GameObject;
					if (obj.GetComponent<UIAtlas>() != null)
					{
						return obj.GetComponent<UIAtlas>();
					}
				}
			}
		}
		
		return null;
	}

	//AssetBundleからLitJson.JsonDataを取得する
	public static JsonData LoadJsonTextAssetFromAssetBundle(AssetBundle bundle,
	                                                        string filePath, string fileName, string fileExt)
	{
		if (bundle != null && fileName != null)
		{
			TextAsset textAsset = (TextAsset)bundle.Load(fileName);
			// The loaded TextAsset's text is parsed as a single JSON document by
			// JsonMapper.ToObject into a JsonData tree.
			return JsonMapper.ToObject(textAsset.text);
		}

		return null;
	}
}
