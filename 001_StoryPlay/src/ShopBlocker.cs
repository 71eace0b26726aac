/*
 * Blocks repeated taps on the shop while it communicates, using a full-screen collider. Awake
 * moves the ShopColliderPanel child under the scene's "UI Root", sizes its BoxCollider and widget
 * to the current screen resolution and hides it. The show and hide methods toggle that panel, and
 * IsBlocker reports whether it is visible.
 */
using UnityEngine;

/// <summary>
/// ショップ通信中のボタンの連打防止用。
/// </summary>
public class ShopBlocker: MonoBehaviour
{
#region メンバ変数

	private UIPanel uiPanel;
	private GameObject colliderPanel;

#endregion

#region メソッド

	public void Awake()
	{
		GameObject uiRoot = GameObject.Find("UI Root");
		colliderPanel = GameUtility.FindChildGameObject(gameObject, "ShopColliderPanel");
		uiPanel = colliderPanel.GetComponent<UIPanel>();

		GameObject collider = GameUtility.FindChildGameObject(colliderPanel, "ShopCollider");
		BoxCollider boxCollider = collider.GetComponent<BoxCollider>();
		UIWidget boxWidget = collider.GetComponent<UIWidget>();

		// Reparenting under UI Root lets the panel cover the whole UI rather than only this
		// object's subtree; the scale is reset to one after the move.
		colliderPanel.transform.parent = uiRoot.transform;
		colliderPanel.transform.localScale = Vector3.one;

		boxCollider.size = new Vector3(Screen.width, Screen.height, 1.0f);
		boxWidget.width = Screen.width;
		boxWidget.height = Screen.height;
		colliderPanel.SetActive(false);
	}

	public bool IsBlocker()
	{
		return colliderPanel.activeSelf;
	}

	/// <summary>
	/// The depth is applied only when the panel becomes visible, so a second call with another
	/// depth while it is already shown keeps the old depth.
	/// </summary>
	public void ShowBlocker(int panelDepth = 62)
	{
		if (!colliderPanel.activeSelf)
		{
			Debug.Log( "ShowShopBlocker ----------------");
			colliderPanel.SetActive(true);
			uiPanel.depth = panelDepth;
		}
	}

	public void HideBlocker()
	{
		if (colliderPanel.activeSelf)
		{
			colliderPanel.SetActive(false);
			Debug.Log( "HideShopBlocker ----------------");
		}
	}

#endregion
}
