/*
 * Builds an auto-rotating banner carousel from server JSON. SetBannerData drops entries with a
 * repeated file name, clones one banner per entry into an NGUI grid and one indicator label per
 * banner into a centered row, and starts a texture download for each banner. Once moveTime seconds
 * have passed since moveTimer, Update advances currentIndex and centers the matching child. The
 * UICenterOnChild callback onCenter then reads the index back from the child's name, highlights
 * the matching label black and restarts the timer. Banners and labels are paired only by the
 * shared four-digit suffix in their names, so Banner0002 goes with DecoLabel0002.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Fes1stMyPageBanner : MonoBehaviour
{
    [SerializeField]
    private GameObject bannerRoot;

    [SerializeField]
    private GameObject decoLabelRoot;

    [SerializeField]
    private GameObject gridObject;

    [SerializeField]
    private GameObject bannerBase;

    [SerializeField]
    private GameObject decoLabelBase;

    [SerializeField]
    private GameObject background;

    /// <summary>
    /// Horizontal gap between indicator labels, in the same local units as labelWidth.
    /// </summary>
    [SerializeField]
    private int labelInterval;

    /// <summary>
    /// Seconds a banner stays centered before Update moves on to the next one.
    /// </summary>
    [SerializeField]
    private float moveTime;

    private UIGrid grid;
    private int panelWidth;
    private int labelWidth;
    private UICenterOnChild center;
    private int currentIndex;
    private int totalBanner;
    /// <summary>
    /// Time.time at which the current banner was last centered or the timer was last restarted.
    /// </summary>
    private float moveTimer;
    private GameObject downloadObject;

    private BannerDownLoader bannerDownLoader;

    private List<Banner> list = new List<Banner>();
    /// <summary>
    /// File names already in list, used to reject repeated entries.
    /// </summary>
    private List<string> nameList = new List<string>();

    void Awake()
    {
        UIPanel panel = bannerRoot.GetComponent<UIPanel>();
        panelWidth = (int)panel.width;

        UISprite decoLabel = decoLabelBase.GetComponent<UISprite>();
        labelWidth = decoLabel.width;

        grid = gridObject.GetComponent<UIGrid>();

        center = gridObject.GetComponent<UICenterOnChild>();
        // Hooking the callback means every centering the grid reports, whether started by Update
        // or by anything else, sets currentIndex, the label highlight and the timer in one place.
        center.onCenter = onCenter;

        // The downloader lives on a separate root object, so it is not deactivated when this
        // object is hidden a few lines below.
        downloadObject =  new GameObject();
        downloadObject.name = "BannerDownloadObject";
        bannerDownLoader = downloadObject.AddComponent<BannerDownLoader>();
        bannerDownLoader.loadCallBack += OnLoadCallBack;

        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer is restarted only in onCenter, ResetTimer and SetBannerData, so this block
        // repeats each frame until one of them runs.
        if ((Time.time - moveTimer) > moveTime)
        {
            currentIndex++;
            if (currentIndex >= totalBanner)
            {
                currentIndex = 0;
            }
            // Names carry a four-digit zero-padded index, so 3 gives Banner0003, matching the
            // names set in SetBannerData. With no banners the index wraps to 0 and the lookup
            // finds nothing.
            string key = string.Format("Banner{0:D4}", currentIndex);
            Transform targetTransform = gridObject.transform.FindChild(key);
            if (targetTransform != null && targetTransform.gameObject != null)
            {
                center.CenterOn(targetTransform);
            }
        }
    }

    public void onCenter(GameObject gameObject)
    {
        if (gameObject != null)
        {
            string name = gameObject.name;
            // Takes the last four characters as the index, so Banner0003 gives 0003 and
            // currentIndex 3. TryParse writes currentIndex directly, so a failed parse leaves it
            // at 0.
            string num = name.Substring(name.Length - 4);
            if (int.TryParse(num, out currentIndex))
            {
                GameObject obj = decoLabelRoot.transform.FindChild("DecoLabel" + num).gameObject;
                if( obj != null )
                {
                    // All labels go white first, so only the centered banner's label ends up
                    // black.
                    ResetColor();
                    SetColor(obj, Color.black);
                }
                moveTimer = Time.time;
            }
        }
    }

    public void ResetTimer()
    {
        Debug.Log("test");
        moveTimer = Time.time;
    }

    public void ResetColor()
    {
        int count = decoLabelRoot.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            GameObject obj = decoLabelRoot.transform.GetChild(i).gameObject;
            SetColor(obj, Color.white);
        }
    }

    public void SetColor(GameObject gameObject, Color color)
    {
        if (gameObject != null)
        {
            UISprite sprite = gameObject.GetComponent<UISprite>();
            Utility.ASSERT(sprite != null);
            sprite.color = color;
        }
    }

    /// <summary>
    /// The List indexer throws ArgumentOutOfRangeException for a negative or too large index, and
    /// that is turned into an assert and a null return.
    /// </summary>
    public Banner GetBanner(int index)
    {

        try
        {
            return list[index];
        }
        catch (System.ArgumentOutOfRangeException exception)
        {
            Utility.ASSERT_MESS(false, exception.Message);
        }
        return null;
    }

    public void SetBannerData(JsonData data)
    {
        // Expects an object with an integer count and a data array holding at least count entries,
        // each with transit_type, banner_file_name and url.
        int count = (int)data["count"];
        data = data["data"];
        for (int i = 0; i < count; i++)
        {
            Banner banner = new Banner();
            int type = int.Parse(data[i]["transit_type"].ToString());
            // transit_type is cast to Banner.ETransitType, and the check only asserts that it is
            // below 5.
            Utility.ASSERT(type < 5);
            banner.eTransitType = (Banner.ETransitType)type;
            banner.fileName = data[i]["banner_file_name"].ToString();
            banner.url = data[i]["url"].ToString();

            // Entries with a repeated file name are skipped, so list can be shorter than count,
            // and totalBanner follows the length of list.
            if (!nameList.Contains(banner.fileName))
            {
                list.Add(banner);
                nameList.Add(banner.fileName);
            }
        }

        this.gameObject.SetActive(true);
        background.SetActive(false);
        currentIndex = 0;
        totalBanner = list.Count;

        if (totalBanner > 0 && bannerBase != null && decoLabelBase != null)
        {
            Vector3 pos = decoLabelBase.transform.localPosition;
            // Starts from the panel center, moves left by half the row's total width (labels plus
            // gaps), then right by half a label, so the value is the first label's center. With
            // panelWidth 600, labelWidth 20, labelInterval 10 and three banners this gives 300 -
            // 40 + 10 = 270, so the labels sit at 270, 300 and 330, centered on 300.
            int defaultX = (int)(panelWidth * 0.5f);
            defaultX -= (int)((labelWidth * totalBanner + labelInterval * (totalBanner - 1)) * 0.5f);
            defaultX += (int)(labelWidth * 0.5f);

            for (int i = 0; i < totalBanner; i++)
            { 
                Banner banner = GetBanner(i);
                // Each clone is parented to the grid and then given zero position and unit scale,
                // because setting transform.parent keeps the world position and can leave an
                // arbitrary local offset and scale.
                GameObject banneObject = Object.Instantiate(bannerBase) as GameObject;
                banneObject.name = string.Format("Banner{0:D4}", i);
                banneObject.transform.parent = gridObject.transform;
                banneObject.transform.localPosition = new Vector3(0, 0, 0);
                banneObject.transform.localScale = new Vector3(1f, 1f, 1f);
                banneObject.SetActive(true);

                GameObject labelObject = Object.Instantiate(decoLabelBase) as GameObject;
                labelObject.name = string.Format("DecoLabel{0:D4}", i);
                labelObject.transform.parent = decoLabelRoot.transform;
                labelObject.transform.localScale = new Vector3(1f, 1f, 1f);
                labelObject.transform.localPosition = new Vector3(defaultX + (labelInterval + labelWidth) * i, pos.y, 0);
                labelObject.SetActive(true);

                UITexture texture = GameUtility.FindChildComponent<UITexture>(banneObject, "Background");
                BannerObjectController controller = GameUtility.GetComponent<BannerObjectController>(banneObject);
                controller.Banner = banner;

                // Starts the download of this banner's file into the clone's Background UITexture.
                bannerDownLoader.GetBannerTexture(texture, banner.fileName, banneObject);

                // The first banner is marked as centered at once, so label 0 is highlighted and
                // currentIndex and moveTimer are set before any grid callback fires.
                if (i == 0)
                {
                    onCenter(banneObject);
                }
            }

            // Templates are unparented before Destroy because Destroy only takes effect at the end
            // of the frame; without this, grid.Reposition and the childCount in ResetColor would
            // still count them. Once the templates are destroyed, the null checks above skip this
            // block on any later call.
            bannerBase.transform.parent = null;
            decoLabelBase.transform.parent = null;

            Object.Destroy(bannerBase);
            Object.Destroy(decoLabelBase);

            grid.Reposition();
            moveTimer = Time.time;
        }

    }

    public void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture)
    {
 
    }
}
