/*
 * Builds a scrollable list of selection buttons from the buttons array by cloning a hidden
 * DefaultButton template into a grid. Each clone shows the enabled or locked look, a ribbon for
 * new entries and a marker for the selected one. Every click is forwarded to onButtonSelected with
 * the button's index, locked flag and id. Start builds the list once; calling updateButtons again
 * after editing buttons rebuilds it from scratch.
 */
using System;
using UnityEngine;

//図鑑　左下ボタン郡
public class AlbumSelectPanel : UnitBehaviour
{
	private const string SPRITE_NAME_ENABLED = "BtnVoiceAlbumVoiceListPress";
	private const string SPRITE_NAME_DISABLED = "BtnVoiceAlbumVoiceListDefault";
	private static readonly new Color32 COLOR_ENABLED_TEXT = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Alpha 127 draws locked labels at about half opacity.
	/// </summary>
	private static readonly new Color32 COLOR_DISABLED_TEXT = new Color32(255, 255, 255, 127);

    [Serializable]
    public class Button
    {
        public bool isEnabled;
        public bool isNew;
		public bool isSelected;
        public string text;
        public int id;
    }

	public Button[] buttons;
	public SelectButtonHandler onButtonSelected;

	private GameObject defaultButton;
	private bool updateDepth;

	public void animationReset() {
		// Restarts the object's default animation clip from its beginning.
		string name = base.animation.clip.name;
		Animation animation = base.animation;
		animation.Stop();
		animation.Play(name);
	}
	
	void Start()
	{
        updateButtons();
    }

    public void updateButtons() {
		if (defaultButton == null) {
			defaultButton = transform.Find("Container/ScrollArea/DefaultButton").gameObject;
		}
		
		GameObject gridObj = transform.Find("Container/ScrollArea/Grid").gameObject;
		GameObject scrollAreaObj = transform.Find("Container/ScrollArea").gameObject;

		// Old clones are removed first, so a rebuild never doubles the list and indices restart at
		// 0.
		Utility.DestroyChildrenImmediate(gridObj);

		UIGrid grid = gridObj.GetComponent<UIGrid>();
		UIScrollView scrollArea = scrollAreaObj.GetComponent<UIScrollView>();
		scrollArea.ResetPosition();

		int count = 0;
		foreach (Button data in buttons)
        {
			GameObject newButton = (GameObject)Instantiate(defaultButton);
			newButton.transform.parent = gridObj.transform;
			// Clones are named Select_0, Select_1 and so on in array order.
			newButton.name = "Select_" + count;
			newButton.SetActive(true);
			
			UISprite sprite = newButton.GetComponent<UISprite>();
			UIButton button = newButton.GetComponent<UIButton>();
			UILabel label = GameUtility.FindChildComponent<UILabel>(newButton, "Label");
			GameObject ribbon = newButton.transform.Find("Ribbon").gameObject;
			GameObject selected = newButton.transform.Find("Selected").gameObject;
			if ((data).isEnabled == true) {
				sprite.spriteName = SPRITE_NAME_ENABLED;
				button.normalSprite = SPRITE_NAME_ENABLED;
				button.hoverSprite = SPRITE_NAME_ENABLED;
				button.pressedSprite = SPRITE_NAME_ENABLED;
				label.color = COLOR_ENABLED_TEXT;
				label.text = (data).text;
				EventDelegate ed = new EventDelegate(this, "processClick");
				ed.parameters[0].value = count;
				ed.parameters[1].value = false;
				ed.parameters[2].value = (data).id;
				EventDelegate.Set(button.onClick, ed);
				
				sprite.MakePixelPerfect();
			} else {
				sprite.spriteName = SPRITE_NAME_DISABLED;
				button.normalSprite = SPRITE_NAME_DISABLED;
				button.hoverSprite = SPRITE_NAME_DISABLED;
				button.pressedSprite = SPRITE_NAME_DISABLED;
				label.color = COLOR_DISABLED_TEXT;
				label.text = (data).text;
				// Locked buttons stay clickable and report isLocked as true instead of being
				// disabled.
				EventDelegate ed = new EventDelegate(this, "processClick");
				ed.parameters[0].value = count;
				ed.parameters[1].value = true;
				ed.parameters[2].value = (data).id;
				EventDelegate.Set(button.onClick, ed);
				
				sprite.MakePixelPerfect();
			}
			
			ribbon.SetActive(data.isNew);
            selected.SetActive(data.isSelected);

            count++;
        }
		
		updateDepth = true;
		grid.Reposition();
    }

	public void processClick(int buttonNumber, bool isLocked, int id) {
		// The delegate is called directly, so it has to be assigned before any button is clicked.
		onButtonSelected(buttonNumber, isLocked, id);
	}
}
