/// <summary>
/// Force Script
///   Server側から強制的に発生させるScript
/// </summary>
public class ForceScript
{
	/// <summary>
	/// Script Exec Id
	/// </summary>
	public int execScriptId;

	/// <summary>
	/// Script Id
	/// </summary>
	public int scriptId;

	/// <summary>
	/// Stateの列挙体
	/// </summary>
	public enum EState
	{
		None = 0,		// なし
		Ready = 1,		// 実行準備
		Exec = 2,		// 実行
		End = 3,		// 再生終了
	}

	/// <summary>
	/// ForceScriptのState
	/// </summary>
	public EState 	status;

	/// <summary>
	/// インタラプト元のシーン名
	/// </summary>
	public string returnSceneName;
}
