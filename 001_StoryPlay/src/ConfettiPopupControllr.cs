/*
 * Fills a popup that announces an obtained item or story entry. SetRibon sets the passed title in
 * the long heading, and bGacha chooses between a bonus image and a present image. Set hides the
 * long heading in favour of the short one and hides both images. Both methods store the button
 * callback and pick the icon in the same order: a texture, then a copy of a given sprite, then the
 * fixed icon for the item type. The story flag shows either the story block or the item block,
 * never both.
 */
using UnityEngine;
using System;

public class ConfettiPopupControllr : CommonPopupBaseControllr
{
    [SerializeField]
    public UITexture iconTexture;       // アイテムの画像
    public UISprite iconSprite;
    public UILabel longTitleLabel;      // 見出し
    public UILabel shortTitleLabel;

    public GameObject storyObj;
    public UILabel storyNameLabel;      // アイテムの名前
    public UILabel storyDetailLabel;    // 忠誠度

    public GameObject itemObj;
    public UILabel itemNameLabel;      // アイテムの名前
    public UILabel itemDetailLabel;    // 説明

    public UISprite bonusSprite;       // 「ボーナス」
    public UITexture presentTexture;    // 「プレゼント」

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// メインで使用される
    /// アイテムを取得立ち絵を取得した際に呼ばれる
    /// ※メインを除く同じポップアップでもSetで、リビングのブローチで足りない場合は
    /// SetRibonで呼ぶとのこと（変なところで見出しが変わるのを防ぐため）
    /// 引数：
    /// 　標題、　見出し、毎回ガチャで渡す　バレンタインボーナス表示用フラグ
    /// </summary>
    public virtual void SetRibon(Action<ScriptPopupButton> act, string title, string item, int itemNum, Texture texture, UISprite sprite, Item.EItem type, bool bStory, bool bGacha, string itemDetail)
    {
        // アイテムの画像設定
        defaultAction = act;

        // The (bool) casts use Unity's object test, so a null or destroyed texture or sprite falls
        // through to the next choice.
        if ((bool)texture)
        {
            iconTexture.enabled = true;
            iconTexture.mainTexture = texture;
            iconSprite.enabled = false;
        }
        else if ((bool)sprite)
        {
            iconTexture.enabled = false;
            // Only the atlas and sprite name are copied into the popup's own sprite, and it is
            // then sized to that sprite.
            iconSprite.atlas = sprite.atlas;
            iconSprite.spriteName = sprite.spriteName;
            iconSprite.MakePixelPerfect();
            iconSprite.enabled = true;
        }
        else
        {
            iconTexture.enabled = false;
            iconSprite.enabled = true;
            // Falls back to the fixed icon for the type. For types with no fixed icon, the sprite
            // name becomes empty.
            UIUtility.SetItemIcon(type, iconSprite);
        }

        // 見出し設定
        longTitleLabel.text = title;
        // Only the long heading carries the passed title here; the short one is hidden.
        shortTitleLabel.enabled = false;

        if (bStory)
        {
            storyObj.SetActive(true);
            itemObj.SetActive(false);

            storyNameLabel.text = item;
            storyDetailLabel.text = itemDetail;
            // Only the story branch resizes the icon texture to its native size.
            iconTexture.MakePixelPerfect();
        }
        else
        {
            storyObj.SetActive(false);
            itemObj.SetActive(true);

            // With a positive count, the name and count are shown, so "Key" and 3 give 『Key 3』. A
            // count of 0 or below shows just 『Key』.
            if (itemNum > 0)
            {
                itemNameLabel.text = string.Format("『{0} {1}』", item, itemNum);
                itemDetailLabel.text = "をGET！";
            }
            else
            {
                itemNameLabel.text = string.Format("『{0}』", item, itemNum);
                itemDetailLabel.text = "をGET！";
            }
        }


        // バレンタインボーナスの判定
        if (bGacha)
        {
            // Exactly one of the two images is shown: the bonus sprite when bGacha is true,
            // otherwise the present texture.
            bonusSprite.enabled = true;
            presentTexture.enabled = false;
        }
        else
        {
            bonusSprite.enabled = false;
            presentTexture.enabled = true;
        }
    }

    /// <summary>
    /// メイン以外で使用される
    /// ブローチ等での足りない場合
    /// メインのチュートリアルにブローチを出すのを伏線にするため
    /// 見出しはメインで決められていてどこの場面でも同じなので見出しはメイン用をっ割り当て
    /// </summary>
    public virtual void Set(Action<ScriptPopupButton> act, string item, int itemNum, Texture texture, UISprite sprite, Item.EItem type, bool bStory, string itemDetail)
    {
        defaultAction = act;
        // No title is passed to Set, so the short heading keeps whatever text it already holds.
        longTitleLabel.enabled = false;
        shortTitleLabel.enabled = true;

        if (bStory)
        {
            storyObj.SetActive(true);
            itemObj.SetActive(false);

            storyNameLabel.text = item;
            storyDetailLabel.text = itemDetail;
        }
        else
        {
            storyObj.SetActive(false);
            itemObj.SetActive(true);
            // Unlike SetRibon, the count is always shown, joined by ×, even when it is 0: 『Key×0』.
            itemNameLabel.text = string.Format("『{0}×{1}』", item, itemNum);
            itemDetailLabel.text = "をGET！";
        }


        // 画像
        bonusSprite.enabled = false;
        presentTexture.enabled = false;
        // アイテムの画像設定
        if ((bool)texture)
        {
            iconTexture.enabled = true;
            iconTexture.mainTexture = texture;
            iconSprite.enabled = false;
        }
        else if ((bool)sprite)
        {
            iconTexture.enabled = false;
            iconSprite.atlas = sprite.atlas;
            iconSprite.spriteName = sprite.spriteName;
            iconSprite.MakePixelPerfect();
            iconSprite.enabled = true;
        }
        else
        {
            iconTexture.enabled = false;
            iconSprite.enabled = true;
            UIUtility.SetItemIcon(type, iconSprite);
        }
    }
}
