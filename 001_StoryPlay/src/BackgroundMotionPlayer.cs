/*
 * Shows a background movie from a CriManaPlayer on a UI widget. Play starts, switches or stops the
 * movie by path. Update keeps the widget sized to the movie and copies the movie's material into
 * the widget's draw call whenever a new frame arrives.
 */
using UnityEngine;
using StoryPlay;

/// <summary>
/// ムービー背景再生
/// </summary>
public class BackgroundMotionPlayer : MonoBehaviour
{
	public CriManaPlayer manaPlayer; // ムービー再生プレーヤー
	public UIWidget uiWidget;    // ムービー表示先のSprite

	private void Update()
	{
		if (manaPlayer==null || uiWidget==null){return;}  // プレーヤーもしくは表示先が設定されていない場合は何もしない

		switch(manaPlayer.status)
		{
			case CriManaPlayer.Status.Prep:
			case CriManaPlayer.Status.Ready:
			case CriManaPlayer.Status.Playing:
			{
				// Resizes only on a mismatch, so the widget is not rewritten every frame.
				if((manaPlayer.width != uiWidget.width) || (manaPlayer.height != uiWidget.height))
				{
					uiWidget.width  = (int)manaPlayer.width;
					uiWidget.height = (int)manaPlayer.height;
				}
				break;
			}
		}

		switch(manaPlayer.status)
		{
			case CriManaPlayer.Status.Playing:
			case CriManaPlayer.Status.PlayEnd:
			{
				if (manaPlayer.frameUpdated && uiWidget.drawCall!=null && uiWidget.drawCall.dynamicMaterial!=null)	// フレームが更新されたか？
				{
					// Both the shader and every material property are copied, so the widget draws
					// the current movie frame.
					uiWidget.drawCall.dynamicMaterial.shader = manaPlayer.movieMaterial.shader;
					uiWidget.drawCall.dynamicMaterial.CopyPropertiesFromMaterial(manaPlayer.movieMaterial);         // 表示先のマテリアルをコピー
				}
				break;
			}
		}
	}
	
	
	/// <summary>
	/// 背景ムービー再生
	/// </summary>
	public void Play(ArticleBackgroundMotion movie)
	{
		if(movie == null)
		{
			if(manaPlayer.moviePath != null)
			{
				manaPlayer.Stop();
				manaPlayer.moviePath = null;
				uiWidget.enabled = false;
			}
			return;
		}
		string path = MovieResource.GetCriLocalPath(movie.Path);
		// When the path matches the current one, the running movie is left alone, so repeated
		// calls do not restart it.
		if(manaPlayer.moviePath != path)
		{
			if(manaPlayer.moviePath != null)
				manaPlayer.Stop();	//ムービー切り替え時
			manaPlayer.moviePath = path;	// 読み込みパスを更新
			manaPlayer.Play();	// 再生
			uiWidget.enabled = true;
		}
	}
}
