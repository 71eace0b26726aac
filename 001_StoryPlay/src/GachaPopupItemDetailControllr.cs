/*
 * Shows the detail popup for one gacha item. Open fills in the name, details and charm from the
 * item data, then loads the item's icon through the shared item-icon loader. The popup appears
 * only once that image is ready. IsSetting reports whether the load for the latest Open has
 * completed.
 */
using UnityEngine;

public class GachaPopupItemDetailControllr : MonoBehaviour
{
	public UILabel	charmLabel;
	public UISprite	charmUi;
	public UILabel	titleLabel;
	public UILabel	detailLabel;
	public UILabel	centerDetailLabel;
	public UITexture iconTexture;
	public UISprite	iconSprite;
	
	private Popup3DAnimator popupAnime;

	private bool bAllSet = false;
	private bool _IsSetting = false;
	public bool IsSetting{ get{ return _IsSetting; } }

	private UIAtlas atlas;
	
	private ItemIconLoader loadIcon = null;

	public void Awake()
	{
		popupAnime = GetComponent<Popup3DAnimator>();

		bAllSet = false;
		loadIcon = UIUtility.GetItemIconLoader();
		loadIcon.Load(null);
	}
	
	public bool IsLoading() {
		if (!loadIcon.IsFinish())
		{
			return false;
		}

		bAllSet = true;
		return bAllSet;
	}

	public void Open( GachaManager.ItemData itemData )
	{
		gameObject.SetActive(true);

		_IsSetting = false;
		// Items with charm above 0 show the charm value and icon and use detailLabel; all others
		// hide them and put the text in centerDetailLabel instead.
		bool hasDetailText = itemData.charm > 0;
		
		if( hasDetailText )
		{
			charmLabel.text = itemData.charm.ToString();
		}
		charmLabel.enabled = hasDetailText;
		charmUi.enabled = hasDetailText;
		
		titleLabel.text = itemData.name;

		if(hasDetailText)
		{
			detailLabel.text = string.Format("[000000]{0}", itemData.details);
		}
		else
		{
			centerDetailLabel.text = string.Format("[000000]{0}", itemData.details);
		}

		detailLabel.enabled = hasDetailText;
		centerDetailLabel.enabled = !hasDetailText;

		// Single-element arrays reuse the multi-item loader; its callback marks setup done and
		// then calls the private Open, which shows the popup.
		StartCoroutine( UIUtility.LoadItemImage( 1,
												 new GachaManager.ItemData[] { itemData },
												 new UITexture[] { iconTexture },
												 new UISprite[] { iconSprite },
												 loadIcon,
												 () => { _IsSetting = true; Open(); }
											   ) );
	}
	
	private void Open()
	{
		popupAnime.showPopup(false, 0);
	}

	public void Close()
	{
		popupAnime.hidePopup();
	}
}
