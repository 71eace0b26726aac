/*
 * Drives a pull-down list in which a "Label" child shows the chosen option. A "Grid" child holds
 * one clone of that label per option, and a "Background" texture is resized to fit. onPullDown
 * switches between the closed label and the open grid. onSelected stores the index, recolours the
 * entries, closes the list and raises onSelectEvent. reloadOptions rebuilds the grid from
 * optionList, giving each clone's button its index.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
///PULLDOWNMENUのオプション
///</summary>
public class PullDownMenu : UnitBehaviour
{
    public int selected = 0;
    public PullDownSelectHandler onSelectEvent = null;

    public string[] optionList = new string[] { "オプション" };

    UILabel label = null;
    UIGrid grid = null;
    UITexture background = null;

    bool isOpen = false;

	void Awake()
	{
        // Children named Label, Grid and Background are required, or Awake throws.
        label = base.transform.Find("Label").GetComponent<UILabel>();
        grid = base.transform.Find("Grid").GetComponent<UIGrid>();
        background = base.transform.Find("Background").GetComponent<UITexture>();

        grid.gameObject.SetActive(false);

        // NGUI colour tags: "[000000]" draws the text black and "[e10065]" marks the selected
        // entry.
        label.text = "[000000]" + optionList[selected];
        reloadOptions();
        label.gameObject.SetActive(true);
	}

    void OnEnable()
    {
        // A menu left open when disabled is toggled closed when enabled again.
        if (isOpen) onPullDown();
    }

    public void onSelected(int value)
    {
        selected = value;
        label.text = "[000000]" + optionList[selected];
        int index = 0;
        foreach (Transform tran in grid.transform)
        {
            // Relies on the grid children being in the same order as optionList, as reloadOptions
            // builds them.
            tran.GetComponent<UILabel>().text = (index != selected ? "[000000]" : "[e10065]") + optionList[index];
            index++;
        }

        // Options can only be clicked while the list is open, so this toggle closes it.
        onPullDown();

        if (onSelectEvent != null) onSelectEvent(value);
            
    }

    public void onPullDown()
    {
        if (isOpen)
        {
            grid.gameObject.SetActive(false);
            label.gameObject.SetActive(true);
            // Closed, the background is the label height plus 10; open, it is cellHeight times the
            // child count plus 10, so 3 cells of 40 give 130.
            background.height = label.height + 10;
            isOpen = false;
        }
        else
        {
            grid.gameObject.SetActive(true);
            label.gameObject.SetActive(false);
            background.height = Mathf.FloorToInt(grid.cellHeight * grid.GetChildList().Count) + 10;
            isOpen = true;
        }
    }

    public void reloadOptions()
    {
        // Children are collected before they are reparented, so the transform being looped over
        // does not change mid-loop.
        List<GameObject> gameObjects = new List<GameObject>();
        foreach (Transform tran in grid.transform)
        {
            gameObjects.Add(tran.gameObject);
        }

        foreach (GameObject gameObject in gameObjects)
        {
            gameObject.transform.parent = null;
            GameObject.Destroy(gameObject);
        }

        // The grid is turned on for the rebuild and put back afterwards. The template's collider
        // is enabled so the clones copy an enabled collider, then it is disabled again on the
        // closed label.
        bool flag = grid.gameObject.activeInHierarchy;

        grid.gameObject.SetActive(true);
        label.collider.enabled = true;

        for (int i = 0; i < optionList.Length; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(label.gameObject);
            obj.GetComponent<UILabel>().text = (i != selected ? "[000000]" : "[e10065]") + optionList[i];
            // When "publish_flag" is 0 or was never saved, options containing "LINE" are hidden;
            // any other value leaves every clone active as copied.
            if (PlayerPrefs.GetInt("publish_flag") == 0)
            {
                if (optionList[i].Contains("LINE")) obj.SetActive(false);
                else obj.SetActive(true);
            }
            // Writes the index into the first parameter of the first onClick delegate, so the
            // template's UIButton must carry one with a parameter.
            obj.GetComponent<UIButton>().onClick[0].parameters[0].value = i;
            grid.AddChild(obj.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        label.collider.enabled = false;
        grid.gameObject.SetActive(flag);
    }

    /// <summary>
    /// Same recolouring as onSelected, but without closing the list or raising onSelectEvent.
    /// </summary>
    public void onSelectedText(int value)
    {
        selected = value;
        label.text = "[000000]" + optionList[selected];
        int index = 0;
        foreach (Transform tran in grid.transform)
        {
            tran.GetComponent<UILabel>().text = (index != selected ? "[000000]" : "[e10065]") + optionList[index];
            index++;
        }
    }
}
