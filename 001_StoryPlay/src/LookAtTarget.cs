using UnityEngine;

/// <summary>
/// Attaching this script will make the specified sprite and its children always face the target.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
	public int level = 0;
	public Transform target;

	Transform mTrans;
	public float speed = 8f;

	void Start () { mTrans = transform; }

	void LateUpdate ()
	{
		if (target != null)
		{
			Vector3 forward = target.position - mTrans.position;
			float mag = forward.magnitude;

			// Skips turning when the target sits on this object, since LookRotation needs a
			// non-zero direction.
			if (mag > 0.001f)
			{
				Quaternion rot = Quaternion.LookRotation(forward);
				// Clamp keeps the slerp factor within 0..1 on slow frames.
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, rot, Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}
