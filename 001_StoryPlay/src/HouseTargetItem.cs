/*
 * Drives a drag preview that follows the pointer. Each StartDrag overload clears the object's
 * children and instantiates texPrefab under it, named after the item id. It then starts a
 * coroutine that loads the item's Normal layer image into the new UITexture, with
 * persistentDataPath + "/house/" as the local directory. ResetDrag only clears the children.
 * Update keeps the object under the mouse while the left button is held and moves it far off
 * screen otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseTargetItem : MonoBehaviour
{
	HouseAvatar.Closet			closetItem;
	HouseAvatarInfo				info;
	public GameObject			texPrefab;

	public void StartDrag(HouseAvatar.Closet item)
	{
		closetItem = item;
		int count = this.gameObject.transform.childCount;
		// Destroy is deferred to the end of the frame, so childCount and GetChild stay valid
		// through the loop. The new texture object is added next to children that are still
		// waiting to be destroyed.
		for(int i = 0;i < count;i++)
		{
			Transform trans = this.gameObject.transform.GetChild(i);
			if(trans.gameObject)
			{
				GameObject.Destroy(trans.gameObject);
			}
		}
		
		// D4 zero-pads the id, so item 42 gives a child named "tex0042".
		GameObject texObj = GameUtility.GameInstantiate(texPrefab,
														string.Format("tex{0:D4}",item.ITEM_ID),
														this.gameObject.transform,
														new Vector3(-10f,60f,0f),Vector3.one);
		if(texObj)
		{
			texObj.SetActive(true);
			UITexture uiTex = texObj.GetComponent<UITexture>();
			
			string url = HouseAvatarManager.GetLayerImageUrl(item.ITEM_ID,HouseAvatarManager.ImageType.Normal);
			
			List<AvatarUtility.LoadItem>	list =	new List<AvatarUtility.LoadItem>();
			
			list.Add(new AvatarUtility.LoadItem{
				imageURL	= url,
				texture		= uiTex
			});
			
			StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/",list,new UITexture[]{uiTex},null,true));
		}
	}

	public void ResetDrag(HouseAvatar.Closet item)
	{
		int count = this.gameObject.transform.childCount;
		for(int i = 0;i < count;i++)
		{
			Transform trans = this.gameObject.transform.GetChild(i);
			if(trans.gameObject)
			{
				GameObject.Destroy(trans.gameObject);
			}
		}
	}
	
	public void StartDrag(HouseAvatarInfo info,int category,int areaId)
	{
		this.info = info;

		int count = this.gameObject.transform.childCount;
		for(int i = 0;i < count;i++)
		{
			Transform trans = this.gameObject.transform.GetChild(i);
			if(trans.gameObject)
			{
				GameObject.Destroy(trans.gameObject);
			}
		}
		
		// The default offset for the preview relative to the pointer.
		Vector3 pos = new Vector3(-10f,60f,0f);
		
		//１階のフロア
		if(
			HouseClosetMenuCategory.IsFloor1FCategory((HouseCategoryInfo.Category)category)
		 || 	HouseClosetMenuCategory.IsInsideMainFloorCategory((HouseCategoryInfo.Category)category)
		 || 	HouseClosetMenuCategory.IsOutSideMainFloorCategory((HouseCategoryInfo.Category)category,(HouseLayerInfo.Area)areaId))
		{
			// Floor categories (1F, inside main floor, or outside main floor for the given area)
			// use a larger offset of -30, 80 instead.
			pos	=	new Vector3(-30f,80f,0f);
		}
		
		GameObject texObj = GameUtility.GameInstantiate(	texPrefab,
															string.Format("tex{0:D4}",info.ItemId),
															this.gameObject.transform,
															pos,
															Vector3.one);
		if(texObj)
		{
			texObj.SetActive(true);
			UITexture uiTex = texObj.GetComponent<UITexture>();
			
			string url = HouseAvatarManager.GetLayerImageUrl(info.ItemId,HouseAvatarManager.ImageType.Normal);
			
			List<AvatarUtility.LoadItem>	list =	new List<AvatarUtility.LoadItem>();
			
			list.Add(new AvatarUtility.LoadItem{
				imageURL	= url,
				texture		= uiTex
			});
			
			StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/",list,new UITexture[]{uiTex},null,true));
		}
	}

	public void ResetDrag(HouseAvatarInfo info)
	{
		int count = this.gameObject.transform.childCount;
		for(int i = 0;i < count;i++)
		{
			Transform trans = this.gameObject.transform.GetChild(i);
			if(trans.gameObject)
			{
				GameObject.Destroy(trans.gameObject);
			}
		}
	}

    public void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
            if (cam)
            {
                transform.position = cam.ScreenToWorldPoint(Input.mousePosition);
                // Z is zeroed in local space so the preview stays on the UI plane whatever depth
                // ScreenToWorldPoint produced.
                transform.localPosition = new Vector3(transform.localPosition.x ,transform.localPosition.y,0);
            }
        }
        else
        {
            // The object is moved out of view instead of being deactivated, so Update keeps
            // running and can bring it back on the next press.
            transform.localPosition = new Vector3(-10000f ,-10000f,0);
        }
    }
}
