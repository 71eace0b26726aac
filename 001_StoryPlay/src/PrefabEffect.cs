/*
 * Instantiates a prefab from Resources by the article's Uri and parents it to the front or back
 * camera, keeping one instance at a time. On destroys any previous instance first, and a null
 * article only clears it. An ActFar of BACK selects the back camera; otherwise the front one is
 * used.
 */
using UnityEngine ;
using StoryPlay ;

internal class PrefabEffect : MonoBehaviour
{
	private static PrefabEffect _Instance ;
	public Camera MainCamera ;
	public Camera BackCamera ;
	private GameObject _Object ;

	public static PrefabEffect Singleton()
	{
		if ( _Instance == null )
		{
			_Instance = FindObjectOfType< PrefabEffect >() ;
		}
		return _Instance ;
	}

	public void Start()
	{
		Singleton() ;
		Off() ;
	}

	public void On( ArticlePrefab article )
	{
		if ( article == null )
		{
			Off() ;
			return ;
		}
		//	前後
		try
		{
			Off() ;
			_Object = Instantiate( Resources.Load( article.Uri ) ) as GameObject ;
			bool front = true ;
			ActFar af = article.Search< ActFar >() as ActFar ;
			if ( ( af != null ) && ( af.Far == TinyFarType.BACK ) )
			{
				//	指定があって背面ならば ...
				front = false ;
			}
			if ( front == true )
			{
				//	キャラクターを前景に置くぜ。
				_Object.transform.parent = MainCamera.transform ;
				// Only the root object takes the camera's layer, and its children keep their own.
				_Object.layer = MainCamera.gameObject.layer ;
			}
			else
			{
				//	キャラクターを背景に置くぜ
				_Object.transform.parent = BackCamera.transform ;
				_Object.layer = BackCamera.gameObject.layer ;
			}
		}
		catch ( System.Exception e )
		{
			Log.Singleton().Error = "PrefabEffect.On(): " + e.Message ;
		}
	}

	public void Off()
	{
		if ( _Object == null )
		{
			return ;
		}
		Destroy( _Object ) ;
		_Object = null ;
	}
}
