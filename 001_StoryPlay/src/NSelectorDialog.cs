/*
 * Choice selector for the story. Show instantiates one button per text under NguiObject and slides
 * them in one by one; pressing a choice hides the buttons and tweens in a Yes/No confirmation
 * showing its text. No brings the choices back, while Yes runs a per-frame fade in which the
 * chosen sprite blinks, then sends StoryHandler a Select message with the index and destroys the
 * buttons. _Step gates the flow: Show needs Hidden, choice presses need Shown, and Destory returns
 * it to Hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class NSelectorDialog : MonoBehaviour
{
    private const float ROW_HEIGHT = 70.0f;
    private const float STEP_LIMIT = 40;

    private enum StepStatus
    {
        Hidden,
        Shown,
        Confirm,
        Hiding,
    };

    private static NSelectorDialog _Instance;

    /// <summary>
    /// -1 means no choice made; set from the pressed button's name by SelectChoice.
    /// </summary>
    int _SelectedIndex = -1;

    StepStatus _Step;
    float _StepCount;

    GameObject[] _ChoiceObjects;
    private List<string> _Texts;

    /// <summary>
    /// Write-only: assigning sets the confirmation label text directly.
    /// </summary>
    private string _ConfirmText { set{
    	LabelChoice.text = value;
    	
    } }

    public GameObject NguiObject;
    public GameObject ChoicePrefab;

    public UIButton ButtonYes;
    public UIButton ButtonNo;
    public UISprite SpriteConfirm;
    public UILabel LabelChoice;

    public ParticleSystem EmitStars; // 星を光らせるパーティクルシステム

    /// <summary>
    /// Singletonパターン実装
    /// </summary>
    public static NSelectorDialog Singleton()
    {
        if (_Instance == null)
        {
            _Instance = FindObjectOfType(typeof(NSelectorDialog)) as NSelectorDialog;
        }

        return _Instance;
    }

    public bool IsShown()
    {
        return ( _Step != StepStatus.Hidden);
    }

    // Events
    void Start()
    {
        Singleton();
         
        HideSoon();
    }

    public void Show(List<string> list)
    {
        // A new list is accepted only after Destory has cleared the previous buttons and set
        // Hidden; otherwise the call is ignored.
        if (_Step != StepStatus.Hidden)
        {
            return;
        }

        if (_ChoiceObjects != null)
        {
            return;
        }
        _Texts = list;


        int count = list.Count;
        _ChoiceObjects = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = (GameObject)Instantiate(this.ChoicePrefab);
            go.layer = this.NguiObject.layer;
            go.transform.parent = this.NguiObject.transform;
            go.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            // The index in this name is what SelectChoice parses back, so renaming breaks the
            // mapping to _Texts.
            go.name = "choice_" + i.ToString();

            _ChoiceObjects[i] = go;
            UIButton b = go.GetComponent<UIButton>();
            EventDelegate.Set(b.onClick, OnPressChoice);

            Transform t = go.transform.FindChild("Label");
            if (t != null)
            {
                UILabel l = t.gameObject.GetComponent<UILabel>();
                l.text = list[i];
                l.color = new UnityEngine.Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
   
            // Kept inactive here; ResetChoicesPosition activates each one as its tween starts.
            go.SetActive(false);
        }

        StartCoroutine(ResetChoicesPosition());

        NguiObject.SetActive(true);

        this.EnableConfirmOptions(false);

        _SelectedIndex = -1;
    }


    void EnableConfirmOptions(bool enable)
    {
        ButtonYes.gameObject.SetActive(enable);
        ButtonNo.gameObject.SetActive(enable);
        SpriteConfirm.gameObject.SetActive(enable);
    }

    IEnumerator ResetChoicesPosition()
    {

        for (int i = 0; i < _ChoiceObjects.Length; i++)
        {
            GameObject go = _ChoiceObjects[i];
            // Rows step down by 95 units: i = 0, 1, 2 give y = 120, 25 and -70, each sliding in
            // from x = -200 to 0.
            float y = 120 - i * 95;
            AddTweenPosition(go, new Vector3(-200, y, 0), new Vector3(0, y, 0));
            go.SetActive(true);
            // 次のセレクタを遅らせて表示
            yield return new WaitForSeconds(0.1f);
        }
        // Shown is set only after the last button appears, so choices cannot be pressed
        // mid-animation; when OnPressNo reruns this, _Step stays Confirm until then.
        this._Step = StepStatus.Shown;
    }

    public void Hide()
    {
        _Step = StepStatus.Hiding;
        _StepCount = 0;
        NguiObject.SetActive(false);
    }

    public void HideSoon()
    {
        Destory();
    }

    void Destory()
    {
        if (_ChoiceObjects != null)
        {
            for (int i = 0; i < _ChoiceObjects.Length; i++)
            {
                Destroy(_ChoiceObjects[i]);
            }
            _ChoiceObjects = null;
        }
        _Step = StepStatus.Hidden;
        NguiObject.SetActive(false);
    }

    public void OnPressChoice()
    {
        if (_Step != StepStatus.Shown)
        {
            return;
        }

        SelectChoice();
        StartCoroutine(ShowingConfirm());
    }

    public void OnPressYes()
    {
        SoundManager.I.PlaySecondSound(SoundConfig.SE.seu12);
        StartCoroutine(Hiding());
    }

    public void OnPressNo()
    {
        this.EnableConfirmOptions(false);
        StartCoroutine(ResetChoicesPosition());
    }

    void SelectChoice()
    {
        // Example: pressing choice_2 splits into choice and 2, so index 2 selects _Texts[2]. A
        // name without an underscore or numeric part returns early, leaving the index unchanged.
        String name = UIButton.current.name;
        String[] sp = name.Split('_');
        if (sp.Length < 2)
        {
            return;
        }
        int ind = 0;
        if (!Int32.TryParse(sp[1], out ind))
        {
            return;
        }
        this._SelectedIndex = ind;


        this._ConfirmText = this._Texts[_SelectedIndex];

        AudioEffectPlayer.Singleton().PlayOnSelect();

        SoundManager.I.PlaySound(SoundConfig.SE.seu11);


        if (this.EmitStars != null)
        {
            EmitStars.Play();
        }
    }

    IEnumerator ShowingConfirm()
    {
        // Set before the buttons are hidden so further choice presses are ignored by
        // OnPressChoice.
        this._Step = StepStatus.Confirm;

        for (int i = 0; i < _ChoiceObjects.Length; i++)
        {
            GameObject button = _ChoiceObjects[i];
            button.SetActive(false);
        }
        yield return 0;
        this.EnableConfirmOptions(true);

        // Yes and No slide in from opposite sides toward x = -100 and 100, and the confirmation
        // sprite drops from y = 320 to 80.
        AddTweenPosition(ButtonYes.gameObject, new Vector3(-300, -30, 0), new Vector3(-100, -30, 0));
        AddTweenPosition(ButtonNo.gameObject, new Vector3(300, -30, 0), new Vector3(100, -30, 0));
        AddTweenPosition(SpriteConfirm.gameObject, new Vector3(0, 320, 0), new Vector3(0, 80, 0));
        yield return 0;
    }

    void AddTweenPosition(GameObject go, Vector3 from, Vector3 to)
    {
        // Existing tween components are reused and rewound to factor 0, so repeated calls restart
        // the one-second slide and fade-in rather than stacking components.
        TweenPosition a = go.GetComponent<TweenPosition>();
        if (a == null)
        {
            a = go.AddComponent<TweenPosition>();
        }
        a.from = from;
        a.to = to;
        a.duration = 1.0f;
        a.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
        a.tweenFactor = 0f;
        a.PlayForward();

        TweenAlpha t = go.GetComponent<TweenAlpha>();
        if (t == null)
        {
            t = go.AddComponent<TweenAlpha>();
        }
        t.from = 0f;
        t.to = 1f;
        t.duration = 1.0f;
        t.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
        t.tweenFactor = 0f;
        t.PlayForward();
    }

    void SendChoiceRresult()
    {
        StoryHandler scheduler = StoryHandler.Singleton();
        DialogMessage.Select message = new DialogMessage.Select();
        message.SelectedIndex = this._SelectedIndex;
        scheduler.OnReceiveMessage(this, message);
    }

    IEnumerator Hiding()
    {
        // A second Yes press while fading is ignored.
        if (_Step == StepStatus.Hiding)
        {
            yield break;
        }

        this._Step = StepStatus.Hiding;
        while (_StepCount < STEP_LIMIT)
        {
            // theta runs from 0 toward 1 as _StepCount advances by one per frame up to STEP_LIMIT;
            // inactive buttons are skipped.
            float theta = _StepCount / STEP_LIMIT;

            for (int i = 0; i < this._ChoiceObjects.Length; i++)
            {
                if (!_ChoiceObjects[i].activeSelf)
                {
                    continue;
                }

                UISprite s = _ChoiceObjects[i].GetComponentInChildren<UISprite>();
                UILabel l = _ChoiceObjects[i].GetComponentInChildren<UILabel>();
                if (i == _SelectedIndex)
                {
                    // The chosen sprite blinks: |sin(4πθ)| peaks at θ = 0.125, 0.375, 0.625 and
                    // 0.875, while its label fades with everything else as 1 - θ.
                    s.color = new Color(1, 1, 1, Mathf.Abs(Mathf.Sin(theta * Mathf.PI * 4)));

                    l.color = new Color(0, 0, 0, 1.0f - theta);

                }
                else
                {
                    s.color = new Color(1, 1, 1, 1.0f - theta);
                    l.color = new Color(0, 0, 0, 1.0f - theta);
                }
            }

            UISprite ys = ButtonYes.gameObject.GetComponent<UISprite>();
            if (ys != null)
            {
                ys.color = new Color(1, 1, 1, 1.0f - theta);
            }
            UISprite ns = ButtonNo.gameObject.GetComponent<UISprite>();
            if (ns != null)
            {
                ns.color = new Color(1, 1, 1, 1.0f - theta);
            }
            this.SpriteConfirm.color = new Color(1, 1, 1, 1.0f - theta);

            _StepCount++;

            yield return 0;
        }

        // The result is sent only after the fade loop ends, then the buttons are destroyed and
        // _Step returns to Hidden.
        SendChoiceRresult();

        Destory();
    }

}
