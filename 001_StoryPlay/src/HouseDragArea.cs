/// <summary>
/// Represents one drag-and-drop slot of the house screen, tied to a house layer parsed from its own
/// GameObject name when Start runs. Press, drag and release messages become click, drag-start and
/// drag-end events that carry the assigned avatar info, and are ignored while no info is assigned.
/// OnPress(true) arms the Press status and the first OnDrag clears it, so drag-start fires at most
/// once per press. Dropping another HouseDragArea onto this one raises OnDropEvent with both areas.
/// A closet item is stored separately through SetItem and GetItem.
/// </summary>
public class HouseDragArea : UnityEngine.MonoBehaviour
{
    public enum EItemStatus
    {
        None,
        Press
    }

    public delegate void OnClickDelegate(HouseAvatarInfo info);

    public delegate void OnDragStartDelegate(HouseAvatarInfo info);

    public delegate void OnDragEndDelegate(HouseAvatarInfo info);

    public delegate void OnDropDelegate(HouseDragArea dropFrom, HouseDragArea areaTo);

    public event HouseDragArea.OnClickDelegate OnClickEvent;

    public event HouseDragArea.OnDragStartDelegate OnDragStartEvent;

    public event HouseDragArea.OnDragEndDelegate OnDragEndEvent;

    public event HouseDragArea.OnDropDelegate OnDropEvent;

    public HouseAvatarInfo AvatarItem
    {
        get
        {
            return this.info;
        }
        set
        {
            this.info = value;
        }
    }

    public HouseLayerInfo.Layer AvatarLayer
    {
        get
        {
            return this.areaLayer;
        }
    }

    public void SetItem(HouseAvatar.Closet item)
    {
        this.closetItem = item;
    }

    public HouseAvatar.Closet GetItem()
    {
        return this.closetItem;
    }

    public void SetLayer()
    {
        try
        {
            // The GameObject name must parse as a Layer member (a member name, which is
            // case-sensitive here, or a numeric string); otherwise Enum.Parse throws
            // ArgumentException, the assertion fires and areaLayer keeps its previous value, which
            // is the enum default before any successful parse.
            this.areaLayer = (HouseLayerInfo.Layer)System.Enum.Parse(typeof(HouseLayerInfo.Layer), base.gameObject.name);
        }
        catch (System.ArgumentException)
        {
            Utility.ASSERT(false);
        }
    }

    /// <summary>
    /// Returns null when obj is null or when this area already holds a closet item; otherwise it
    /// prefers the item on a ClosetItemUI and falls back to the item stored on another
    /// HouseDragArea.
    /// </summary>
    public HouseAvatar.Closet GetClosetItem(UnityEngine.GameObject obj)
    {
        if (obj == null || this.closetItem != null)
        {
            return null;
        }
        ClosetItemUI component = obj.GetComponent<ClosetItemUI>();
        if (component == null || component.ClosetItem == null)
        {
            HouseDragArea component2 = obj.GetComponent<HouseDragArea>();
            if (component2 != null)
            {
                return component2.GetItem();
            }
            return null;
        }
        else
        {
            return component.ClosetItem;
        }
    }

    public void Start()
    {
        this.SetLayer();
    }

    /// <summary>
    /// Only drops whose source carries a HouseDragArea are forwarded; drops from any other object
    /// are ignored here.
    /// </summary>
    public void OnDrop(UnityEngine.GameObject dropObject)
    {
        if (dropObject == null)
        {
            return;
        }
        HouseDragArea component = dropObject.GetComponent<HouseDragArea>();
        if (component != null && this.OnDropEvent != null)
        {
            this.OnDropEvent(component, this);
        }
    }

    public void OnPress(bool isDown)
    {
        if (this.AvatarItem == null)
        {
            return;
        }
        if (isDown)
        {
            this.eStatus = HouseDragArea.EItemStatus.Press;
            this.move = UnityEngine.Vector2.zero;
        }
        else
        {
            // A release always raises drag-end while info is assigned, even when no drag followed
            // the press.
            this.eStatus = HouseDragArea.EItemStatus.None;
            if (this.OnDragEndEvent != null)
            {
                this.OnDragEndEvent(this.AvatarItem);
            }
        }
    }

    public void OnDrag(UnityEngine.Vector2 vec)
    {
        if (this.AvatarItem == null)
        {
            return;
        }
        if (this.eStatus == HouseDragArea.EItemStatus.Press)
        {
            this.move += vec;
            // Clearing Press here keeps later OnDrag calls of the same press from raising
            // drag-start again.
            this.eStatus = HouseDragArea.EItemStatus.None;
            if (this.OnDragStartEvent != null)
            {
                this.OnDragStartEvent(this.AvatarItem);
            }
        }
    }

    public void OnClick()
    {
        if (this.AvatarItem != null)
        {
            if (this.OnClickEvent != null)
            {
                this.OnClickEvent(this.info);
            }
        }
    }

    private HouseAvatar.Closet closetItem;

    private HouseAvatarInfo info;

    private HouseLayerInfo.Layer areaLayer;

    private UnityEngine.Vector2 move = UnityEngine.Vector2.zero;

    private HouseDragArea.EItemStatus eStatus;
}
