/*
 * Shows a character's choice point as a route button and a bar. Positive points light Sweet and
 * widen the bar's left border, negative points light Ecstasy and widen the right border, and zero
 * lights neither.
 */
using UnityEngine;

public class StoryLoadMapFateController : MonoBehaviour
{
    // enum
    enum ERoute
    {
        Sweet = 0,
        Ecstasy,
    }

    // クランプ用の値
    const float uiSpriteBorderMax = 22;

    public UIButtonSelector uiBtnSelector;
    public UISprite uiFateBar;

    public void SetChoicePoint(int choicePoint)
    {
        uiBtnSelector.SetAllDeActive();

        UISpriteData uiSprData = uiFateBar.GetAtlasSprite();

        // Both borders are reset so the previous value's side does not remain when the sign
        // changes.
        uiSprData.borderLeft = 0;
        uiSprData.borderRight = 0;

        // For example, -25 gives 0.5, and the lerp from 0 to 22 gives 11 for borderRight. A size
        // of 50 or more gives 22.
        float point = Mathf.Clamp01(Mathf.Abs(choicePoint)/ 50.0f);

        int spriteNum = (int)Mathf.Lerp(0, uiSpriteBorderMax, point);

        if (choicePoint > 0)
        {
            // The enum names are passed as selector keys, so they must match the names the
            // selector uses.
            uiBtnSelector.SetActive(ERoute.Sweet.ToString());
            uiSprData.borderLeft = spriteNum;
        }
        else if(choicePoint < 0)
        {
            uiBtnSelector.SetActive(ERoute.Ecstasy.ToString());
            uiSprData.borderRight = spriteNum;
        }

        // This redraw follows the edits to the sprite data's borders.
        uiFateBar.MarkAsChanged();
    }

    // Use this for initialization
	void Start ()
    {
        uiBtnSelector.SetAllDeActive();
	}
}
