/*
 * Test scene controller. Start sets the user to id 2 in SaveData, UserManager and
 * UserStatusManager before the base start, and a cube spins each frame. The button handlers send a
 * house put-on request or clear the local cache. Changing imageURL in the inspector triggers
 * OnValidate, which downloads that image and shows it on the first UITexture found.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SampleController : SceneController
{
    public Transform cube;
    public string imageURL = string.Empty;

    #region Unity
    void OnValidate()
    {
        StartCoroutine(loadImage());
    }

    protected override void Start()
    {
        SaveData.I.SetUserId(2);
        UserManager.I.Me.Id = 2;
        UserStatusManager.I.AddUserStatus(2);

        base.Start();

        ResetPanelDepthInScene();
    }
    #endregion

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();
    }

    protected override void Update()
    {
        if (cube)
        {
            // Rotate takes degrees, and 180/π · Δt · π/2 reduces to 90 · Δt, so the cube turns 90
            // degrees per second.
            cube.Rotate(Vector3.up, 180f / Mathf.PI * Time.deltaTime * Mathf.PI / 2f);
        }
    }

    #region Button
    public void Puton()
    {
        HouseLayerInfo.Layer[] putonPartsId =
            {
                HouseLayerInfo.Layer.f2b,
                HouseLayerInfo.Layer.sf1,
                HouseLayerInfo.Layer.w5b,
                HouseLayerInfo.Layer.w1b,
                HouseLayerInfo.Layer.mf10a,
                HouseLayerInfo.Layer.f1a,
                HouseLayerInfo.Layer.f1b,
                HouseLayerInfo.Layer.InWall,
                HouseLayerInfo.Layer.Roof,
                HouseLayerInfo.Layer.OutWall,
                HouseLayerInfo.Layer.OutMainFloor,
                HouseLayerInfo.Layer.InMainFloor,
                HouseLayerInfo.Layer.BackGround
            };
        // The item ids pair with putonPartsId by position, 13 of each, and the third argument is
        // 13 zeros. Both requests are queued before SendRequests sends them.
        HouseAvatarManager.RequestItemPuton(apiRequest, new int[]
        {
            67,  68,  69,  70,  71,  72,  73,  74,  75,  76,  77,  78,  80
        }, putonPartsId.ToList().ConvertAll((HouseLayerInfo.Layer l) => { return (int)l; }).ToArray(), new int[13]);
        HouseAvatarManager.RequestItems(apiRequest, UserManager.I.Me.Id);
        StartCoroutine(apiRequest.SendRequests());
    }

    public void Putoff()
    {
    }

    public void CacheClear()
    {
        LocalFile2.DeleteAll();
    }
    #endregion

    /// <summary>
    /// The image is downloaded to a temporary path and then read into tex. It is shown only if the
    /// read ends with a non-null Current.
    /// </summary>
    IEnumerator loadImage()
    {
        LocalFile2.DeleteAllTemporary();
        Downloader dd = new Downloader();
        string path = Application.temporaryCachePath + "/test/tmp.img";
        yield return StartCoroutine(dd.StartDownload(imageURL, path, 1f, 1));
        if (dd.Status == Downloader.Result.OK)
        {
            Texture2D tex = new Texture2D(0, 0);

            var load = LocalFile2.ReadTexture(path, tex);
            while (load.MoveNext()) yield return load.Current;

            if (load.Current != null)
            {
                FindObjectOfType<UITexture>().mainTexture = tex;
            }
        }
    }

    IEnumerator AsyncWrite()
    {
        yield break;
    }
}
