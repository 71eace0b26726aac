/*
 * Plays the start and end UI animations of the UIStartEndAnimation on the same object. Open also
 * starts a coroutine that yields each frame until that animation stops playing.
 */
using UnityEngine;
using System.Collections;

public class NewsPopup : MonoBehaviour
{
	private UIStartEndAnimation uiAnime;
	private GameObject viewObject;
	private Camera currentCamera;
	public ApiRequest apiRequest;

	public void Awake()
	{
		// Cached here, so Open and Close need Awake to have run first.
		uiAnime = GetComponent<UIStartEndAnimation>();
	}
	public void SetRequest(ApiRequest request)
	{
		apiRequest = request;
	}
	public void Open()
	{
		GameUtility.PlayUIStartAnime(uiAnime);
		StartCoroutine(OnEndAnime());
	}
	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}
	public void SetCurrentCamera(Camera camera)
	{
		currentCamera = camera;
	}

	//Annimation終了待ち処理
	private IEnumerator OnEndAnime()
	{
		while (GameUtility.IsPlayUIAnime(uiAnime))
		{
			yield return null;
		}
	}

}
