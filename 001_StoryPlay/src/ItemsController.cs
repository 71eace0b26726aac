/*
 * Runs the items scene. Start activates every panel, sets subTask to WaitingForAPI and hooks tab
 * selection. When the API results are parsed, the Item and Diamonds panels are initialised. Update
 * then steps through HidePanels, FadeIn, HeaderAnimation and Idle, advancing only when the current
 * fade or animation is done. A finished shop purchase subscribes to the shop again and resends the
 * item list and diamond count requests.
 */
using UnityEngine;
using System.Collections;

public class ItemsController : SceneController
{
    public ItemsTabController tabs;
    public GameObject panels;

    // Use this for initialization
    protected override void Start()
    {
        foreach(Transform trans in panels.transform)
        {
            trans.gameObject.SetActive(true);
        }
        
        subTask = SubTask.WaitingForAPI;
        tabs.onTabSelected += onTabSelected;
        
        base.Start();
        
		StartCoroutine(SetShopEvent());
    }

	public IEnumerator SetShopEvent()
	{
		// Skips one frame before GameObject.Find looks for the ShopPopup object.
		yield return null;
		
		GameObject.Find("ShopPopup").GetComponent<Shop>().OnShopFinishEvent += OnShopFinishEvent;
	}

	public void OnShopFinishEvent()
	{
		//IAPが終わったらリクエスト開始
		StartCoroutine(SetShopEvent());
			
		apiRequest.AddPreRequest("/item/self/get_list",null);
	    apiRequest.AddPreRequest("/shop/payment/get_diamond_num", null);
		StartCoroutine(apiRequest.SendRequests());
	}

    protected override void PreRequest(ApiRequest request)
    {
        request.AddPreRequest("/item/self/get_list", null);
        request.AddPreRequest("/shop/payment/get_purchase_history", null);
        request.AddPreRequest("/shop/payment/get_diamond_num", null);
		ShopManager.I.RequestGetStampItems(request);
    }
    
    protected override void OnJsonParsed()
    {
        // Only the first parse moves the state machine on, so a later refresh after a purchase
        // does not replay the fade. The panels are still rebuilt each time.
        if(subTask == SubTask.WaitingForAPI)
        {
            subTask = SubTask.HidePanels;
        }
        
        panels.transform.Find("Item").GetComponent<ItemsItemPanel>().initUI();
        panels.transform.Find("Diamonds").GetComponent<ItemsDiamondPanel>().initUI();
        
        base.OnJsonParsed();
    }
    
    protected override void Update()
    {
        base.Update();
        switch (subTask)
        {
            case SubTask.HidePanels:
                foreach(Transform trans in panels.transform)
                {
                    // The Item panel stays visible as the default view, and every other panel is
                    // hidden.
                    if(trans.gameObject.name == "Item")
                    {
                        continue;
                    }
                    trans.gameObject.SetActive(false);
                }
                // A preselected tab is used once: the flag is cleared so the tab is not forced
                // again.
                if(ItemsStartManager.I.IsSelectTab())
                {
                    ItemsStartManager.I.SelectTab = false;
                    tabs.SetTab(ItemsStartManager.I.BootTab);
                }
                FadeController.FadeIn(0.3f);
                subTask = SubTask.FadeIn;
                break;

            case SubTask.FadeIn:
                // Returning while the fade runs leaves subTask unchanged, so the header and footer
                // animations start only once the screen is faded in.
                if (FadeController.IsExecFade())
                {
                    return;
                }
                StartHeaderAnime();
                StartFooterAnime();
                subTask = SubTask.HeaderAnimation;
                break;
                
            case SubTask.HeaderAnimation:
                // Idle is reached only after both the header and footer animations have finished.
                if(IsExecFooterAnime() || IsExecHeaderAnime())
                {
                    return;
                }
                subTask = SubTask.Idle;
                break;
        }
    }
    
    private void onTabSelected(ItemsTabController.Tab tab) {
        foreach(Transform trans in panels.transform)
        {
            trans.gameObject.SetActive(false);
        }
        // The tab's ToString value must match a child name under panels, or Find returns null.
        panels.transform.Find(tab.ToString()).gameObject.SetActive(true);
    }
    
    public void onBack()
    {
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
    }
    
    private SubTask subTask;
    
    private enum SubTask
    {
        WaitingForAPI,
        HidePanels,
        FadeIn,
        HeaderAnimation,
        Idle
    }
}
