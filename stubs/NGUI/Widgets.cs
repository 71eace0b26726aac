// Stand-in for NGUI's widgets (UIWidget, UISprite, UITexture, UI2DSprite, UILabel, UIAtlas...); plain, for running the game's scripts without the UI kit.
// Widgets hold what is set on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Center }

	public struct AnchorPoint { public int absolute; }

	protected Color mColor = Color.white;
	Material mMat;

	public AnchorPoint leftAnchor, rightAnchor, topAnchor, bottomAnchor;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get; set; }
	public int width { get; set; }
	public int height { get; set; }
	public Pivot pivot { get; set; } = Pivot.Center;
	public bool autoResizeBoxCollider { get; set; }
	public UIDrawCall drawCall { get; set; }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	public Vector4 drawingDimensions
	{
		get
		{
			float x = pivot == Pivot.Center ? -0.5f * width : 0f;
			float y = pivot == Pivot.Center ? -0.5f * height : -height;
			return new Vector4(x, y, x + width, y + height);
		}
	}

	internal Vector3[] LocalCorners()
	{
		Vector4 d = drawingDimensions;
		return new Vector3[] { new Vector3(d.x, d.y), new Vector3(d.x, d.w), new Vector3(d.z, d.w), new Vector3(d.z, d.y) };
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = LocalCorners();
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public Vector3[] GetSides(Transform relativeTo)
	{
		Vector4 d = drawingDimensions;
		float cx = (d.x + d.z) * 0.5f, cy = (d.y + d.w) * 0.5f;
		Vector3[] s = { new Vector3(d.x, cy), new Vector3(cx, d.w), new Vector3(d.z, cy), new Vector3(cx, d.y) };
		for (int i = 0; i < 4; i++)
		{
			s[i] = transform.TransformPoint(s[i]);
			if (relativeTo != null) s[i] = relativeTo.InverseTransformPoint(s[i]);
		}
		return s;
	}

	public void SetRect(float x, float y, float width, float height)
	{
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		Vector4 d = drawingDimensions;
		transform.localPosition = new Vector3(x - d.x, y - d.y, transform.localPosition.z);
	}

	public void SetAnchor(GameObject go) { }
	public void ResetAndUpdateAnchors() { }
	public virtual void MarkAsChanged() { }
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced }

	public Type type { get; set; }
	public float fillAmount { get; set; } = 1f;
	public bool invert { get; set; }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
	public float pixelSize { get; set; } = 1f;

	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }

	public void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd == null) return;
		width = Mathf.RoundToInt(pixelSize * (sd.width + sd.paddingLeft + sd.paddingRight));
		height = Mathf.RoundToInt(pixelSize * (sd.height + sd.paddingTop + sd.paddingBottom));
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
	public Shader shader { get; set; }
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
	public int fontSize { get; set; }
	public NGUIText.Alignment alignment { get; set; }
	public UIFont bitmapFont { get; set; }
	public Font trueTypeFont { get; set; }
	public int spacingX { get; set; }
	public int spacingY { get; set; }

	public string GetUrlAtPosition(Vector3 worldPos) { return null; }
}

public class UIAtlas : MonoBehaviour
{
	public static System.Func<string, Texture> TextureLoader;

	public List<UISpriteData> spriteList = new List<UISpriteData>();

	internal UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in spriteList)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}

public class UISpriteData
{
	public string name;
	public int width, height;
	public int borderLeft, borderRight;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIFont : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None }

	public Material dynamicMaterial { get; set; }
}

public class BetterList<T> : List<T> { }
