/*
 * Two loaders with the same three-step flow fetch dance assets from asset bundles using the
 * current user's dance status: DanceBackgroundLoader puts the stage texture on a LoopBg, and
 * DanceCharaLoader puts the dress atlas on this object's UISprite and its child sprites. Each
 * registers a character-get pre-request and begins loading when requests complete. It then either
 * applies the bundle at once or polls AssetUtility.IsDone from Update until the bundle is ready. A
 * loading icon is shown when loading starts and hidden once the asset is applied, isReady reports
 * the Done state, and OnDestroy unloads the bundle by its key.
 */
using UnityEngine;







public class DanceBackgroundLoader : UnitBehaviour
{

    enum Subtask
    {
        WaitingForCharacterGet,
        LoadingBundle,
        Done,
    }

    /// <summary>
    /// Moves from WaitingForCharacterGet to LoadingBundle (only when the bundle is not ready at
    /// once) and then to Done; nothing moves it back.
    /// </summary>
    Subtask subtask = Subtask.WaitingForCharacterGet;

    AssetUtility assetUtility;
    string assetKey;




    //------------------------------------------------------------------
    // event functions
    public override void PreRequest(ApiRequest request)
    {
        // Registers the character-get call as a pre-request before the base class handles the
        // request.
        request.AddPreRequest("/user/character/get_character");

        base.PreRequest(request);
    }

    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();

        // Only the first completion starts a load; later completions return here, so the bundle is
        // never requested twice.
        if (subtask != Subtask.WaitingForCharacterGet)
        {
            return;
        }

        loadAssetBundle();
    }

    protected override void Update()
    {
        base.Update();

        if (subtask != Subtask.LoadingBundle)
        {
            return;
        }

        // Polls every frame until the bundle under assetKey has finished loading, then applies it
        // once; setTexture sets Done, which stops the polling.
        if (!assetUtility.IsDone(assetKey))
        {
            return;
        }

        setTexture();
    }

    //------------------------------------------------------------------
    // private functions

    void loadAssetBundle()
    {
        // Reuses an AssetUtility already on the object or adds one; OnDestroy uses its presence to
        // tell whether a load was started.
        assetUtility = GetComponent<AssetUtility>() ?? gameObject.AddComponent<AssetUtility>();

        AssetBundle bundle;
        assetKey = assetUtility.LoadDanceBackground(UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.stageFile, 1, out bundle);

        // Shown before the bundle is applied, so setTexture's hide always follows it.
        LoadingIconManager.I.ShowLoadingIconAnime();
        // A null bundle means it is still loading and Update takes over; otherwise the bundle is
        // applied within this same call.
        if (bundle == null)
        {
            subtask = Subtask.LoadingBundle;
        }
        else
        {
            subtask = Subtask.Done;
            setTexture();
        }
    }

    void setTexture()
    {
        var bundle = assetUtility.GetAssetBundle(assetKey);
        Utility.ASSERT_MESS(bundle != null, "InValidAccess");

        // Builds "Assets/External/source/resource/dance/"; the stage file name and the ".png"
        // extension are passed to the loader separately.
        var path = string.Format("{0}/resource/dance/", "Assets/External/source");
        var texture = AssetBundleUtility.LoadTextureFromAssetBundle(bundle, path, UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.stageFile, ".png");
        GetComponent<LoopBg>().SetTexture(texture);

        subtask = Subtask.Done;
        LoadingIconManager.I.HideLoadingIconAnime();
    }


    //------------------------------------------------------------------
    // public functions

    public bool isReady()
    {
        return subtask == Subtask.Done;
    }

    /// <summary>
    /// Unloads only when loadAssetBundle has run, since assetUtility stays null otherwise.
    /// </summary>
    protected override void OnDestroy()
    {
        if (assetUtility)
        {
            assetUtility.UnloadAssetBundle(assetKey);
        }

        base.OnDestroy();
    }

}






public class DanceCharaLoader : UnitBehaviour
{

    enum Subtask
    {
        WaitingForCharacterGet,
        LoadingBundle,
        Done,
    }

