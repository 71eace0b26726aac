/*
 * Tilts the object from its starting rotation toward the mouse. The cursor's offset from the
 * screen centre is scaled by range, clamped, smoothed into mRot and multiplied by degrees.
 */
using UnityEngine;

/// <summary>
/// Simple example script of how a panel can be panned using the mouse.
/// </summary>

[AddComponentMenu("NGUI/Examples/Pan With Mouse")]
public class PanWithMouse : MonoBehaviour
{
	public Vector2 degrees = new Vector2(5f, 3f);
	public float range = 1f;

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start ()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update ()
	{
		float delta = RealTime.deltaTime;
        Vector3 pos = Input.mousePosition;

		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
		if (range < 0.1f) range = 0.1f;
		// For example, with range 0.5, a cursor a quarter of the screen width right of centre
		// gives 0.5 / 0.5 = 1, which is the full degrees.x.
		float x = Mathf.Clamp((pos.x - halfWidth)  / halfWidth / range, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight / range, -1f, 1f);
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), delta * 5f);

		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
	}
}
