/*
 * Loads a face icon texture for every character in CharacterDataManager and exposes the icons and
 * an inspector-set item atlas only after loading ends. Load arms a state machine that Update
 * advances one step per frame. The Load state starts one coroutine per character, WaitLoad polls
 * the dictionary the coroutine callbacks fill, EndLoad fires the caller's callback once, and
 * Finish unlocks the getters. Load is ignored unless the state is still Wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemIconLoader : MonoBehaviour {
  private enum EState {
    Wait = 0,
    Load,
    WaitLoad,
    EndLoad,
    Finish,
  }

  public UIAtlas itemAtlas;

  private EState eState = EState.Wait;

  private Dictionary<int, Texture2D> aCharacterIcon = new Dictionary<int, Texture2D>();

  private int characterNum = 0;

  private System.Action FinishCallback;

  void Start () {
  }

  void Update() {
    switch(eState) {
    case EState.Wait:
      break;
    case EState.Load:
      LoadCharaterIcon();
      break;
    case EState.WaitLoad:
      WaitLoadCharacterIcon();
      break;
    case EState.EndLoad:
      FinishCharacterIcon();
      break;
    case EState.Finish:
      break;
    }
  }

  public void Load(System.Action cb = null)
  {
    if(eState != EState.Wait) return;
    FinishCallback = cb;
    eState = EState.Load;
  }

  public UIAtlas GetItemUIAtlas()
  {
    if(eState != EState.Finish) return null;
    return itemAtlas;
  }

  public Texture2D GetCharacterFaceIcon(int idx)
  {
    if(eState != EState.Finish) return null;
    if(!aCharacterIcon.ContainsKey(idx)) return null;
    return aCharacterIcon[idx];
  }

  public bool IsFinish()
  {
    return eState == EState.Finish;
  }

  /// <summary>
  /// True once the entry count matches the expected total but at least one entry is null, a state
  /// that keeps WaitLoad from advancing.
  /// </summary>
  public bool IsLoadingError()
  {
    int count = 0;
    bool bNotFinish = false;
    CheckCharacterIconLoad(out count, out bNotFinish);
    return bNotFinish && count == characterNum;
  }

  #region charaterIcon
  private void LoadCharaterIcon()
  {
    aCharacterIcon.Clear();
    characterNum = CharacterDataManager.I.MaxCount;
    // Stops any coroutines still running on this component before the dictionary is refilled.
    StopAllCoroutines();
    foreach(CharacterData data in CharacterDataManager.I.AllCharacterDatas)
    {
      System.Action<Texture2D, int> callback = delegate (Texture2D tex, int key) {
        // Assignment through the indexer, so a repeated key overwrites its entry instead of
        // throwing.
        aCharacterIcon[key] = tex;
      };
      StartCoroutine(UIUtility.LoadCharacterFaseIconImage(data.id, callback));
    }
    eState = EState.WaitLoad;
  }

  private void WaitLoadCharacterIcon()
  {
    int count = 0;
    bool bNotFinish = false;
    CheckCharacterIconLoad(out count, out bNotFinish);
    if (bNotFinish || count != characterNum)
    {
      return;
    }
    eState = EState.EndLoad;
  }

  private void FinishCharacterIcon()
  {
    if(FinishCallback != null)
    {
      FinishCallback();
    }
    eState = EState.Finish;
  }

  private void CheckCharacterIconLoad(out int count, out bool notFinish)
  {
    bool bResult = true;
    count = 0;
    notFinish = false;

    foreach (KeyValuePair<int, Texture2D> kvp in aCharacterIcon)
    {
      ++count;
      if (kvp.Value == null) notFinish |= bResult;
    }
  }
  #endregion

}
