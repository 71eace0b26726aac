/*
 * Builds an auto-rotating banner carousel with one indicator label per banner. init clones a
 * banner template and a label template for each banner held by InformationManager, names the
 * clones with a four-digit index, and starts an asynchronous image load for each. It then destroys
 * both templates and repositions the grid. Update moves to the next index once moveTime seconds
 * have passed since moveTimer, wrapping to 0, and centres that child through UICenterOnChild. The
 * onCenter callback reads the index back from the name, lights the matching label and restarts the
 * timer. Start must run before init, because it measures the widths and hooks up the callback.
 */
using UnityEngine;

using System.Collections.Generic;

public class InformationBannerController : MonoBehaviour
{
#region Attribute

	public enum EBtn {
		off = 0x00,
		on = 0x1,
	}
	
	public GameObject bannerRoot;
	public GameObject decoLabelRoot; 

	public GameObject gridObject;
	UIGrid grid;

	public GameObject bannerBase;
	public GameObject decoLabelBase; 

	public GameObject bannerTitle;
	public GameObject bannerBtnLeft;
	public GameObject bannerBtnRight;
	
	public int labelInterval;
	public float moveTime;
	
	int panelWidth;
	int labelWidth;

	UICenterOnChild center;

	int currentIndex;
	int totalBanner;

	float moveTimer;

#endregion
#region MonoBehaviour methods

	public void Start()
	{
		UIPanel panel = bannerRoot.GetComponent<UIPanel>();
		panelWidth = (int)panel.width;
		
		// If the label template has no child sprite, labelWidth stays 0 and the labels are spaced
		// by labelInterval alone.
		if(decoLabelBase.transform.childCount > 0)
		{
			UISprite label = decoLabelBase.transform.GetChild(0).GetComponent<UISprite>();
			labelWidth = label.width;
		}

		grid = gridObject.GetComponent<UIGrid>();
		center = gridObject.GetComponent<UICenterOnChild>();
		center.onCenter = new UICenterOnChild.OnCenterCallback(onCenter);
		
		init();
	}

	public void Update()
	{
		UpdateBanner();
	}

#endregion
#region Update Method(Timer,Auto)

	public void UpdateBanner()
	{
		if(totalBanner <= 0)
		{
			return;
		}

		// moveTimer is reset by the buttons, by onCenter and at the end of init, so any manual
		// move or centring delays the next automatic step.
		if(Time.time - moveTimer > moveTime)
		{
			currentIndex++;
			
			if(currentIndex >= totalBanner)
			{
				currentIndex = 0;
			}
			
			UpdateBanner(currentIndex);
		}
	}
#endregion
#region Button methods

	public void OnLeftBtn()
	{
		if(totalBanner <= 0)
		{
			return;
		}

		moveTimer = Time.time;

		// The left button does not wrap; at index 0 it only restarts the timer.
		if(currentIndex - 1 >= 0)
		{
			currentIndex--;
			
			UpdateBanner(currentIndex);
		}
	}
	
	public void OnRightBtn()
	{
		if(totalBanner <= 0)
		{
			return;
		}

		moveTimer = Time.time;

		// The right button also stops at the last banner instead of wrapping.
		if(currentIndex + 1 <= totalBanner - 1)
		{
			currentIndex++;
			
			UpdateBanner(currentIndex);
		}
	}

#endregion
#region Update methods

	void UpdateBanner(int index)
	{
		// This name must match the one given in init; index 7 becomes "Banner0007", and nothing is
		// centred if no child has that name.
		string name = string.Format("Banner{0:D4}",index);
		Transform trans = gridObject.transform.FindChild(name);
		if(trans != null && trans.gameObject != null)
		{
			center.CenterOn(trans.transform);
		}
	}

#endregion
#region Event methods

