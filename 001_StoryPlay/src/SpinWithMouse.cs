using UnityEngine;

/// <summary>
/// Simple example script of how a game object can be spun with the mouse.
/// </summary>
[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
	Transform mTrans;
	public float speed = 1f;

	void Start () { mTrans = transform; }

	void OnDrag (Vector2 delta)
	{
		// Cancels the pending click so that releasing after a drag does not also count as a click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		if (target != null)
		{
			// Only horizontal drag spins, about Y: 10 pixels right turns -5 degrees times speed.
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
		}
		else
		{
			mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
		}
	}
}
