/*
 * Scrolls a looping background by rewriting its UITexture's uvRect from translate each frame. A
 * Custom/BG material gets the tile size and row count from SetTexture through _LoopParam.
 */
using UnityEngine;

// ループする背景
public class LoopBg: MonoBehaviour{
	UITexture bg;
	public Texture image;
	public float rowWidth, rowHeight;
	public int rowNum;
	public Vector2 translate;
	
	// 返候地点の位置 0~1
	public float rate = 0.5f;
	
	void Start(){
		bg = GetComponent<UITexture>();

		bg.material = new Material( Shader.Find( "Custom/BG" ) );

		SetTexture( image );
	}
	
	void OnValidate(){
		if( Application.isEditor && Application.isPlaying && bg )
			SetTexture( image );
		
		// rowNum is kept at least 1, which the wrap loops in Update rely on to end.
		rowNum = Mathf.Max( rowNum, 1 );
	}
	
	void Update(){
		Camera cam = Camera.main;
		Rect pixelRect = cam.pixelRect;
		
		// シェーダに渡すuv座標
		float loopOffsetX = translate.x;
		float loopOffsetY = Mathf.Clamp01( translate.y );
		
		float scaleY = rate;
		// Wraps x into the range 0 to rowNum: with rowNum 3, 7.5 becomes 1.5 and -0.5 becomes 2.5.
		while( loopOffsetX >= rowNum )
			loopOffsetX -= rowNum;
		while( loopOffsetX < 0 )
			loopOffsetX += rowNum;
		
		Rect uv = bg.uvRect;
		uv.x = loopOffsetX;
		uv.y = loopOffsetY * (1-scaleY);
		// Width follows the screen's aspect ratio times rowHeight over rowWidth, scaled by rate
		// and halved.
		uv.width = pixelRect.width * rowHeight * scaleY / (pixelRect.height * rowWidth * 2);
		uv.height = scaleY;
		bg.uvRect = uv;
	}
	
	public void SetTexture( Texture texture ){
		image = texture;
		bg.mainTexture = image;
		
		if( image ){
			Vector4 loopParam = new Vector4(
				rowWidth / image.width,
				rowHeight / image.height,
				(float)rowNum
			);
		
			bg.material.SetVector( "_LoopParam", loopParam );
		}
	}
}
