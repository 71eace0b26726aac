/*
 * Opens the shop at its top category through the Footer object's shop button. It does nothing
 * without a Footer, and the request is ignored.
 */
using UnityEngine;

public class BootShop : BootPopupController {

    public override void SetRequest( ApiRequest request = null ) {
        //何もしない
    }

    public override void Show()
    {
        // 探して
        GameObject obj = GameObject.Find( "Footer" );
        if( obj) {
            // タブ情報破棄で開く
            Footer footer = obj.GetComponent<Footer>();
            footer.OnShopButton( EShopCategory.Top, null, null );
        }
    }
}
