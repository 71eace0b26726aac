/*
 * Holds one promotion element as parsed from the server by PromotionManager.SetPopup: its ids,
 * display type, image kind, what a tap does, image path, target and progress state.
 */
using UnityEngine;

public class Promotion
{
	public enum ETransitType {
		None,
		App,
		Web,
		Popup,
		Num,
	}

	public enum EImageType {
		None,
		Image,
		Btn,
		Num,
	}

	public enum EState {
		None,
		Ready,
		Exec,
		End,
	}

	public int promotionElementId = 0;
	public int promotionId = 0;
	/// <summary>
	/// Filled from the "display_type" field.
	/// </summary>
	public int type = 0;//プロモーション中に対して単発

	public EImageType eImageType = EImageType.None;
	public ETransitType eTransitType = ETransitType.None;

	/// <summary>
	/// Used as the image source; for Popup transits, url is a Resources path instead.
	/// </summary>
	public string filePath = null;
	public string url = null;
	public EState status = EState.None;

	public UITexture texture = new UITexture();

	public bool IsImageType()
	{
		return eImageType == EImageType.Image;
	}

	public bool IsSetTexture()
	{
		// True once a texture has been put on the element's UITexture.
		return texture.mainTexture != null;
	}
}
