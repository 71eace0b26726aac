/// <summary>
/// Boot popup base: SetRequest stores an ApiRequest, then Show displays the popup.
/// </summary>
public abstract class BootPopupController : UnitBehaviour {
    public abstract void SetRequest( ApiRequest request = null );
    public abstract void Show();
}
