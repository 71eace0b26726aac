using UnityEngine;

/// <summary>
/// Load the specified level in OnClick().
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
	public string levelName;

	void OnClick ()
	{
		// An unset or empty name does nothing instead of loading a scene.
		if (!string.IsNullOrEmpty(levelName)) Application.LoadLevel(levelName);
	}
}
