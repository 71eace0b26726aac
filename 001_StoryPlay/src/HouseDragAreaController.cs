/*
 * Indexes the direct children of the Interior and Exterior roots by GameObject name and relays
 * every HouseDragArea event below them as its own events. Start must run before any lookup,
 * because it fills both dictionaries, subscribes to the areas and hides both roots. Lookups use
 * layer.ToString(), so slot names must equal layer names. SetTexture and SetItemTexture assign
 * avatar info, the ReSetItem methods clear it, and SetActiveDropArea shows only the slots of one
 * area while dimming the panel. DisplayMode decides which root is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseDragAreaController : MonoBehaviour
{
    public enum Mode
    {
        None,
        Interior,
        Exterior
    }

    public delegate void OnClickDelegate(HouseAvatarInfo info);

    public delegate void OnDragStartDelegate(HouseAvatarInfo info);

    public delegate void OnDragEndDelegate(HouseAvatarInfo info);

    public delegate void OnDropDelegate(HouseDragArea dropFrom, HouseDragArea areaTo);

    public GameObject Interior;

    public GameObject Exterior;

    /// <summary>
    /// Keys are child GameObject names; Dictionary.Add throws ArgumentException if two children
    /// share a name.
    /// </summary>
    private Dictionary<string, GameObject> InteriorList = new Dictionary<string, GameObject>();

    private Dictionary<string, GameObject> ExteriorList = new Dictionary<string, GameObject>();

    private UIPanel dragPanel;

    private HouseDragAreaController.Mode displayMode;

    public event HouseDragAreaController.OnClickDelegate OnClickEvent;

    public event HouseDragAreaController.OnDragStartDelegate OnDragStartEvent;

    public event HouseDragAreaController.OnDragEndDelegate OnDragEndEvent;

    public event HouseDragAreaController.OnDropDelegate OnDropEvent;

    /// <summary>
    /// Setting a mode activates at most one root: Interior shows only Interior, Exterior shows only
    /// Exterior, and None hides both.
    /// </summary>
    public HouseDragAreaController.Mode DisplayMode
    {
        get
        {
            return this.displayMode;
        }
        set
        {
            this.displayMode = value;
            this.Interior.SetActive(value == HouseDragAreaController.Mode.Interior);
            this.Exterior.SetActive(value == HouseDragAreaController.Mode.Exterior);
        }
    }

    public void Start()
    {
        // By default GetComponentsInChildren returns only components on active objects, so areas
        // that are inactive at this point get no event subscriptions.
        HouseDragArea[] componentsInChildren = this.Interior.GetComponentsInChildren<HouseDragArea>();
        HouseDragArea[] componentsInChildren2 = this.Exterior.GetComponentsInChildren<HouseDragArea>();
        int childCount;
        childCount = this.Interior.transform.childCount;
        // Only direct children are indexed, while the event subscriptions below also cover deeper
        // descendants.
        for (int i = 0; i < childCount; i++)
        {
            Transform child = this.Interior.transform.GetChild(i);
            if (child)
            {
                GameObject gameObject = child.gameObject;
                this.InteriorList.Add(gameObject.name, gameObject);
            }
        }
        childCount = this.Exterior.transform.childCount;
        for (int j = 0; j < childCount; j++)
        {
            Transform child2 = this.Exterior.transform.GetChild(j);
            if (child2)
            {
                GameObject gameObject2 = child2.gameObject;
                this.ExteriorList.Add(gameObject2.name, gameObject2);
            }
        }
        foreach (HouseDragArea el in componentsInChildren)
        {
            el.OnClickEvent += this.OnClickCallBack;
            el.OnDragStartEvent += this.OnDragStartCallBack;
            el.OnDragEndEvent += this.OnDragEndCallBack;
            el.OnDropEvent += this.OnDropCallBack;
        }
        foreach (HouseDragArea el2 in componentsInChildren2)
        {
            el2.OnClickEvent += this.OnClickCallBack;
            el2.OnDragStartEvent += this.OnDragStartCallBack;
            el2.OnDragEndEvent += this.OnDragEndCallBack;
            el2.OnDropEvent += this.OnDropCallBack;
        }
        // SetActiveDropArea reads dragPanel, so it expects a UIPanel on this same object.
        this.dragPanel = base.GetComponent<UIPanel>();
        this.DisplayMode = HouseDragAreaController.Mode.None;
    }

    /// <summary>
    /// Clears the closet item, not the avatar info, of the layer's slot. Single layers return
    /// early, and any other layer must have a matching child, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public void ReSetItem(HouseLayerInfo.Layer layer)
    {
        if (HouseLayerInfo.IsSingleLayer(layer))
        {
            return;
        }
        HouseLayerInfo.Location location = HouseLayerInfo.GetLocation(layer);
        if (location == HouseLayerInfo.Location.Inside)
        {
            HouseDragArea component = this.InteriorList[layer.ToString()].GetComponent<HouseDragArea>();
            component.SetItem(null);
        }
        else
        {
            HouseDragArea component2 = this.ExteriorList[layer.ToString()].GetComponent<HouseDragArea>();
            component2.SetItem(null);
        }
    }

    public void SetTexture()
    {
        // Walks every layer. It skips entries whose ItemId or ClosetId is 0 and base layers, and
        // places each remaining info in the interior or exterior slot by its location.
        foreach (HouseLayerInfo.Layer layer in System.Enum.GetValues(typeof(HouseLayerInfo.Layer)))
        {
            HouseAvatarInfo houseAvatarInfo = HouseAvatarLayerItemManager.I.GetHouseAvatarInfo(layer);
            if (houseAvatarInfo.ItemId != 0 && houseAvatarInfo.ClosetId != 0)
            {
                if (!HouseLayerInfo.IsBaseLayer(houseAvatarInfo.HouseLayer))
                {
                    HouseLayerInfo.Location location = HouseLayerInfo.GetLocation(houseAvatarInfo.HouseLayer);
                    if (location == HouseLayerInfo.Location.Inside)
                    {
                        HouseDragArea component = this.InteriorList[houseAvatarInfo.HouseLayer.ToString()].GetComponent<HouseDragArea>();
                        // A slot object without a HouseDragArea fails verification and that layer
                        // is skipped.
                        if (!Utility.VERIFY(component != null))
                        {
                            continue;
                        }
                        component.AvatarItem = houseAvatarInfo;
                    }
                    else
                    {
                        HouseDragArea component2 = this.ExteriorList[houseAvatarInfo.HouseLayer.ToString()].GetComponent<HouseDragArea>();
                        if (!Utility.VERIFY(component2 != null))
                        {
                            continue;
                        }
                        component2.AvatarItem = houseAvatarInfo;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Base layers are not filtered out, so the layer must still have a child of that name in the
    /// chosen dictionary, or the lookup throws.
    /// </summary>
    public void SetItemTexture(HouseAvatarInfo info)
    {
        HouseLayerInfo.Location location = HouseLayerInfo.GetLocation(info.HouseLayer);
        if (location == HouseLayerInfo.Location.Inside)
        {
            HouseDragArea component = this.InteriorList[info.HouseLayer.ToString()].GetComponent<HouseDragArea>();
            if (component != null)
            {
                component.AvatarItem = info;
            }
        }
        else
        {
            HouseDragArea component2 = this.ExteriorList[info.HouseLayer.ToString()].GetComponent<HouseDragArea>();
            if (component2 != null)
            {
                component2.AvatarItem = info;
            }
        }
    }

    /// <summary>
    /// Clears the avatar info of one slot; base layers are skipped and have no slot lookup.
    /// </summary>
    public void ReSetItem(HouseAvatarInfo info)
    {
        if (HouseLayerInfo.IsBaseLayer(info.HouseLayer))
        {
            return;
        }
        HouseLayerInfo.Location location = HouseLayerInfo.GetLocation(info.HouseLayer);
        if (location == HouseLayerInfo.Location.Inside)
        {
            HouseDragArea component = this.InteriorList[info.HouseLayer.ToString()].GetComponent<HouseDragArea>();
            component.AvatarItem = null;
        }
        else
        {
            HouseDragArea component2 = this.ExteriorList[info.HouseLayer.ToString()].GetComponent<HouseDragArea>();
            component2.AvatarItem = null;
        }
    }

    /// <summary>
    /// Clears the avatar info of every indexed slot in both roots; stored closet items stay as they
    /// are.
    /// </summary>
    public void ReSetItemAll()
    {
        Dictionary<string, GameObject>.ValueCollection.Enumerator enumerator = this.InteriorList.Values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                GameObject current = enumerator.Current;
                HouseDragArea component = current.GetComponent<HouseDragArea>();
                if (component != null)
                {
                    component.AvatarItem = null;
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        Dictionary<string, GameObject>.ValueCollection.Enumerator enumerator2 = this.ExteriorList.Values.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                GameObject current2 = enumerator2.Current;
                HouseDragArea component2 = current2.GetComponent<HouseDragArea>();
                if (component2 != null)
                {
                    component2.AvatarItem = null;
                }
            }
        }
        finally
        {
            enumerator2.Dispose();
        }
    }

    /// <summary>
    /// The four callbacks only re-raise area events, so subscribers never need to attach to each
    /// HouseDragArea themselves.
    /// </summary>
    public void OnClickCallBack(HouseAvatarInfo info)
    {
        if (this.OnClickEvent != null)
        {
            this.OnClickEvent(info);
        }
    }

    public void OnDragStartCallBack(HouseAvatarInfo info)
    {
        if (this.OnDragStartEvent != null)
        {
            this.OnDragStartEvent(info);
        }
    }

    public void OnDragEndCallBack(HouseAvatarInfo info)
    {
        if (this.OnDragEndEvent != null)
        {
            this.OnDragEndEvent(info);
        }
    }

    public void OnDropCallBack(HouseDragArea dropFrom, HouseDragArea areaTo)
    {
        if (this.OnDropEvent != null)
        {
            this.OnDropEvent(dropFrom, areaTo);
        }
    }

    /// <summary>
    /// Returns when no root is shown. Otherwise it first hides every slot, sets panel alpha to 1
    /// when activating or 0.1 when deactivating, then toggles only the area's layers in the shown
    /// root. For example, active=true hides all slots, sets alpha 1 and shows the area's slots.
    /// Layers without a slot are skipped by TryGetValue.
    /// </summary>
    public void SetActiveDropArea(HouseLayerInfo.Area areaId, bool active)
    {
        if (this.DisplayMode == HouseDragAreaController.Mode.None)
        {
            return;
        }
        this.SetActiveDropArea(false);
        this.dragPanel.alpha = ((!active) ? 0.1f : 1f);
        foreach (HouseLayerInfo.Layer layer in HouseLayerInfo.AreaIDtoLayers(areaId))
        {
            if (this.DisplayMode == HouseDragAreaController.Mode.Interior)
            {
                GameObject gameObject;
                if (this.InteriorList.TryGetValue(layer.ToString(), out gameObject))
                {
                    gameObject.SetActive(active);
                }
            }
            else if (this.DisplayMode == HouseDragAreaController.Mode.Exterior)
            {
                GameObject gameObject2;
                if (this.ExteriorList.TryGetValue(layer.ToString(), out gameObject2))
                {
                    gameObject2.SetActive(active);
                }
            }
        }
    }

    /// <summary>
    /// Toggles every slot in both roots, whatever the mode. Alpha changes only on activation, so
    /// passing false leaves the current alpha.
    /// </summary>
    public void SetActiveDropArea(bool active)
    {
        Dictionary<string, GameObject>.KeyCollection.Enumerator enumerator = this.InteriorList.Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                this.InteriorList[current].SetActive(active);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        Dictionary<string, GameObject>.KeyCollection.Enumerator enumerator2 = this.ExteriorList.Keys.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                string current2 = enumerator2.Current;
                this.ExteriorList[current2].SetActive(active);
            }
        }
        finally
        {
            enumerator2.Dispose();
        }
        if (active)
        {
            this.dragPanel.alpha = 0.1f;
        }
    }
}
