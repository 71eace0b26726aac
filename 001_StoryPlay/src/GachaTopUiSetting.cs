/*
 * Holds the gacha top's sale, fever and pickup widgets. Start fills pickupTexture and pickupSprite
 * from each pickup icon's "Texture" and "Sprite" children.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaTopUiSetting : MonoBehaviour
{

	public GameObject saleIcon;
	public UISimpleAnimation feverIconAnim;
	public GameObject sale10Icon;
	public UISimpleAnimation fever10IconAnim;

	public List<GameObject> pickupItemIcon;     //! ピックアップアイテムを扱う
	public GameObject pickupTextPanel;

	[HideInInspector] public List<UITexture> pickupTexture;
	[HideInInspector] public List<UISprite> pickupSprite;

	public void Start()
	{
		// アイコン画像を取得
		foreach (GameObject icon in pickupItemIcon)
		{
			// Entries are appended in pickupItemIcon's order, so index i in both lists belongs to
			// pickup icon i.
			pickupTexture.Add(GameUtility.FindChildComponent<UITexture>(icon, "Texture"));
			pickupSprite.Add(GameUtility.FindChildComponent<UISprite>(icon, "Sprite"));
		}
	}
}