    Subtask subtask = Subtask.WaitingForCharacterGet;

    AssetUtility assetUtility;
    string assetKey;
    UIAtlas atlas;




    //------------------------------------------------------------------
    // event functions
    public override void PreRequest(ApiRequest request)
    {
        request.AddPreRequest("/user/character/get_character");

        base.PreRequest(request);
    }

    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();

        if (subtask != Subtask.WaitingForCharacterGet)
        {
            return;
        }

        loadAssetBundle();
    }

    protected override void Update()
    {
        base.Update();

        if (subtask != Subtask.LoadingBundle)
        {
            return;
        }

        if (!assetUtility.IsDone(assetKey))
        {
            return;
        }

        setupAtlas();
    }

    //------------------------------------------------------------------
    // private functions

    void loadAssetBundle()
    {
        assetUtility = GetComponent<AssetUtility>() ?? gameObject.AddComponent<AssetUtility>();

        AssetBundle bundle;
        // The key depends on both the character id and the dress file, and the same dress file
        // names the atlas that setupAtlas loads.
        assetKey = assetUtility.LoadDanceCharacter(CharacterManager.I.CharacterId, UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile, 1, out bundle);

        // Shown before the bundle is applied, so setupAtlas's hide always follows it.
        LoadingIconManager.I.ShowLoadingIconAnime();
        if (bundle == null)
        {
            subtask = Subtask.LoadingBundle;
        }
        else
        {
            subtask = Subtask.Done;
            setupAtlas();
        }
    }

    void setupAtlas()
    {
        var bundle = assetUtility.GetAssetBundle(assetKey);
        Utility.ASSERT_MESS(bundle != null, "InValidAccess");


        var path = AssetUtility.CreateExternalSourceCharacterPath(CharacterManager.I.CharacterId);
        atlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(bundle, path, UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile);
        chageAtlas(atlas);

        subtask = Subtask.Done;
        LoadingIconManager.I.HideLoadingIconAnime();
    }


    public void chageAtlas(UIAtlas atlas)
    {
        UISprite sprite = GetComponent<UISprite>();
        var oldWidth = sprite.width;
        var oldHeight = sprite.height;
        sprite.atlas = atlas;
        sprite.MakePixelPerfect();
        // After the atlas swap, MakePixelPerfect sets the sprite to its native size, and the
        // sprite is moved by the size change: an old 200×300 sprite that becomes 220×320 is
        // shifted by (-10, 20), and its height is then cut by 2.
        var offsetPosition = new Vector3((oldWidth - sprite.width) * 0.5f, (sprite.height - oldHeight));

        sprite.transform.localPosition += offsetPosition;
        sprite.height -= 2;


        // foreach over a Transform visits direct children only; children without a UISprite are
        // skipped.
        foreach (Transform child in transform)
        {
            sprite = child.GetComponent<UISprite>();
            if (sprite == null)
            {
                continue;
            }

            sprite.atlas = atlas;
            UISpriteData spriteData = sprite.GetAtlasSprite();
            if (spriteData != null)
            {
                // Size is the atlas sprite's width or height plus its padding, times pixelSize,
                // with 1 taken off the height before rounding: with pixelSize 1, a sprite 100 wide
                // with 2+2 padding and 50 high with 1+1 padding gives 104×51. Children whose
                // sprite is not found in the new atlas keep their old size.
                sprite.width = Mathf.RoundToInt(sprite.pixelSize * (spriteData.width + spriteData.paddingLeft + spriteData.paddingRight));
                sprite.height = Mathf.RoundToInt(sprite.pixelSize * (spriteData.height + spriteData.paddingTop + spriteData.paddingBottom) - 1.0f);

            }
        }
    }


    //------------------------------------------------------------------
    // public functions

    public bool isReady()
    {
        return subtask == Subtask.Done;
    }

    protected override void OnDestroy()
    {
        if (assetUtility)
        {
            assetUtility.UnloadAssetBundle(assetKey);
        }

        base.OnDestroy();
    }

}
