/*
 * Puts the player's own avatar window image into the Background texture of AvatarButton once the
 * request completes.
 */
using System.Collections.Generic;

using UnityEngine;

// アバター保持データ
public class AvatarController : UnitBehaviour
{
    public GameObject AvatarButton;
    private UITexture thumbNail;

    protected override void Awake()
    {
        thumbNail = GameUtility.FindChildComponent<UITexture>(AvatarButton, "Background");
		// Cleared on wake so that OnLoadTexture can treat a non-null texture as already loaded.
		thumbNail.mainTexture = null;
    }

    public override void OnRequestCompleted()
    {
        OnLoadTexture();
    }

    //テクスチャの取得
    public void OnLoadTexture()
    {
        // Skips reloading when a texture is already set, so later request completions do not fetch
        // it again.
        if (thumbNail.mainTexture != null)
        {
            return;
        }

        //1.アバター画像（ベース）
        List<AvatarUtility.LoadItem> loadItemList = new List<AvatarUtility.LoadItem>();
        string imgURL = AvatarManager.GetSelfImageUrl(UserManager.I.Me.Id, AvatarManager.SelfImageType.window);
        loadItemList.Add(new AvatarUtility.LoadItem() { imageURL = imgURL, texture = thumbNail });

        //2.アバターアイテム（1つのAtlasソースにまとめられない場合を考慮して、複数用途の想定）
        UITexture[] targetTextures = { thumbNail };
        StartCoroutine(AvatarUtility.LoadImage(loadItemList, targetTextures));
    }
}
