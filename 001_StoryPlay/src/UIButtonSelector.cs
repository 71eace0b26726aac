/*
 * Looks up buttons from an inspector-set list by index or by string key, and shows or hides them.
 * Turning a button on or off sets both its GameObject active state and its BoxCollider. Methods
 * that return bool report whether a non-null object was found.
 */
using UnityEngine;

public class UIButtonSelector : MonoBehaviour {

  /// <summary>
  /// Serializable so each key and object pair can be edited in the inspector.
  /// </summary>
  [System.Serializable]
  public class UIButtonObject
  {
    public GameObject gameObject;
    public string key;
  };

  [SerializeField]
  public UIButtonObject[] buttonList;

  public int GetCount()
  {
    return buttonList.Length;
  }

  public GameObject GetGameObject(int index)
  {
    if(index >= 0 && index < GetCount() && buttonList[index].gameObject != null)
    {
     return buttonList[index].gameObject;
    }

    return null;
  }

  public GameObject GetGameObject(string key)
  {
    int num = GetCount();
    for(int i = 0; i < num; ++i)
    {
      // Returns the first entry whose key matches and whose object is set; a later duplicate key
      // is reached only if earlier ones have no object.
      if(buttonList[i].key == key && buttonList[i].gameObject != null)
      {
        return buttonList[i].gameObject;
      }
    }

    return null;
  }

  /* 有効状態に設定 */
  public bool SetActive(int index)
  {
    return SetFlag(index, true);
  }
  
  public bool SetActive(string key)
  {
    return SetFlag(key, true);
  }
  
  /// <summary>
  /// Failures on unset entries are ignored.
  /// </summary>
  public void SetAllActive()
  {
    int num = GetCount();
    for(int i = 0; i < num; ++i)
    {
      SetFlag(i, true);
    }
  }

  /* 無効状態に設定 */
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
    int num = GetCount();
    for(int i = 0; i < num; ++i)
    {
      SetFlag(i, false);
    }
  }

  /* それぞれのボタンの状態を設定 */
  bool SetFlag(int index, bool active)
  {
    if(index >= 0 && index < GetCount())
    {
      var buttonObj = buttonList[index].gameObject;
      
      if(buttonObj)
      {
        buttonObj.SetActive(active);
        SetColliderFlag(buttonObj, active);
        return true;
      }
    }

    return false;
  }
  
  bool SetFlag(string key, bool active)
  {
    int num = GetCount();
    for(int i = 0; i < num; ++i)
    {
      // Entries with the key but no object are skipped, and the search continues to later entries
      // with the same key.
      if(buttonList[i].key == key)
      {
        var buttonObj = buttonList[i].gameObject;
        
        if(buttonObj)
        {
          buttonObj.SetActive(active);
          SetColliderFlag(buttonObj, active);
          return true;
        }
      }
    }
    
    return false;
  }

  /* 当たり判定の設定 */
  void SetColliderFlag(GameObject gameObject, bool enable)
  {
    BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
    if(boxCollider)
    {
      boxCollider.enabled = enable;
    }
  }
}