	void onCenter(GameObject gameObject)
	{
		if(gameObject != null)
		{
			string name = gameObject.name;
			// The index goes out and back through the name only while it has at most four digits,
			// because D4 pads short numbers but does not cut long ones.
			string nameNum = name.Substring(name.Length - 4);
			
			// TryParse writes straight into currentIndex, so a banner centred by dragging also
			// moves the automatic sequence on from that point.
			if(int.TryParse(nameNum,out currentIndex))
			{
				GameObject labelObj = decoLabelRoot.transform.FindChild("DecoLabel" + nameNum).gameObject;
				if(labelObj != null)
				{
					ResetColor();
					
					SetLabel(labelObj,EBtn.on);
				}

				moveTimer = Time.time;
			}
		}
	}

#endregion
#region Private methods

	public void ResetTimer()
	{
		moveTimer = Time.time;
	}

	public void ResetColor()
	{
		int count =  decoLabelRoot.transform.childCount;
		
		for(int i = 0; i < count ; i++)
		{
			GameObject obj = decoLabelRoot.transform.GetChild(i).gameObject;
			SetLabel(obj,EBtn.off);
		}
	}
	
	public void SetLabel(GameObject gameObject,EBtn type)
	{
		if(gameObject != null)
		{
			UIButtonSelector selectBtn = gameObject.GetComponent<UIButtonSelector>();
			if(selectBtn != null)
			{	
				selectBtn.SetAllDeActive();
				// The selector's state names are the enum names, so EBtn.on and EBtn.off select
				// the states "on" and "off".
				selectBtn.SetActive(type.ToString());
			}
		}
	}

#endregion
#region Method

	public void init()
	{
		Active(true);
		
		currentIndex = 0;

		totalBanner = InformationManager.I.BannerCount;	
		// After the templates have been destroyed they compare equal to null, so a later init only
		// reactivates the object and resets the index.
		if(totalBanner > 0 && bannerBase != null && decoLabelBase != null)
		{
			Vector3 labelPos = decoLabelBase.transform.localPosition;
			// The labels are centred on the panel; with panelWidth 600, labelWidth 20,
			// labelInterval 10 and three banners: 300 - (60 + 20) / 2 + 10 = 270, which puts the
			// labels at 270, 300 and 330.
			int labelCenter = (int)(panelWidth * 0.5f);
			labelCenter -= (int)((labelWidth * totalBanner + labelInterval * (totalBanner - 1)) * 0.5f);
			labelCenter += (int)(labelWidth * 0.5f);
			
			for(int i = 0;i < totalBanner;++i)
			{
				Banner banner = InformationManager.I.GetBanner(i);
				
				GameObject newBannerObj = GameUtility.GameInstantiate(bannerBase,string.Format("Banner{0:D4}",i),gridObject.transform,Vector3.zero,Vector3.one);
				newBannerObj.SetActive(true);
				
				Vector3 newLabelPos = new Vector3(labelCenter + i * (labelInterval + labelWidth),labelPos.y,0);
				GameObject newLabelObj = GameUtility.GameInstantiate(decoLabelBase,string.Format("DecoLabel{0:D4}",i),decoLabelRoot.transform,newLabelPos,Vector3.one);
				newLabelObj.SetActive(true);

				UITexture image = GameUtility.FindChildComponent<UITexture>(newBannerObj,"Background");
				BannerObjectController ctrl = GameUtility.GetComponent<BannerObjectController>(newBannerObj);
				ctrl.Banner = banner;
				
				//batch Process
				{
					List<AvatarUtility.LoadItem> loadList = new List<AvatarUtility.LoadItem>
					{
						new AvatarUtility.LoadItem{
							imageURL = GameUtility.CreateFilePath(banner.fileName)
							,texture = image}
					};
					
					UITexture[] textureList = new UITexture[]
					{image};
					
					StartCoroutine(AvatarUtility.LoadImage(loadList,textureList));
				}
		
				// Centring the first banner straight away lights its label before the first
				// automatic move.
				if(i == 0)
				{
					onCenter(newBannerObj);
				}
			}
			
			// Destroy only takes effect at the end of the frame, so the templates are detached
			// first to keep grid.Reposition from laying them out.
			bannerBase.transform.parent = null;
			decoLabelBase.transform.parent = null;
			Destroy(bannerBase);
			Destroy(decoLabelBase);

			grid.Reposition();

			moveTimer = Time.time;
		}
	}
	
	public void Active(bool active = false)
	{
		gameObject.SetActive(active);
	}
#endregion
}
