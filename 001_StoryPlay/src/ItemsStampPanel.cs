/*
 * Shows owned stamps grouped by series in a grid, with a detail view for a single series. After
 * each completed request the grid is cleared and one entry per owned series is added, named
 * "series_" plus the series ID. onLookStamp parses that ID back and copies the entry's texture
 * into the detail view. It then starts a download for every stamp of the series into the
 * detailOther slots. onLookStamp and onBack switch between the list object and the details object.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/SchoolIdol/Items/StampPanel")]
public class ItemsStampPanel : UnitBehaviour
{
	public GameObject list;
	public UIGrid grid;
	public GameObject defaultEntry;
	public UILabel noItemLabel;
	public GameObject details;
	public UITexture detailStamp;
	public UILabel titleLabel;
	public UILabel detailLabel;
	public UITexture[] detailOther;
	private int[] seriesIDTable;
	/// <summary>
	/// Shared by AddSeriesStamp, ResetStamp and onLookStamp; the last one strips it by its length,
	/// so "series_12" gives 12.
	/// </summary>
	private readonly string basePanelName = "series_";

	protected override void Start()
	{
		base.Start();
	}

	public override void OnRequestCompleted()
	{
		// The base handler runs first, then the grid is rebuilt from the current stamp data.
		base.OnRequestCompleted();
		emptyGrid();
		AddSeriesStamp();
	}

	protected override void OnEnable()
	{
		noItemLabel.text = "所持しているスタンプが\nありません";
		// The label shows when the stamp list is null or empty; AddSeriesStamp hides it again
		// whenever at least one owned series is found.
		noItemLabel.gameObject.SetActive((UserItemsManager.I.stamps == null
		                       || UserItemsManager.I.stamps.Count == 0));
		if (grid != null)
		{
			grid.Reposition();
		}
	}
	public void AddSeriesStamp()
	{
		// getStampSeries returns null rather than an empty array when no series is owned, so the
		// null check is the empty case, and the label is then left as OnEnable set it.
		seriesIDTable = UserItemsManager.I.getStampSeries();
		if( seriesIDTable != null ){
			noItemLabel.gameObject.SetActive(false);

			for(int i=0;i<seriesIDTable.Length;i++){
				ShopManager.StampData StampData =  ShopManager.I.GetStampData(seriesIDTable[i]);
				string mainName =ShopManager.I.GetSeriesStampMainTextureName(seriesIDTable[i]);
				GameObject entry = Object.Instantiate(defaultEntry) as GameObject;
				entry.SetActive(true);
				entry.name = basePanelName + seriesIDTable[i].ToString();
				GameUtility.FindChildComponent<UILabel>(entry, "Name").text = StampData.name;

				// A StampDownloader added to the entry's Stamp child loads the series' main
				// texture by name.
				entry.transform.Find("Stamp").gameObject.AddComponent<StampDownloader>().load(mainName);
				
				grid.AddChild(entry.transform);
				
				entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				entry.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				grid.Reposition();
				// The collider is refit after every addition so it covers all entries added so
				// far.
				NGUITools.AddWidgetCollider(grid.gameObject);
			}
		}
	}
	public void ResetStamp()
	{
		// Removes only the entries whose names match the series table built by the last
		// AddSeriesStamp.
		for (int i = 0; i < seriesIDTable.Length; i++)
		{
			string stampName = basePanelName + seriesIDTable[i].ToString();
			Transform oldStamp = grid.transform.FindChild(stampName);
			if (oldStamp != null)
			{
				DestroyImmediate(oldStamp.gameObject);
			}
		}
		grid.Reposition();
	}
	/// <summary>
	/// アイテムの一覧を空にする
	/// </summary>
	private void emptyGrid()
	{
		Utility.DestroyChildrenImmediate(grid.gameObject);
	}

	private void addStamp(int stampID, string name)
	{
		GameObject entry = Object.Instantiate(defaultEntry) as GameObject;
		entry.SetActive(true);
		entry.name = "id_" + stampID.ToString();
		
		GameUtility.FindChildComponent<UILabel>(entry, "Name").text = name;
		entry.transform.Find("Stamp").gameObject.AddComponent<StampDownloader>().load(stampID, UserItemsManager.I.stampsByID[stampID].stamp_file_name);
	
		grid.AddChild(entry.transform);
		
		entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		entry.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		grid.Reposition();
		NGUITools.AddWidgetCollider(grid.gameObject);
	}

	public void onLookStamp(GameObject entry)
	{
		int basePanelLength = basePanelName.Length;

		int seriesID = int.Parse(entry.name.Substring (basePanelLength));
		ShopManager.StampData seriesInfo = ShopManager.I.GetStampData (seriesID);

		// Takes the texture from the entry itself, falling back to its "Stamp" child.
		UITexture stampTexture = entry.GetComponent<UITexture>();
		if (stampTexture == null)
		{
			stampTexture = GameUtility.FindChildComponent<UITexture>(entry, "Stamp");
		}
		detailStamp.mainTexture = stampTexture.mainTexture;
		titleLabel.text = seriesInfo.name;
		detailLabel.text = seriesInfo.details;
		
		list.SetActive(false);
		details.SetActive(true);
		
		// All slots are cleared first so that slots beyond this series' stamp count do not keep
		// images from the previously viewed series.
		resetDetailTexture();

		List<ShopManager.StampData.Stamp> seriesImgList = ShopManager.I.GetSeriesStamps (seriesID);
		// Fills one slot per stamp, so detailOther must be at least as long as the series list or
		// indexing throws.
		for (int i = 0; i < seriesImgList.Count; i++)
		{
			StampDownloader tex = detailOther[i].GetComponent<StampDownloader>();
			if (tex == null)
			{
				tex = detailOther[i].gameObject.AddComponent<StampDownloader>();
			}
			
			tex.load(seriesImgList[i].m_stamp_id, seriesImgList[i].stamp_file_name);
			// Each slot is renamed "id_" plus its stamp ID.
			detailOther[i].name = "id_" + seriesImgList[i].m_stamp_id.ToString();
		}
	}

	private void resetDetailTexture()
	{
		if (detailOther != null)
		{
			for (int i = 0; i < detailOther.Length; i++)
			{
				detailOther[i].mainTexture = null;
			}			
		}
	}
	
	public void onBack()
	{
		list.SetActive(true);
		details.SetActive(false);
	}
}
