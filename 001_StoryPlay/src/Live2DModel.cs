/*
 * Component that renders one Live2D model. Callers supply the moc data, textures and motions
 * through SetModel, AddTexture and AddMotion before calling Init. Init loads them into the library
 * objects and marks the model valid only when moc data was set. Update then draws each frame,
 * advancing motions only in play mode.
 */
using System.Collections.Generic;
using UnityEngine;
using live2d;


[ExecuteInEditMode]
public class Live2DModel : MonoBehaviour
{
    Live2DModelUnity model;
	List<Live2DMotion> motionList = new List<Live2DMotion>();
	MotionQueueManager motionManager;
    Matrix4x4 canvasPos;
    TextAsset mocFile;

	List<Texture2D> textureFiles = new List<Texture2D>();
	List<TextAsset> motionFiles  = new List<TextAsset>();
	
	
	bool isValid = false;
	
	public void SetModel(TextAsset asset)
	{
		Utility.ASSERT(asset != null);
		this.mocFile = asset;
	}
	
	
	public void AddTexture(Texture2D texture)
	{
		Utility.ASSERT(texture != null);
		this.textureFiles.Add(texture);
	}
	
	public void AddMotion(TextAsset asset)
	{
		Utility.ASSERT(asset != null);
		
		this.motionFiles.Add(asset);
	}

	public int GetMotionCount()
	{
		return this.motionFiles.Count;
	}

	/// <summary>
	/// A motion starts only when the queue has finished the previous one and the index is below the
	/// loaded count. A return value of -1 from startMotion counts as failure.
	/// </summary>
	public bool PlayMotion(int motionIdx)
	{		
		if(this.motionManager.isFinished())
		{
			if(this.motionList.Count > motionIdx)
			{
				return (this.motionManager.startMotion(this.motionList[motionIdx], false) != -1);
			}
		}
		
		return false;
	}
		
	bool IsValid()
	{
		return this.isValid;
	}
	
	public void Init()
	{
		// Live2D初期化
		Live2D.init();
		
		if(this.mocFile!=null)
		{
		
			// モデルデータ読み込み
			model = Live2DModelUnity.loadModel(mocFile.bytes);
			
			
			// 表示方法の制御パラメータ設定
			model.setRenderMode( 1 );
            float scale = model.getCanvasWidth();
            // The canvas is treated as square, with its width as its size. With a width of 1280,
            // for example, both axes map 0..1280, and bottom=scale with top=0 makes y grow
            // downward.
            canvasPos = Matrix4x4.Ortho(0, scale, scale, 0, -50, 50);
			
			// テクスチャのセット
			int num = this.textureFiles.Count;
			// The texture index follows the order in which AddTexture was called.
			for(int i=0;i<num;i++)
            {
				model.setTexture(i, this.textureFiles[i]);
            }
			
			
			motionManager = new MotionQueueManager();
			
			// モーションファイルの読み込み
			num = this.motionFiles.Count;
			for(int i=0;i<num;i++)
			{	
	            Live2DMotion tmpMotion = new Live2DMotion();
				tmpMotion = Live2DMotion.loadMotion(this.motionFiles[i].bytes);
				this.motionList.Add(tmpMotion);
			}
			
			this.isValid = true;
		}
	}
	
    
	// Update is called once per frame
	void Update()
	{
		if(!this.IsValid())	return;
		
		
		// CPU -> GPUにマトリクスをセット
		model.setMatrix(transform.localToWorldMatrix * canvasPos);
		
		// In edit mode the model is drawn without applying motion parameters.
		if(!Application.isPlaying)
		{
			model.update();
			model.draw();
			return;
		}	

		
		// モーションの再生
		this.motionManager.updateParam(model);
		model.update();
        
		// 描画
		model.draw();
	}
}
