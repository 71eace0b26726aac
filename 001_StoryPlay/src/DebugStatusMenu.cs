/// <summary>
/// デバッグ用メニュー
/// </summary>
public class DebugStatusMenu : UnitBehaviour
{
	/// <summary>
	/// Indexes into uiInputs, so the jewel field must be element 0 of that array.
	/// </summary>
	private enum EInput
	{
		Jewel = 0,
	}

	public UIInput[] uiInputs;

	private ApiRequest statusRequest;

	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void Update ()
	{
		base.Update();
	}

	public override void PreRequest( ApiRequest request )
	{
		// Only keeps the request; nothing is added to it here.
		statusRequest = request;
	}
	
	public override void OnRequestCompleted()
	{
		User user = UserManager.I.Me;
		
		// defaultText is set, not value, so the current jewel count appears as the input's
		// placeholder once the request finishes.
		uiInputs[ (int)EInput.Jewel ].defaultText = user.Jewel.ToString();
	}

	/// <summary>
	/// 入力用
	/// </summary>
	public void OnSubmit()
	{
	}

	/// <summary>
	/// PUT用のパラム
	/// </summary>
	private class PutParam
	{
		public int[] item_list;

		public PutParam( int[] items ) {
			item_list = items;
		}
	}
}
