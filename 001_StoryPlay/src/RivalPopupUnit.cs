/*
 * Fills a scrollable popup with rival users for battles and sets the viewer's dance rival.
 * PreRequest stores the shared ApiRequest and, unless BattleDataManager disables the battle API,
 * queues get_user_list behind a blocker and subscribes a one-shot handler. That handler parses
 * rival_list into BattleSupporter objects, publishes their ids to BattleDataManager.Rivals and
 * rebuilds the grid from a detached template. The back-to-top button stays last, and the first
 * entry becomes the rival. The connecting flag stops a second request while one is pending, and
 * OnDestroy clears the published ids.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RivalPopupUnit : UnitBehaviour
{
  public BattleTopController battleTopController;

  private GameObject rivalEntry;
  private List<BattleSupporter> rivals = null;

  private ApiRequest request;
  private bool connecting = false;

  protected override void Awake()
  {
    base.Awake();
    UIGrid grid = transform.Find("ScrollPanel/Grid").GetComponent<UIGrid>();
		grid.onReposition += resetCollider;
    // The template is detached and hidden so loadList's clearing loop leaves it alone and clones
    // start from it.
    rivalEntry = grid.transform.Find("RivalEntry").gameObject;
    rivalEntry.transform.parent = null;
    rivalEntry.SetActive(false);

  }

  protected override void OnDestroy ()
  {
    base.OnDestroy();
    BattleDataManager.I.Rivals = null;
  }

  void loadList(){

    GameObject grid = transform.Find("ScrollPanel/Grid").gameObject;
    // The button is detached so the clearing loop spares it, then re-added after the entries so it
    // stays last.
    Transform button = grid.transform.Find("BackToTopButton");
    button.parent = null;

    // Children are gathered first because reparenting inside the foreach would change the
    // transform list being enumerated.
    List<GameObject> goList = new List<GameObject>();
    foreach(Transform ob in grid.transform){
      goList.Add(ob.gameObject);
    }
    foreach(GameObject ob in goList){
      ob.transform.parent = null;
      Destroy(ob);
    }
    foreach( BattleSupporter sup in rivals )
    {
      GameObject obj = (GameObject)Instantiate(rivalEntry);
      RivalEntry ent = obj.GetComponent<RivalEntry>();
      obj.SetActive(true);
      obj.transform.parent = grid.transform;
      ent.rivalID     = sup.SnsId;
      ent.name        = sup.FirstName + "さん";
      ent.love = sup.Loveness;
      ent.battleTop = battleTopController;
      ent.icon.loadMemCache( sup.SnsId );
    }
    button.parent = grid.transform;
    button.GetComponent<UIWidget>().MarkAsChanged();
    button.Find("Label").transform.localPosition = new Vector3(0,0,0);
    grid.GetComponent<UIGrid>().Reposition();

    UserStatus us = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
    // Child 0 is the first rival. With no rivals it is the button, which has no RivalEntry, so
    // rivalID is null and Find over the empty list sets Rival to null.
    RivalEntry firstEntry = grid.transform.GetChild(0).GetComponent<RivalEntry>();
    var rivalID = (firstEntry != null) ? firstEntry.rivalID : null;
    us.danceStatus.Rival = rivals.Find ( f =>{return f.SnsId == rivalID;});
  }

  private void resetCollider(){
    GameObject grid = transform.Find("ScrollPanel/Grid").gameObject;
    OnBackToTop();
  }

  public void OnBackToTop(){
    UIScrollView scroll = transform.Find("ScrollPanel").GetComponent<UIScrollView>();
    scroll.ResetPosition();
  }

  public void OnLoadMoreRivals()
  {
    LoadRivals();
    StartCoroutine( request.SendRequests() );
  }
  void LoadRivals()
  {
    // A pending request makes this a no-op; otherwise the list is reset, so loading more replaces
    // the previous rivals rather than adding to them.
    if(connecting) return;
    rivals = new List<BattleSupporter>();
    if (!BattleDataManager.I.DontUseBattleAPI)
    {
      UIUtility.ShowBlocker(UIUtility.GetMaxPanelDepth());
      BattleDataManager.UserListParam param = BattleDataManager.UserListParam.Create();
      request.AddPreRequest("/battle/dance/get_user_list", param);
      // Removing before adding avoids a second subscription.
      request.ResultReceived -= request_ResultReceived;
      request.ResultReceived += request_ResultReceived;
      connecting = true;
    }
  }
  public override void PreRequest( ApiRequest request )
  {
    this.request = request;
    LoadRivals();
  }
  IEnumerator request_ResultReceived( ApiRequest.ReceiveEvent evt )
  {
    // The handler removes itself and clears the blocker and flag before checking success, so a
    // failed call still allows a retry.
    request.ResultReceived -= request_ResultReceived;
    UIUtility.HideBlocker();
    connecting = false;
    if ( ! evt.Success )
    {
      yield break;
    }

    foreach(ApiRequest.Response response in evt)
    {
      if( !"/battle/dance/get_user_list".Equals(response.method) ){
        continue;
      }
      var data = response.data;
      // TryGetValue writes the rival_list node into its own variable, so the else branch
      // still reads error_msg from the response root.
      LitJson.JsonData rivalList = null;
      if ( 0 == (int)data["result"] )
      {
        // A missing rival_list becomes an empty JsonData, which LoadFromJson handles in its
        // non-array branch.
        data.TryGetValue ( "rival_list", out rivalList );
        LoadFromJson ( rivalList ?? new LitJson.JsonData() );
      }
      else
      {
        Utility.ASSERT_MESS( false, data["error_msg"].ToString() );
      }
      break;
    }
  }
  void LoadFromJson( LitJson.JsonData data )
  {
    if ( data.GetJsonType() == LitJson.JsonType.Array )
    {
      foreach ( LitJson.JsonData supporter in data )
      {
        BattleSupporter sup = new BattleSupporter();
        sup.SnsId     = supporter["sns_id"].ToString();
        sup.FirstName = supporter["first_name"].ToString();
        // int.Parse requires loveness to be numeric.
        sup.Loveness  = int.Parse( supporter["loveness"].ToString() );
        rivals.Add ( sup );
      }
      // Example: two supporters give Rivals an array of their two SnsIds in list order.
      BattleDataManager.I.Rivals = rivals.ConvertAll<string>( delegate(BattleSupporter user) { return user.SnsId; } ).ToArray();
    }
    else
    {
      // Anything other than an array must be an empty node; Rivals is cleared and loadList still
      // runs with the empty list.
      Utility.ASSERT( data.GetJsonType() == LitJson.JsonType.None);
      BattleDataManager.I.Rivals = null;
    }
    loadList();
  }
}
