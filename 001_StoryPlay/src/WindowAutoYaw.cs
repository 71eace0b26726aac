using UnityEngine;

/// <summary>
/// This script, when attached to a window, will make it automatically pan left or right depending on mouse position.
/// </summary>

[AddComponentMenu("NGUI/Examples/Window Auto-Yaw")]
public class WindowAutoYaw : MonoBehaviour
{
	public int updateOrder = 0;
	public Camera uiCamera;
	public float yawAmount = 20f;

	Transform mTrans;

	/// <summary>
	/// Resets the yaw so a disabled window is not left turned.
	/// </summary>
	void OnDisable () { mTrans.localRotation = Quaternion.identity; }

	void OnEnable ()
	{
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		mTrans = transform;
	}

	void Update ()
	{
		if (uiCamera != null)
		{
			Vector3 pos = uiCamera.WorldToViewportPoint(mTrans.position);
			// Viewport x 0..1 maps to -yaw..+yaw: left edge -20 degrees, centre 0, right edge +20
			// with defaults.
			mTrans.localRotation = Quaternion.Euler(0f, ((pos.x * 2f) - 1f) * yawAmount, 0f);
		}
	}
}
