/// <summary>
/// Banner touch handler that only calls the base click behaviour.
/// </summary>
public class InformationBannerObjectController : BannerObjectController 
{
#region Button Events

	/// <summary>
	/// バナーにタッチ
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
	}
#endregion
}
