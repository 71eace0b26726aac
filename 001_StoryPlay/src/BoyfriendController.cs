/*
 * Shows a character comment and face icon. PreRequest asks for the comment of the display type set
 * in the inspector. OnRequestCompleted writes BattleDataManager's comment into the label and
 * starts a coroutine that loads the face icon; its callback puts the texture on the UITexture and
 * clears faceIconLoading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BoyfriendController : UnitBehaviour
{
    /// <summary>
    /// Sent as display_type, so BattleTop sends 1 and BattleResult sends 2.
    /// </summary>
    public enum MessageType
    {
        BattleTop = 1,
        BattleResult = 2,
    }

    private enum Subtask
    {
        LoadingBundle,
        Done,
    }

    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UITexture texture;
    [SerializeField]
    private MessageType messageType;

    private string message;

    private bool faceIconLoading = false;

    private Subtask subtask = Subtask.Done;

    /// <summary>
    /// Left empty, so the base Awake does not run for this component.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override void Update()
    {
        base.Update();

        if (subtask != Subtask.LoadingBundle)
        {
            return;
        }

        if (faceIconLoading)
        {
            subtask = Subtask.Done;
        }
    }

    public void updateValues()
    {
        if (label != null)
        {
            label.text = message;
        }
    }

    private void loadAssetBundle()
    {
        faceIconLoading = true;

        Action<Texture2D, int> onLoadedTexture = (Texture2D tex, int key) =>
        {
            texture.mainTexture = tex;
            faceIconLoading = false;
        };

        StartCoroutine(UIUtility.LoadCharacterFaseIconImage(CharacterManager.I.CharacterId, onLoadedTexture));
    }

    public override void PreRequest(ApiRequest request)
    {
        request.AddPreRequest("/battle/dance/get_chara_comment", new Dictionary<object, object>
        {
            { "display_type", (int)messageType },
        });
    }

    public override void OnRequestCompleted()
    {
        message = BattleDataManager.I.CharaComment;
        updateValues();

        loadAssetBundle();
    }
}
