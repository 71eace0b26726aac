/*
 * Looks up the texture and sprite widgets under the new-item and next-item icon objects in Awake
 * and exposes them as read-only properties next to the popup's inspector-set icons, labels and
 * panels. Because this runs in Awake, the properties are filled before any Start method reads
 * them.
 */
using UnityEngine;

public class ItemGetPopup : MonoBehaviour
{
    public GameObject newItemIcon;
    public GameObject nextItemIcon;
    public GameObject beginnerIcon;
    public UILabel dayLabel;
    public UILabel nowItemLabel;
    public UILabel nextItemLabel;

    public GameObject nextItemPanel;
    public UILabel compPanel;

    UITexture _NewItemTex;
    UITexture _NextItemText;

    UISprite _NewItemSprite;
    UISprite _NextItemSprite;


    public UITexture newItemTex { get { return _NewItemTex; } }
    public UITexture nextItemTex { get { return _NextItemText; } }

    public UISprite newItemSprite { get { return _NewItemSprite; } }
    public UISprite nextItemSprite { get { return _NextItemSprite; } }


    // Use this for initialization

    void Awake()
    {
        // Children are found by the names "Texture" and "Sprite", so each icon object needs both
        // under it.
        _NewItemTex = GameUtility.FindChildComponent<UITexture>(newItemIcon, "Texture");
        _NewItemSprite = GameUtility.FindChildComponent<UISprite>(newItemIcon, "Sprite");

        _NextItemText = GameUtility.FindChildComponent<UITexture>(nextItemIcon, "Texture");
        _NextItemSprite = GameUtility.FindChildComponent<UISprite>(nextItemIcon, "Sprite");
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
