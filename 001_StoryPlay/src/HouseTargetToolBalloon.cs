/*
 * Shows a balloon with rotate and put-off buttons beside a placed house item. ShowTool chooses the
 * balloon direction from the item's layer, places toolsObject at that layer's entry in
 * HouseLayerInfo.ToolPositions, and stores the item info. The button handlers raise the rotate or
 * put-off event with the stored info. HideTool clears the info, so the buttons do nothing until
 * the next ShowTool.
 */
using UnityEngine;

public class HouseTargetToolBalloon : MonoBehaviour
{
	public delegate void OnAvatarRotateDelegate(HouseAvatarInfo info);
	public delegate void OnAvatarPutOffDelegate(HouseAvatarInfo info);

	public	event	OnAvatarRotateDelegate		OnAvatarRotateEvent;
	public	event	OnAvatarPutOffDelegate		OnAvatarPutOffEvent;

	HouseAvatar.Closet			closetItem;
	HouseLayerInfo.Layer		setlayer;
	
	HouseAvatarInfo				info;
	
	UIButtonSelector 			selector;
	
	public UICommonButtonDisable	rotDisable;
	
	public GameObject 			toolsObject;

	// Use this for initialization
	public void Start ()
	{
		rotDisable.Start();
		
		toolsObject.SetActive(false);
		
		selector	=	GetComponent<UIButtonSelector>();
		
		HideTool();
	}
	
	public void ShowTool(HouseAvatarInfo info)
	{
		selector.SetAllDeActive();
		
		if(HouseLayerInfo.IsUpLeftLayer(info.HouseLayer))
		{
			selector.SetActive("upLeft");
		}
		else if(HouseLayerInfo.IsUpRightLayer(info.HouseLayer))
		{
			selector.SetActive("up");
		}
		else if(HouseLayerInfo.IsBottomLeftLayer(info.HouseLayer))
		{
			selector.SetActive("down");
		}
		else if(HouseLayerInfo.IsBottomRightLayer(info.HouseLayer))
		{
			selector.SetActive("downRight");
		}
		else
		{
			// A layer outside the four corner groups hides the tools and returns before
			// rotDisable, the position or the stored info are updated.
			toolsObject.SetActive(false);
			return;
		}
		
		rotDisable.SetEnable(HouseLayerInfo.IsRotateLayer(info.HouseLayer));
		
		HouseLayerInfo.Position[] tools	=	HouseLayerInfo.ToolPositions;
		
		// LayerId is 1-based, so LayerId 3 reads ToolPositions[2].
		toolsObject.transform.localPosition	=	new Vector3(tools[info.LayerId - 1].x,tools[info.LayerId - 1].y,0);
		toolsObject.SetActive(true);
		
		closetItem = null;
		this.info = info;
	}
	
	public void HideTool()
	{
		info = null;
		closetItem = null;
		
		rotDisable.SetEnable(false);
		
		toolsObject.SetActive(false);
	}
	
	public void StartDrag(HouseAvatar.Closet item)
	{
	}
	
	public void ResetDrag(HouseAvatar.Closet item)
	{
	}
	
	public void OnRotateBtn()
	{
		// info is null after HideTool, so a click while the balloon is hidden raises nothing.
		if(info != null)
		{
			if(OnAvatarRotateEvent != null)
			{
				OnAvatarRotateEvent(info);
			}
		}
	}
	
	public void OnPutOffBtn()
	{
		if(info != null)
		{
			if(OnAvatarPutOffEvent != null)
			{
				OnAvatarPutOffEvent(info);
			}
		}
	}

}
