/*
 * One selectable item cell. Its properties read and write the texture, the name label and the
 * frame, and the frame's enabled state stands for selection. A click raises OnTap with the panel
 * itself.
 */
using UnityEngine;

public class AvatarItemPanel : MonoBehaviour
{
    [SerializeField]
    UITexture texture;
    [SerializeField]
    UILabel nameLabel;
    [SerializeField]
    UISprite frame;

    public event System.Action<AvatarItemPanel> OnTap;

    public Texture Texture
    {
        get
        {
            return texture.mainTexture;
        }
        set
        {
            texture.mainTexture = value;
        }
    }
    public string Name
    {
        get
        {
            return nameLabel.text;
        }
        set
        {
            nameLabel.text = value;
        }
    }
    public bool Selected
    {
        get
        {
            return frame.enabled;
        }
        set
        {
            frame.enabled = value;
        }
    }
    public int PartsId { get; set; }
    public int ItemId { get; set; }

    /// <summary>
    /// Raises OnTap only when a handler is attached.
    /// </summary>
    void OnClick()
    {
        if (OnTap != null)
            OnTap(this);
    }
}
