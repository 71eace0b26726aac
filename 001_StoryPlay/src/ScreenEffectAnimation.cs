/*
 * Scrolls every child that is active at Start to the right across a 960-unit band and wraps it
 * back once it passes 480. Each child also twinkles at random times, with its scale and alpha
 * driven by scaleCurve and tinkleCurve. Start records each child's original scale and first
 * twinkle time, and Update moves and animates the children every frame. Children added or
 * activated after Start are never animated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenEffectAnimation : MonoBehaviour
{
	#region variables
	[SerializeField]
	private AnimationCurve tinkleCurve = new AnimationCurve();

	[SerializeField]
	private AnimationCurve scaleCurve = new AnimationCurve();

	public float	scrollTime = 5.0f;
	public float	tinkleInterval = 5.0f;
	public float	tinkleTime = 0.1f;

	private class Particle
	{
		public Transform transform;
		public UIWidget widget;
		public float tinkleTime;
		public Vector2 scale;
	}


	private Transform		particleGroup;
	private List<Particle>	particles;
	#endregion variables

	#region MonoBehaviour
	// Use this for initialization
	void Start ()
	{
		particleGroup = transform;
		particles = new List<Particle>(particleGroup.childCount);
		foreach (Transform child in particleGroup) {
			if (!child || !child.gameObject.activeSelf) {
				continue;
			}
			Particle particle = new Particle();
			particle.transform = child;
			particle.widget = child.GetComponent<UIWidget>();
			// The first twinkle falls at a random point within tinkleInterval after level load, so
			// the particles don't twinkle in unison.
			particle.tinkleTime = Time.timeSinceLevelLoad + (Random.value * tinkleInterval);
			particle.scale = child.localScale;
			particles.Add(particle);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		float time = Time.timeSinceLevelLoad;
		// Each frame moves deltaTime × 960 / scrollTime, so one full crossing takes scrollTime
		// seconds; with scrollTime 5 and deltaTime 0.02, the step is 3.84.
		float around = Mathf.Repeat(Time.deltaTime, scrollTime) * 960.0f / scrollTime;
		foreach (Particle particle in particles) {
			Vector3 localPosition = particle.transform.localPosition;
			localPosition.x += around;
			// Wraps to the left edge: an x of 481 becomes -479.
			if (localPosition.x > 480) {
				localPosition.x -= 960;
			}
			particle.transform.localPosition = localPosition;
			// Once a twinkle's end has passed, the next one is scheduled at now + random ×
			// tinkleInterval + tinkleTime.
			if (particle.tinkleTime < time) {
				particle.tinkleTime = time + (Random.value * tinkleInterval) + tinkleTime;
			}
			if (time >= particle.tinkleTime - tinkleTime) {
				// value runs from 0 to 1 across the window that ends at particle.tinkleTime; with
				// tinkleTime 0.1 and an end at 10.0, a time of 9.95 gives 0.5.
				float value = ((time - particle.tinkleTime) + tinkleTime) / tinkleTime;
				Vector3 localScale = particle.transform.localScale;
				float scale = scaleCurve.Evaluate(value);
				// Scaling the scale recorded at Start keeps repeated frames from compounding, and
				// z is left untouched.
				localScale.x = particle.scale.x * scale;
				localScale.y = particle.scale.y * scale;
				particle.transform.localScale = localScale;
				if (particle.widget) {
					particle.widget.alpha = tinkleCurve.Evaluate(value);
				}
			}
		}
	}
	#endregion MonoBehaviour
}
