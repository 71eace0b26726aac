/*
 * Shows the stamp shop as a grid with one entry per stamp across all series, and runs the
 * purchase. PreRequest queues the stamp list and sets WaitingForStampList, and OnRequestCompleted
 * then builds the grid from ShopManager. Tapping an entry opens a buy popup showing that stamp and
 * up to otherStamp.Length others from its series. Confirming buys the whole series by id and sets
 * WaitingForSale, so the next completion hides the popup and refreshes owned items. The ApiRequest
 * saved in PreRequest is reused for every later call, so PreRequest must run before any purchase.
 */
using UnityEngine;

public class BoardBuyStampController : UnitBehaviour
{
  public UIGrid grid;
  public Popup3DAnimator stampBuyPopup;
  public UITexture buyStampTexture;
  public UILabel buyStampPrice;
  public UILabel buyStampName;
  public UILabel buyStampDescription;
  public UITexture[] otherStamp;
  public Footer footer;
  
  /// <summary>
  /// Template cloned for each grid entry; Awake takes it from the grid's first child.
  /// </summary>
  private GameObject defaultEntry;
  private ApiRequest request;
  
  /// <summary>
  /// Attached to each cloned entry so onStampSelected can recover the series and stamp from the
  /// tapped GameObject alone.
  /// </summary>
  private class StampData : MonoBehaviour
  {
    public ShopManager.StampData series;
    public ShopManager.StampData.Stamp stamp;
  }
  private StampData selectedStamp;
  
  private enum Subtask
  {
    WaitingForStampList,
    WaitingForSale,
    Idling,
  }
  /// <summary>
  /// Chooses what OnRequestCompleted does with a finished batch; Idling makes it do nothing beyond
  /// the base call.
  /// </summary>
  private Subtask subtask = Subtask.Idling;
  
  protected override void Awake()
  {
    defaultEntry = grid.GetChild( 0 ).gameObject;
    // Detaching the template keeps emptyGrid from destroying it, and deactivating it hides it and
    // keeps it out of the grid layout; initUI activates each clone.
    defaultEntry.transform.parent = null;
    defaultEntry.SetActive( false );

    base.Awake();
  }

  public override void PreRequest( ApiRequest request )
  {
    subtask = Subtask.WaitingForStampList;
    request.AddPreRequest("/shop/stamp/get_list");
    this.request = request;
    base.PreRequest( request );
  }
  
  public override void OnRequestCompleted()
  {
    switch( subtask )
    {
    case Subtask.WaitingForStampList:
      initUI();
      subtask = Subtask.Idling;
      break;

    case Subtask.WaitingForSale:
      stampBuyPopup.hidePopup();
      // This follow-up batch completes with subtask already Idling, so its completion runs only
      // the base handler.
      request.AddPreRequest("/item/self/get_list");
      StartCoroutine( request.SendRequests() );
      subtask = Subtask.Idling;
      break;
    }
    subtask = Subtask.Idling;
    base.OnRequestCompleted();
  }
  
  private void emptyGrid()
  {
    Utility.DestroyChildrenImmediate( grid.gameObject );
  }
  
  private void initUI()
  {
    // Clearing first lets initUI run again without duplicating entries.
    emptyGrid();
    
    foreach( ShopManager.StampData series in ShopManager.I.StampDataList )
    {
      foreach( ShopManager.StampData.Stamp stamp in series.stamp_series_list )
      {
        GameObject instance = (GameObject)Instantiate( defaultEntry );
        instance.SetActive( true );
        instance.name = "id_" + stamp.m_stamp_id.ToString();
        StampData data = instance.AddComponent<StampData>();
        data.series = series;
        data.stamp = stamp;
       
        UILabel price = GameUtility.FindChildComponent<UILabel>( instance, "Box/Label" );
        // The price comes from the series, so every stamp of one series shows the same price,
        // matching onConfirmBuy buying by series id.
        price.text = series.GetPrice().ToString();
        
        StampDownloader loader = GameUtility.FindChildComponent<StampDownloader>( instance, "Stamp" );
        loader.load( stamp.m_stamp_id, stamp.stamp_file_name );

        grid.AddChild( instance.transform );
      }
    }
    grid.Reposition();
  }
  
  public void onStampSelected( GameObject sender )
  {
    // sender must be an entry built by initUI, since the series and stamp are read from its
    // StampData.
    selectedStamp = sender.GetComponent<StampData>();
    
    buyStampTexture.mainTexture = GameUtility.FindChildComponent<UITexture>( sender, "Stamp" ).mainTexture;
    buyStampPrice.text = selectedStamp.series.GetPrice().ToString();
    buyStampName.text = selectedStamp.stamp.name;
    buyStampDescription.text = selectedStamp.stamp.details;
    
    // set other stamps
    int cursor = 0;
    // Fills each otherStamp slot with the next stamp in the series that is not the selected one,
    // and clears any slots left over. Example: for series [A, B, C] with B selected and three
    // slots, slot 0 gets A, slot 1 skips B and gets C, and slot 2 finds the cursor at 3 and stays
    // empty.
    foreach( UITexture tex in otherStamp )
    {
      tex.mainTexture = null;
      if( cursor == selectedStamp.series.stamp_series_list.Count )continue;
      ShopManager.StampData.Stamp stamp;
      do
      {
        stamp = selectedStamp.series.stamp_series_list[ cursor ];
        cursor++;
      }while ( stamp.m_stamp_id == selectedStamp.stamp.m_stamp_id && cursor < selectedStamp.series.stamp_series_list.Count );
      // Reached only when the loop ran out on the selected stamp itself, for example when it is
      // the last stamp in the series.
      if( stamp.m_stamp_id == selectedStamp.stamp.m_stamp_id )continue;
      tex.GetComponent<StampDownloader>().load( stamp.m_stamp_id, stamp.stamp_file_name );
    }
    
    // Hides this list's popup while the buy popup is open; onCancelBuy reverses both.
    GetComponent<Popup3DAnimator>().hidePopup();
    stampBuyPopup.showPopup(false);
  }
  
  public void onCancelBuy()
  {
    GetComponent<Popup3DAnimator>().showPopup(false);
    stampBuyPopup.hidePopup();
  }
  
  public void onConfirmBuy()
  {
    // With too few jewels no request is sent and subtask is left unchanged; a Yes in the yes/no
    // popup opens the shop on its Dia category.
    if( selectedStamp.series.GetPrice() > UserManager.I.Me.Jewel )
    {
      stampBuyPopup.hidePopup();

      PopupUtility.ShowNegativeMiddleYesNoPopup("toShopPopup", "ダイヤが不足しています", "今すぐショップでダイヤを購入しますか？",
        delegate( ScriptPopupButton btn )
        {
          if( btn == ScriptPopupButton.Yes )
            footer.OnShopButton(EShopCategory.Dia);
          return;
        }
      );
      return;
    }

    // The buy and the owned-item refresh go out in one batch; WaitingForSale makes the completion
    // close the buy popup.
    ShopManager.I.RequestStampItemBuy( request, selectedStamp.series.m_stamp_series_id );
    request.AddPreRequest("/item/self/get_list");
    subtask = Subtask.WaitingForSale;
    StartCoroutine( request.SendRequests() );
  }
}
