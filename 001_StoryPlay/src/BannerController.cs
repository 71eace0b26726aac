/*
 * Builds a row of banners and a matching row of small indicator labels from the banners held by
 * BannerManager, then advances the centered banner automatically on a timer. PreRequest queues the
 * banner request and keeps the ApiRequest. OnRequestCompleted clones bannerBase and decoLabelBase
 * once per banner, names each clone with a four-digit index, starts texture loading, and destroys
 * both templates. Each frame, UpdateBanner centers the child named after the next index once
 * moveTime has passed. The centering callback onCenter reads the index back from the last four
 * characters of the name, turns the matching label black and the rest white, and restarts the
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerController : UnitBehaviour {
    public GameObject bannerRoot;
    public GameObject decoLabelRoot;
    public GameObject gridObject;
    UIGrid grid;
    public GameObject bannerBase;
    public GameObject decoLabelBase;
    public int labelInterval;
    public float moveTime;
    int panelWidth;
    int labelWidth;
    UICenterOnChild center;
    int currentIndex;
    int totalBanner;
    float moveTimer;
    ApiRequest apiRequest;

    /// <summary>
    /// Caches the panel width and the label sprite width, which OnRequestCompleted uses for layout,
    /// and hooks onCenter into the grid's centering component, so Awake has to run before the
    /// build.
    /// </summary>
    protected override void Awake(){
        UIPanel panel   = bannerRoot.GetComponent<UIPanel>();
        panelWidth = (int)panel.width;
        UISprite sprite = decoLabelBase.GetComponent<UISprite>();
        labelWidth = sprite.width;
        grid   = gridObject.GetComponent<UIGrid>();
        center = gridObject.GetComponent<UICenterOnChild>();
        center.onCenter = onCenter;
    }
    protected override void Update(){
        base.Update();
        UpdateBanner();
    }

    //バナー自動移動
    public void UpdateBanner(){
        // moveTimer is reset only by onCenter, ResetTimer and the build, so if no child matches
        // the name below, the index advances again on the very next frame.
        if ((Time.time - moveTimer) > moveTime){

            // Wraps around: with 3 banners the index goes 2, then 3, which becomes 0.
            currentIndex++;
            if ( currentIndex >= totalBanner ){
                currentIndex = 0;
            }

            // Must match the name format given to the clones in OnRequestCompleted; D4 pads 7 to
            // "Banner0007".
            string name = string.Format("Banner{0:D4}", currentIndex);
            Transform target = gridObject.transform.FindChild(name);
            if ( target != null && target.gameObject != null ){
                center.CenterOn(target.transform);
            }
        }
    }
    /// <summary>
    /// Relies on the last four characters of the centered child's name being digits: "Banner0012"
    /// gives "0012", which is parsed straight into currentIndex as 12.
    /// </summary>
    public void onCenter(GameObject gameObject){
        if ( gameObject != null ){
            string name = gameObject.name;
            string objectId = name.Substring( name.Length - 4 );

            //int型の対象を取得
            if( int.TryParse(objectId, out currentIndex) ){
                GameObject decoObject = decoLabelRoot.transform.FindChild("DecoLabel" + objectId).gameObject;
                if ( decoObject != null ){
                    ResetColor();
                    SetColor(decoObject, Color.black);
                }
                moveTimer = Time.time;  //バナーが切り替わったタイミングでタイマーを初期化
            }
        }
    }
    /// <summary>
    /// Restarts the auto-move countdown without changing which banner is centered.
    /// </summary>
    public void ResetTimer(){
        moveTimer = Time.time;
    }
    /// <summary>
    /// Whitens every child under decoLabelRoot, so that only the label onCenter paints black
    /// afterwards stands out.
    /// </summary>
    public void ResetColor(){
        int childCount = decoLabelRoot.transform.childCount;
        for (int i = 0; i < childCount; i++){
            GameObject decoObject = decoLabelRoot.transform.GetChild(i).gameObject;
            SetColor(decoObject, Color.white);
        }
    }
    public void SetColor(GameObject gameObject, Color color){
        if ( gameObject != null ){
            UISprite setSprite = gameObject.GetComponent<UISprite>();
            // Each label clone is expected to carry a UISprite.
            Utility.ASSERT(setSprite != null);
            setSprite.color = color;
        }
    }

    // ===========================================================
    public override void PreRequest( ApiRequest request ) {
        // Kept so that every banner clone can be handed the same request later. PreRequest
        // therefore has to come before OnRequestCompleted.
        apiRequest = request;
        request.AddPreRequest("/user/infomation/banner", new Dictionary<string,string>{
            {"sns_id", SaveData.I.UserID.ToString()},
        });
    }
    // ===========================================================
    public override void OnRequestCompleted() {
        currentIndex = 0;
        totalBanner = BannerManager.I.BannerCount;

        // Once a build succeeds, the templates are destroyed and Unity's overloaded null check
        // then treats them as null, so later completions only reset the counters and build
        // nothing.
        if ( totalBanner > 0 && bannerBase != null && decoLabelBase != null ){
            int listCount = totalBanner;

            // Only the template's y is reused; x is computed per label.
            Vector3 y = decoLabelBase.transform.localPosition;
            // Centers the label row on the panel. With panelWidth 600, labelWidth 20,
            // labelInterval 10 and 3 labels: 300 - (60 + 20) / 2 = 260, plus 10 gives 270. The
            // labels sit at 270, 300 and 330, so the middle one lands on the panel center. Integer
            // casts truncate halves.
            int beginPosX = (int)(panelWidth * 0.5f);
            beginPosX -= (int)((labelWidth * listCount + labelInterval*(listCount-1)) * 0.5f);
            beginPosX  += (int)(labelWidth * 0.5f);

            // セットするオブジェクト先
            GameObject targetImage;
            GameObject labelImage;

            // Indexed the same way as the banners, so entry n is the texture of "Banner" n.
            UITexture[] uiTextureList = new UITexture[totalBanner];

            List<AvatarUtility.LoadItem> loadList = new List<AvatarUtility.LoadItem>();
            for ( int count=0; count < totalBanner; count++ ){
                Banner eventItem = BannerManager.I.GetBanner( count ); 
                targetImage = Instantiate( bannerBase ) as GameObject;
                targetImage.name = string.Format("Banner{0:D4}", count); 
                // Parented under the grid so that grid.Reposition below lays the clones out.
                targetImage.transform.parent = gridObject.transform;
                targetImage.transform.localPosition = new Vector3(0, 0, 0);
                targetImage.transform.localScale    = new Vector3(1, 1, 1);
                targetImage.SetActive(true);

                labelImage = Instantiate( decoLabelBase ) as GameObject;
                labelImage.name = string.Format("DecoLabel{0:D4}", count); 
                labelImage.transform.parent = decoLabelRoot.transform;
                labelImage.transform.localScale    = new Vector3(1, 1, 1);
                // Consecutive labels are labelWidth plus labelInterval apart.
                labelImage.transform.localPosition = new Vector3(beginPosX + count * (labelInterval + labelWidth), y.y, 0);
                labelImage.SetActive(true);

                UITexture uiTexture = GameUtility.FindChildComponent<UITexture>(targetImage, "Background");
                BannerObjectController objectController = GameUtility.GetComponent<BannerObjectController>(targetImage);
                // Each banner's click handler gets its Banner data and the shared request it
                // forwards to popups.
                objectController.Banner = eventItem;
                objectController.SetRequest(apiRequest);

                string loadURL = string.Format("{0}", GameUtility.CreateFilePath(eventItem.fileName));
                uiTextureList[count] = uiTexture;

                AvatarUtility.LoadItem loadItem = new AvatarUtility.LoadItem(){
                    imageURL=loadURL,
                    texture=uiTexture,
                };
                loadList.Add(loadItem);

                // Centering the first banner right away highlights label 0 and stores currentIndex
                // 0 before any texture has arrived.
                if ( count == 0){
                    onCenter(targetImage);
                }
            }

            // Textures are filled in asynchronously by this coroutine after the method returns.
            StartCoroutine( AvatarUtility.LoadImage(loadList, uiTextureList, null, false) );

            // Destroy only takes effect later in the frame, so the templates are unparented first
            // to take them out of the hierarchy at once.
            bannerBase.transform.parent = null;
            decoLabelBase.transform.parent = null;
            Destroy(bannerBase);
            Destroy(decoLabelBase);

            grid.Reposition();
            moveTimer = Time.time;
        }
    }
    // ===========================================================

    public void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture){
    }
}
