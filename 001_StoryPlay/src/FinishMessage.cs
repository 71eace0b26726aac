/*
 * Shows either the finish or the congratulation texture, starts the particle effect and plays the
 * sibling DanceView's finish clip. LateUpdate copies maskParam into the _MaskParam shader property
 * of both textures' dynamic materials, but only when the value changes.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class FinishMessage : MonoBehaviour {
	public enum Result
	{
		Finish,
		Congratulation,
	}

	#region editor
	[SerializeField]
	private UITexture finish = null;

	[SerializeField]
	private UITexture congratulation = null;

	[SerializeField]
	private ParticleSystem particle = null;
	#endregion

	private int paramId;
	private Vector4 preMaskParam;
	public Vector4 maskParam;

	void Start () {
		// The property ID is looked up once and reused every frame in LateUpdate.
		paramId = Shader.PropertyToID("_MaskParam");
	}
	
	void LateUpdate () {
		// preMaskParam starts as the zero vector, so a maskParam of zero is never pushed until the
		// value changes.
		if (preMaskParam != maskParam) {
			// A widget that hasn't been drawn yet has no draw call, so it is skipped, and because
			// preMaskParam is still updated, it won't get this value until maskParam changes
			// again.
			Material mat = !finish || !finish.drawCall ? null : finish.drawCall.dynamicMaterial;
			if (mat && mat.HasProperty(paramId)) {
				mat.SetVector(paramId, maskParam);
			}
			mat = !congratulation || !congratulation.drawCall ? null : congratulation.drawCall.dynamicMaterial;
			if (mat && mat.HasProperty(paramId)) {
				mat.SetVector(paramId, maskParam);
			}
			preMaskParam = maskParam;
		}
	}

	public void PlayFinishAnime(Result result)
	{	
		particle.Play();

		// Exactly one of the two textures is enabled for either result.
		finish.enabled = result == Result.Finish;
		congratulation.enabled = result == Result.Congratulation;

		var view = GetComponent<DanceView>();
		if (view) {
			view.PlayFinishInAnime();
		}
	}
}
