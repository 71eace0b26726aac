using UnityEngine;
using live2d;

/// <summary>
/// With ExecuteInEditMode, Start also runs in the editor, so the component disables itself there
/// too.
/// </summary>
[ExecuteInEditMode()]
public class SimpleModel : MonoBehaviour
{
	public TextAsset mocFile;
	public Texture2D[] textureFiles;

	private Live2DModelUnity			live2DModel ;
	private Matrix4x4					live2DCanvasPos ;

	// Use this for initialization
	void Start ()
	{
		// 有効化しない 【Live2D】On/Off制御
		this.enabled = false ;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
