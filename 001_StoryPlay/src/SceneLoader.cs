/*
 * Loads one asset bundle named by loadAssetName, instantiates the bundle's main asset once loading
 * is done, then destroys the object named SceneLoader.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour 
{
	// 内部状態.
	private enum EState
	{
		Init = 0,
		Load,
		End,
	}


	///////// メンバ.
	private AssetBundleLoader assetloader;
	private EState state;
	public string	loadAssetName = null;

	///////// 継承.
	// Use this for initialization
	void Start () 
	{
		Utility.ASSERT_MESS(loadAssetName != null, "InValid Param Set AssetName");

		assetloader = new AssetBundleLoader();
		StartCoroutine(assetloader.LoadAssetBundle( GameConfig.ASSET_BUNDLE_URL + loadAssetName, 1 ));
		state = EState.Load;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( assetloader.IsDone() && state == EState.Load )
		{
			// ロード完了。インスタンスも生成しておく.
			AssetBundle bundle = assetloader.GetAssetBundle();
			GameObject loadObject = (GameObject)Instantiate( bundle.mainAsset );
			// Unload(false) frees the bundle but keeps the instance just created; setting state to
			// End stops a second instantiate.
			bundle.Unload(false);

			GameObject gameObject = GameObject.Find( "SceneLoader" );
			Destroy( gameObject );
			state = EState.End;
		}
		
	}
}
