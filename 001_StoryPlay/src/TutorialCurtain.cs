/*
 * NGUI widget that draws one flat quad in the widget colour over its drawing area, using a
 * serialized material. ExecuteInEditMode makes it draw in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialCurtain : UIWidget
{
	[SerializeField]
	Material			mMaterial;

	/// <summary>
	/// UIWidget.OnFill hook.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		// drawingDimensions holds left, bottom, right and top in x, y, z and w. The vertices run
		// bottom-left, top-left, top-right, bottom-right.
		Vector4 dr = drawingDimensions;
		Color32 c  = mColor;

		verts.Add( new Vector3(dr.x, dr.y) );
		verts.Add( new Vector3(dr.x, dr.w) );
		verts.Add( new Vector3(dr.z, dr.w) );
		verts.Add( new Vector3(dr.z, dr.y) );

		// わざとテクスチャ使わない
		uvs.Add( new Vector2() );
		uvs.Add( new Vector2() );
		uvs.Add( new Vector2() );
		uvs.Add( new Vector2() );

		cols.Add( c );
		cols.Add( c );
		cols.Add( c );
		cols.Add( c );
	}
	
	public override Material material {
		get {
			return mMaterial;
		}
		set {
			if (mMaterial != value)
			{
				// MarkAsChanged is called both before and after the swap, flagging the widget
				// under the old material and the new one.
				MarkAsChanged();
				mMaterial = value;
				MarkAsChanged();
			}
		}
	}
}
