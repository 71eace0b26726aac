/*
 * Runs avatar creation as a state machine kept in subtask. The first server result in Init loads
 * thumbnails, and a successful load applies the avatar and fades in. When the fade ends, the
 * avatarSelect tutorial event fires, and the first press after that hides the overlays and allows
 * input. Awake builds a bare copy of the avatar whose layers take the chosen textures when the
 * player decides. Confirming sends the closet request, and its parsed reply shows the completion
 * popup, whose button fades out and loads the prologue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarCreateController : SceneController
{
    [SerializeField]
    AvatarCreate avatarCreate;
    [SerializeField] AvatarUnit avatar;
    [SerializeField] GameObject[] overlay;
    [SerializeField] UIStartEndAnimation confirmPopup;
    [SerializeField] Transform avatarLocator;

    enum SubTask
    {
        Init,
        AvatarLoad,
        FadeIn,
        Wait,
        Input,
        Fadeout,
        Creating,
        End,
    }
    SubTask subtask;

    /// <summary>
    /// Pairs each UITexture under the live avatar (the key) with the same-named UITexture in the
    /// copy (the value); filled once in Awake.
    /// </summary>
    List<KeyValuePair<UITexture, UITexture>> avatarLayers;

    protected override void Awake()
    {
        base.Awake();

        UIUtility.ShowBlocker();

        avatar.autoLoad = false;

        // Instantiate copies the enabled flag, so the copy's AvatarUnit starts disabled until its
        // deferred Destroy removes it; the original is re-enabled below.
        avatar.enabled = false;

        // 自作クローン
        var clone = (GameObject)GameObject.Instantiate(avatar.gameObject);
        var cloneRoot = clone.transform;

        var components = clone.GetComponents<Component>();
        foreach (var component in components)
        {
            // Only components on the copy's root object are removed, and its Transform is kept;
            // child objects keep theirs, including the UITextures paired below.
            if (component != cloneRoot)
                GameObject.Destroy(component);
        }
        avatar.enabled = true;

        // すべてのUITextureとペアを作る
        clone.transform.parent = avatarLocator;
        clone.transform.localScale = Vector3.one;
        clone.transform.localPosition = Vector3.zero;

        avatarLayers = new List<KeyValuePair<UITexture, UITexture>>();

        Utility.ForEachRecursive<UITexture>(avatar.transform, (t) =>
        {
            var node = Utility.FindChildRecursive(cloneRoot, t.name);
            var cloneTexture = node ? node.GetComponent<UITexture>() : null;
            if (cloneTexture)
                avatarLayers.Add(new KeyValuePair<UITexture, UITexture>(t, cloneTexture));
        });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
    {
        var parent = base.OnResultReceived(e);
        while (parent.MoveNext()) yield return parent.Current;

        if (!enabled)
            yield break;

        // Only a result received in Init starts the load; the state moves on at once, so later
        // results do not restart it.
        if (subtask == SubTask.Init)
        {
            ShowLoadingIconAnime();

            avatarCreate.StartLoadThumbnailImages(OnLoaded);

            subtask = SubTask.AvatarLoad;
        }
    }
    void OnLoaded(bool succeeded)
    {
        if (succeeded)
        {
            avatarCreate.SetAvatar(avatar, OnAvatarLoaded);
            return;
        }

        // On failure the state stays at AvatarLoad and the base handler runs again with an event
        // built from two nulls.
        StartCoroutine(base.OnResultReceived(new ApiRequest.ReceiveEvent(null, null)));
    }
    void OnAvatarLoaded()
    {
        HideLoadingIconAnime();

        FadeController.FadeIn();
        subtask = SubTask.FadeIn;
    }
    public void OnDecideAvatar()
    {
        // Copies each live layer's current texture onto its partner in the copy, freezing the
        // choice shown there.
        foreach (var avatarLayer in avatarLayers)
        {
            avatarLayer.Value.mainTexture = avatarLayer.Key.mainTexture;
        }

        confirmPopup.StartAnime();
    }

    protected override void Update()
    {
        base.Update();

        switch (subtask)
        {
            case SubTask.FadeIn:
                if (FadeController.IsFadeIn())
                {
                    TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.avatarSelect.ToString());
                    subtask = SubTask.Wait;
                }
                break;
            case SubTask.Wait:
                // Nothing happens unless Time.timeScale is exactly 1; until a press arrives, the
                // blocker is shown again every frame.
                if (Time.timeScale == 1f)
                {
                    UIUtility.ShowBlocker();

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (overlay != null)
                        {
                            foreach (var go in overlay)
                            {
                                go.SetActive(false);
                            }
                        }

                        UIUtility.HideBlocker();
                        subtask = SubTask.Input;
                    }
                }
                break;
            case SubTask.Fadeout:
                if (FadeController.IsFadeOut())
                {
                    GameSceneController.loadScene(GameScene.EScene.Prologue, true);
                }
                break;
        }
    }

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        // Only the reply that follows OnConfirmYesButton reaches this branch; moving to End stops
        // a later parse from showing the popup again.
        if (subtask == SubTask.Creating)
        {
            subtask = SubTask.End;

            TutorialPopupUtility.ShowCreateAvatar(CreateComplete, 70);
        }
    }
    void CreateComplete(ScriptPopupButton button)
    {
        subtask = SubTask.Fadeout;
        FadeController.FadeOut(0.3f, false);
    }

    public void OnConfirmYesButton()
    {
        subtask = SubTask.Creating;

        AvatarManager.CreateAvatar(apiRequest);

        var items = avatarCreate.GetItems();

        // Builds one flag of 1 per item, so items {12, 40, 7} give {1, 1, 1}.
        var puton = Array.ConvertAll(items, (i) => { return 1; });

        var e = new ClosetAdd();
        {
            e.item_list = items;
            e.puton = puton;
        }

        // Queued on apiRequest after AvatarManager.CreateAvatar has used it; SendRequests then
        // sends what is queued.
        this.apiRequest.AddPreRequest("/avatar/self/closet_item_add", e);

        SendRequests();
    }

    struct ClosetAdd
    {
        public int[] item_list;
        public int[] puton;
    }

    public void OnConfirmCloseButton()
    {
        confirmPopup.EndAnime();
    }
}
