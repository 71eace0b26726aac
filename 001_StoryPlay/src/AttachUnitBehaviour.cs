/*
 * A unit placed by AttachSceneController whose content panel stays hidden until the controller
 * gives it its turn. InitUnit shifts panel depths and hides the child named Panel. OnExclusion
 * shows that panel, and destroying the unit passes the turn on to the next unit. AddPreRequest
 * queues a request and registers its callback with the controller in one step.
 */
using UnityEngine;

public class AttachUnitBehaviour : UnitBehaviour {

    // sceneControllerを継承
    protected AttachSceneController controller;
    
    // キャッシュ
    private GameObject  basePanel;
    private UIPanel     baseUiPanel;
    public UIPanel BaseUiPanel{ get{ return baseUiPanel; } }



	public virtual void InitUnit( AttachSceneController cont, int depth ){

        controller          = cont;

        // UIパネルのdepth値の補正
        int maxDepth        = 0;
        // Each child panel is shifted by the given base: a panel at depth 5 with base 200 ends at
        // 205. maxDepth only holds the current panel's own depth.
        UIPanel[]   uiPanelList = GetComponentsInChildren<UIPanel>();
        foreach( UIPanel uiPanel in uiPanelList )
        {

            maxDepth    = uiPanel.depth;
            uiPanel.depth   = depth + maxDepth;

        }

        // キャッシュ
        basePanel       = transform.FindChild( "Panel" ).gameObject;
        basePanel.SetActive( false );
        baseUiPanel     = basePanel.GetComponent<UIPanel>();

	}

    /// <summary>
    /// AttachSceneControllerに対する同期処理です
    /// </summary>
    public virtual void OnExclusion(){

        basePanel.SetActive( true );

    }

    protected void OffExclusion(){

        controller.ShowNextUnit();

    }

    protected virtual void OnDestroy(){

        OffExclusion();

    } 

    /// <summary>
    /// AttachUnitで発行したRequestがすべて完了した時のコールバック
    /// </summary>
    public virtual void OnAttachRequestCompleted(){
        
    }

    /// <summary>
    /// AttachUnit同士でRequest発行時の管理用
    /// </summary>
    public virtual void ReloadRequest( ApiRequest request )
    {
        
    }
    
    public void AddPreRequest( ApiRequest request, string function, object paramSet, System.Action<ApiRequest.Response> action )
    {
        // The same paramSet object is given to both the request and the controller's list. The
        // controller matches responses to callbacks by it.
        request.AddPreRequest( function, paramSet );
        controller.RegisterApiRequestUnitList( this, function, paramSet, action );
    }

}
