/*
 * A horizontal scroll view that rebuilds its grid from an array of closet entries: a sort header
 * first, then one ClosetItemUI thumbnail per entry, each with its image loaded asynchronously.
 * Cells are indexed by item id, and the header and empty-state text are toggled by how many cells
 * were built. While dragging, Update turns the scroll position into a cell index.
 */
using UnityEngine;
using System.Collections.Generic;
public class ClosetScrollUI : UIScrollView {
    [SerializeField] private GameObject thumbnailPrefab;
    [SerializeField] private UIGrid grid;
    [SerializeField] private GameObject avatarSort;
    [SerializeField] private GameObject noText;

    public struct Item {
        public string imagePath;
        public bool isSelected;
        public HouseAvatar.Closet item;
        public int totalNum;
        public int num;
        public HouseAvataClosetItem info;
    }

    private struct Range {
        public int min;
        public int max;
    }
    private Range shownIndex;
    private Dictionary<int, ClosetItemUI> itemList = new Dictionary<int, ClosetItemUI>();

    protected override void Start () {
        base.Start();
        onDragStarted = OnDragStarted;
        onDragFinished = OnDragFinished;
    }

    void Update () {
        if (!isDragging) {
            return;
        }

        // ドラッグ中
        Vector3 pos = transform.localPosition;
        // Example: with cellWidth 100 and pos.x 0, (-50 - 0 + 240) / 100 = 1.9, floored to 1.
        int centerIndex = Mathf.FloorToInt(((grid.cellWidth * -0.5f) - pos.x + 240) / (grid.cellWidth));
        if (shownIndex.min != centerIndex) {
            shownIndex.min = centerIndex;
        }
    }

    void OnDragStarted() {
    }

    void OnDragFinished () {
    }

    public void AddItems(Item[] items, ClosetItemUI.OnClickAvatarInfoBtnDelegate clickAvatarInfo) {

        itemList.Clear ();

        foreach (Transform child in grid.GetChildList()) {
            // DestroyImmediate removes old cells at once, so the Reposition at the end lays out
            // only the new children.
            DestroyImmediate (child.gameObject);
        }

        GameObject avatarSortObj = GameUtility.GameInstantiate(avatarSort);
        avatarSortObj.name = "avatarSort";
        Transform target = avatarSortObj.transform;
        grid.AddChild(target);
        target.localScale = Vector3.one;
        target.localRotation = Quaternion.identity;

        foreach (Item item in items) {
            GameObject obj = GameObject.Instantiate(thumbnailPrefab) as GameObject;
            obj.SetActive(true);
            Transform target2 = obj.transform;
            grid.AddChild(target2);
            target2.localScale = Vector3.one;
            target2.localRotation = Quaternion.identity;

            ClosetItemUI closet = obj.GetComponent< ClosetItemUI >();
            if (closet) {
                closet.ClosetItem = item.item;
                closet.Selected = item.isSelected;
                closet.UiNumIcon = (item.totalNum > 1) ? true : false;
                closet.NumText = (item.totalNum > 1) ? item.num.ToString() : "";
                closet.OnClickInfoEvent += clickAvatarInfo;
                // Set after the other fields because its setter hooks the cell's use-count
                // callback; the initial count shown comes from item.num, not from the info.
                closet.AvatarInfo = item.info;
                // Dictionary.Add throws if two entries share an ItemId.
                itemList.Add(item.info.ItemId, closet);

	            string url = HouseAvatarManager.GetLayerImageUrl(item.info.ItemId, HouseAvatarManager.ImageType.Thumb);
	            List<AvatarUtility.LoadItem> infos = new List<AvatarUtility.LoadItem>();
	            infos.Add(
		            new AvatarUtility.LoadItem() {
			            imageURL = url,
			            texture = closet.Item
		            }
	            );
	            // The image is cached under Application.persistentDataPath + "/house/" and fills
	            // in when the coroutine finishes, after AddItems has returned.
	            StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", infos, new UITexture[]{closet.Item}, null, false) );
            }
        }
        // Only cells that had a ClosetItemUI are counted, so the header appears only when at least
        // one was built.
        avatarSortObj.SetActive(itemList.Count > 0);
        noText.SetActive(itemList.Count <= 0); 
        grid.Reposition ();
        ResetPosition();
    }
}
