/*
 * Keeps an inspector-set array of button objects with string keys and shows or hides them by index
 * or by key, switching each object's active state and its BoxCollider together. A key lookup takes
 * the first entry whose key matches and whose object is present. Lookups that find nothing return
 * null or false.
 */
using UnityEngine;

public class Fes1stMyPageButtonSelector : MonoBehaviour
{
    [System.Serializable]
    public class UIButtonObject
    {
        public GameObject gameObject;
        public string key;
    }

    public UIButtonObject[] buttonList;

    public int GetCount()
    {
        return buttonList.Length;
    }

    public GameObject GetGameObject(int index)
    {
        if (index < GetCount() && buttonList[index].gameObject!=null)
        {
            return buttonList[index].gameObject;
        }
        return null;
    }

    public GameObject GetGameObject(string key)
    {
        for (int i = 0; i < GetCount(); ++i)
        {
            if (buttonList[i].key == key && buttonList[i].gameObject != null)
            {
                return buttonList[i].gameObject;
            }
        }
        return null;
    }

    public bool SetActive(int index)
    {
        return SetFlag(index, true);
    }

    public bool SetActive(string key)
    {
        return SetFlag(key, true);
    }

    public void SetAllActive()
    {
        for (int i = 0; i < GetCount(); ++i)
        {
            SetFlag(i, true);
        }
    }

    public bool SetDeActive(int index)
    {
        return SetFlag(index, false);
    }

    public bool SetDeActive(string key)
    {
        return SetFlag(key, false);
    }

    public void SetAllDeActive()
    {
        for (int i = 0; i < GetCount(); ++i)
        {
            SetFlag(i, false);
        }
    }

    private bool SetFlag(int index, bool active)
    {
        if (index < GetCount())
        {
            GameObject gameObject = buttonList[index].gameObject;
            // Unity's bool conversion is false for null or destroyed objects, so missing entries
            // report false instead of being toggled.
            if (gameObject)
            {
                gameObject.SetActive(active);
                SetColliderFlag(gameObject, active);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entries with a matching key but no live object are passed over, so a later entry with the
    /// same key can still be switched.
    /// </summary>
    private bool SetFlag(string key, bool active)
    {
        for (int i = 0; i < GetCount(); ++i)
        {
            if (buttonList[i].key == key)
            {
                GameObject gameObject = buttonList[i].gameObject;
                if (gameObject)
                {
                    gameObject.SetActive(active);
                    SetColliderFlag(gameObject, active);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the collider's enabled state in step with the object's active state; objects without a
    /// BoxCollider are only shown or hidden.
    /// </summary>
    private void SetColliderFlag(GameObject gameObject, bool enable)
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        if (collider)
        {
            collider.enabled = enable;
        }
    }

}
