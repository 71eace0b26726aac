/*
 * Lists event items as entries in an NGUI grid and drives a confirmation popup for using one.
 * Start empties the grid and makes every reposition refit the grid's widget collider. Entries are
 * cloned from a template and named "id_" plus the item ID, and onUseItem parses that name back to
 * an ID. onConfirm registers CreatePopUp as the end-of-dialog handler before hiding the
 * confirmation popup, and CreatePopUp shows a short auto-closing notice.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[AddComponentMenu("Scripts/SchoolIdol/Items/EventItemPanel")]
public class ItemsEventItemPanel : UnitBehaviour
{
	public GameObject defaultEntry;
	public UIGrid grid;
	public GameObject eventLovePopup;
	public UILabel noItemLabel;
	private GameObject popupInstance;

    /// <summary>
    /// Indexed directly by the icon ID in addEntry: slot 0 is a placeholder, IDs 1 to 8 pick a real
    /// icon, and any other ID throws IndexOutOfRangeException.
    /// </summary>
    private readonly string[] SPRITE_NAME =
        {
            "INVALID" ,
            "AkumaIconLovepass" ,
            "AkumaIconBattle" ,
            "AkumaIconChat" ,
            "AkumaIconCloset" ,
            "AkumaIconCoin" ,
            "AkumaIconDia" ,
            "AkumaIconGacha" ,
            "AkumaIconInterior"
        };

    public delegate void OnEndDialogDelegate();

    private OnEndDialogDelegate onEndDialog;

    public event OnEndDialogDelegate OnEndDialogEvent
    {
        // Synchronized locks the instance during add and remove, so concurrent subscription
        // changes to onEndDialog do not overwrite each other.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onEndDialog += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onEndDialog -= value; }
    }

    protected override void Start()
	{
		grid.onReposition = delegate()
		{
			NGUITools.AddWidgetCollider(grid.gameObject);
		};
		emptyGrid();

		base.Start();
	}
	
	protected override void OnEnable()
	{
		noItemLabel.text = "現在開催中のイベントはありません";
		// The "no events" label is shown only while the grid has no children, and this is
		// rechecked each time the panel is enabled.
		noItemLabel.gameObject.SetActive(grid.GetChildList().Count == 0);
	}

	/// <summary>
	/// アイテムの一覧を空にする
	/// </summary>
	private void emptyGrid()
	{
		Utility.DestroyChildrenImmediate(grid.gameObject);
	}

	private void addEntry(int itemID, int iconID, string name, string description, int count)
	{
		GameObject entry = Object.Instantiate(defaultEntry) as GameObject;
        entry.SetActive(true);
		// The "id_" prefix is three characters long, which is what onUseItem strips with
		// Substring(3); for example "id_42" gives 42.
		entry.name = "id_" + itemID.ToString();

        GameUtility.FindChildComponent<UILabel>(entry, "Name").text = name;
        GameUtility.FindChildComponent<UILabel>(entry, "Description").text = description;
        GameUtility.FindChildComponent<UILabel>(entry, "Count/Label").text = string.Format("× {0}", count);
        GameUtility.FindChildComponent<UISprite>(entry, "Icon").spriteName = SPRITE_NAME[iconID];

		grid.AddChild(entry.transform);

		entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		entry.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		// Reposition runs the onReposition hook set in Start, so the grid's collider is refit to
		// include the new entry.
		grid.Reposition();
	}

    public void onUseItem(GameObject entry)
    {
        int itemID = int.Parse(entry.name.Substring(3));//3は文字数
		Debug.Log (itemID);
        
        
		GameUtility.FindChildComponent<UILabel>(eventLovePopup, "ResultValues").text = string.Format("{0}  ⇒  {1}", 123456, 654321);
		CounterController counter = GameUtility.FindChildComponent<CounterController>(eventLovePopup, "Counter");
		counter.setMaxValue(25);
        eventLovePopup.GetComponent<Popup3DAnimator>().showPopup();
    }



    public void onConfirm()
    {
        // Plain assignment replaces any handlers added through OnEndDialogEvent instead of adding
        // to them.
        onEndDialog = CreatePopUp;
        eventLovePopup.GetComponent<Popup3DAnimator>().hidePopup();

    }

    public void CreatePopUp()
	{
		// Keeps at most one notice alive by destroying the previous one before showing another.
		if( popupInstance != null )
			Destroy( popupInstance );

		string message = string.Format ("[000000]イベントアイテムを使用しました[-]");

		popupInstance= PopupUtility.ShowAutoPopup( " ",
		                                           	message, 18, 70 );
	}

}
