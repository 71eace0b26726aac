/*
 * Runs the rotating shop banner strip. init clones one banner and one indicator label per
 * ShopManager banner, loads each banner image asynchronously, lays the labels out centred in the
 * panel and then destroys the templates. Update advances to the next banner once moveTime seconds
 * have passed since moveTimer, wrapping to the first; the left and right buttons step without
 * wrapping. Every move goes through UICenterOnChild, whose onCenter callback parses the centred
 * object's four-digit name suffix back into currentIndex, highlights the matching label and
 * restarts the timer. Start must run before init because it caches the panel and label widths, the
 * grid and the centring component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップのバナーの動作制御。
/// 左右ボタンの中央に来ているボタンを大きくする処理などを制御する。
/// </summary>
public class ShopBannerController : MonoBehaviour
{
#region 定数

	/// <summary>
	/// バナーのボタン。
	/// ラベルボタン。
	/// </summary>
	public enum EBtn
	{
		off = 0,
		on = 1,
	}


#endregion

#region メンバ変数

	public GameObject bannerRoot;
	public GameObject decoLabelRoot;
	public GameObject gridObject;
	private UIGrid grid;
	public GameObject bannerBase;
	public GameObject decoLabelBase;
	public GameObject bannerTitle;
	public GameObject bannerBtnLeft;
	public GameObject bannerBtnRight;

	public int labelInterval;
	public float moveTime;


	private int panelWidth;
	private int labelWidth;
	private UICenterOnChild center;
	private int currentIndex;
	private int totalBanner;
	private float moveTimer;

#endregion

#region メソッド

	public void Start()
	{
		var uiPanel = bannerRoot.GetComponent<UIPanel>();
		panelWidth = (int)uiPanel.width;

		if (decoLabelBase.transform.childCount > 0)
		{
			var decoLabel = decoLabelBase.transform.GetChild(0).GetComponent<UISprite>();
			// labelWidth comes from the first child sprite of the label template and stays 0 if
			// that template has no children.
			labelWidth = decoLabel.width;
		}

		grid = gridObject.GetComponent<UIGrid>();
		center = gridObject.GetComponent<UICenterOnChild>();
		center.onCenter = onCenter;

		// The object hides itself once the caches are filled, so Update does not run until
		// something activates it.
		gameObject.SetActive(false);
	}

	public void Update()
	{
		UpdateBanner();
	}


	public void UpdateBanner()
	{
		if (totalBanner <= 0)
		{
			return;
		}

		// For example, with moveTime 5 and moveTimer last reset at 10.0, the first frame after
		// 15.0 advances. The timer restarts only when onCenter runs.
		if (Time.time - moveTimer > moveTime)
		{
			currentIndex++;
			if (currentIndex >= totalBanner)
			{
				currentIndex = 0;
			}

			UpdateBanner(currentIndex);
		}
	}

	/// <summary>
	/// 左ボタンが押された時の処理。
	/// </summary>
	public void OnLeftBtn()
	{
		if (totalBanner <= 0)
		{
			return;
		}

		moveTimer = Time.time;

		// Left stops at the first banner and right stops at the last; only the automatic advance
		// wraps around.
		if ((currentIndex - 1) >= 0)
		{
			currentIndex--;
			UpdateBanner(currentIndex);
		}
	}

	/// <summary>
	/// 右ボタンが押された時の処理。
	/// </summary>
	public void OnRightBtn()
	{
		if (totalBanner <= 0)
		{
			return;
		}

		moveTimer = Time.time;

		if ((currentIndex + 1) <= (totalBanner - 1))
		{
			currentIndex++;
			UpdateBanner(currentIndex);
		}
	}

	private void UpdateBanner(int index)
	{
		string bannerObjctName = string.Format("Banner{0:D4}", index);
		// The lookup depends on the Banner%04d naming used in init; if no child matches, nothing
		// moves.
		var banner = gridObject.transform.FindChild(bannerObjctName);
		if (banner != null && banner.gameObject != null)
		{
			center.CenterOn(banner.transform);
		}
	}

	private void onCenter(GameObject gameObject)
	{
		if (gameObject != null)
		{
			string name = gameObject.name;
			// The last four characters must be the zero-padded index, so Banner0003 gives "0003"
			// and then 3. If parsing fails, TryParse sets currentIndex to 0 and the label is not
			// updated.
			string indexName = name.Substring(name.Length - 4);

			if (int.TryParse(indexName, out currentIndex))
			{
				// ラベルのボタンを取得
				var child = decoLabelRoot.transform.FindChild("DecoLabel" + indexName);
				var decoLabel = child.gameObject;

				if (decoLabel != null)
				{
					ResetColor();
					SetLabel(decoLabel, EBtn.on);
				}

				// Restarting here gives both manual and automatic moves a full moveTime before the
				// next advance.
				moveTimer = Time.time;
			}
		}
	}

	/// <summary>
	/// バナーの移動までの時間をリセット。
	/// </summary>
	public void ResetTimer()
	{
		moveTimer = Time.time;
	}

	/// <summary>
	/// ラベルボタンの表示をデフォルトに設定。
	/// </summary>
	public void ResetColor()
	{
		int count = decoLabelRoot.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			var gameObject = decoLabelRoot.transform.GetChild(i).gameObject;
			SetLabel(gameObject, EBtn.off);
		}
	}
	public void SetLabel(GameObject gameObject, EBtn type)
	{
		if (gameObject != null)
		{
			var btnSelector = gameObject.GetComponent<UIButtonSelector>();
			if (btnSelector != null)
			{
				btnSelector.SetAllDeActive();
				// The EBtn member names "off" and "on" double as the UIButtonSelector state names.
				btnSelector.SetActive(type.ToString());
			}
		}
	}

	public void init()
	{
		currentIndex = 0;
		totalBanner = ShopManager.I.BannerCount;

		if (totalBanner > 0 && bannerBase != null && decoLabelBase != null)
		{
			var pos = decoLabelBase.transform.localPosition;
			// The first label's x is the panel centre minus half the row width plus half a label.
			// Example: panel 600, label 20, interval 10, 3 banners gives 300 - (60 + 20) / 2 + 10
			// = 270, so labels sit at 270, 300 and 330, centred on 300.
			int x = (int)(panelWidth * 0.5f);
			x -= (int)((labelWidth * totalBanner + labelInterval * (totalBanner - 1)) * 0.5f);
			x += (int)(labelWidth * 0.5f);

			for (int i = 0; i < totalBanner; i++)
			{
				var banner = ShopManager.I.GetBanner(i);

				// バナーのコピー
				string bannerObjectName = string.Format("Banner{0:D4}", i);
				var bannerObject = GameUtility.GameInstantiate(bannerBase, bannerObjectName, gridObject.transform, Vector3.zero, Vector3.one);
				bannerObject.SetActive(true);

				// ラベルのコピー
				var labelPos = new Vector3(x + (i * (labelInterval + labelWidth)), pos.y, 0.0f);
				var labelObjectName = string.Format("DecoLabel{0:D4}", i);
				var labelObject = GameUtility.GameInstantiate(decoLabelBase, labelObjectName, decoLabelRoot.transform, labelPos, Vector3.one);
				labelObject.SetActive(true);

				// banner画像
				var uiTexture = GameUtility.FindChildComponent<UITexture>(bannerObject, "Background");
				var bannerCtrl = GameUtility.GetComponent<BannerObjectController>(bannerObject);
				bannerCtrl.Banner = banner;

				List<AvatarUtility.LoadItem> loadItemList = new List<AvatarUtility.LoadItem>();
				loadItemList.Add(new AvatarUtility.LoadItem { imageURL = GameUtility.CreateFilePath(banner.fileName), texture = uiTexture });
				UITexture[] tempTextureHolder = { uiTexture };

				StartCoroutine(AvatarUtility.LoadImage(loadItemList, tempTextureHolder, null, false));

				// 最初のbanner画像を基準に合わせる
				if (i == 0)
				{
					// Centring the first banner immediately sets the index to 0, highlights label
					// 0 and starts the timer.
					onCenter(bannerObject);
				}
			}

			// The templates are detached before Destroy so that grid.Reposition, which runs before
			// the deferred destruction, lays out only the clones. A later init call then finds the
			// templates reported as null by Unity and builds nothing.
			bannerBase.transform.parent = null;
			decoLabelBase.transform.parent = null;
			Destroy(bannerBase);
			Destroy(decoLabelBase);

			grid.Reposition();
			moveTimer = Time.time;
		}
	}
	#endregion
}
