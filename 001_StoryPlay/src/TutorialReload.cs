/// <summary>
/// チュートリアル中のウィンドウ再描画用
/// </summary>
public class TutorialReload : SceneController
{
	/// <summary>
	/// JSONパース後の処理
	/// </summary>
	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();
		if(TutorialEngine.I)
		{
			TutorialEngine.I.Reload();
		}
	}
}
