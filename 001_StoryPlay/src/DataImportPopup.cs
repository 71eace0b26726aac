/// <summary>
/// データ引継ぎ用のポップアップ
/// </summary>
public class DataImportPopup : UnitBehaviour
{
	private UIStartEndAnimation uiAnime;

	public UIInput uiPassword;
	public UIInput uiSetId;
	public System.Action callbackOk;
	public System.Action callbackClose;

	public string GetPassword()
	{
		return uiPassword.value;
	}

	public int GetId()
	{
		int i = 0;
		// Any text that is not a whole number, including empty input, gives 0.
		if(int.TryParse(uiSetId.value,out i))
		{
			return i;
		}
		return 0;
	}

	public void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
	}
	/// <summary>
	/// 開始アニメーション.
	/// </summary>
	public void Open()
	{
		if(uiAnime == null)
		{
			uiAnime = GetComponent<UIStartEndAnimation>();
		}
		// Both inputs are emptied each time the popup opens.
		uiSetId.value = string.Empty;
		uiPassword.value = string.Empty;

		GameUtility.PlayUIStartAnime(uiAnime);
	}
	
	/// <summary>
	/// The close callback runs right away, not after the animation finishes.
	/// </summary>
	public void Clsoe()
	{
		GameUtility.PlayUIEndAnime(uiAnime);

		if(callbackClose != null)
		{
			callbackClose();
		}
	}
	public void OnBtn()
	{
		// Closing first means callbackClose runs before callbackOk when OK is pressed.
		Clsoe();

		if(callbackOk != null)
		{
			callbackOk();
		}
	}
}
