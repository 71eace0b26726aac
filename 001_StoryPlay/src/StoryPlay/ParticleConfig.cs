/*
 * Fixed tuning values for five particle kinds: fire, smoke, rain, drop and spark. Each kind is a
 * nested class implementing IParticleEffect, with one shared static instance such as
 * ParticleConfig.Rain that callers read from. Every getter returns a constant, so the instances
 * hold no state and can be shared freely. Within each kind, volume grows from Little to Much and
 * speed magnitude grows from Slow to Fast.
 */
using UnityEngine;

namespace StoryPlay {
// Particle: for duration of scenario
public class ParticleConfig: BaseParticleConfig {

	/// <summary>
	/// One instance per kind; its values never change, so every caller reading the same field sees
	/// identical numbers.
	/// </summary>
	public static ParticleFire Fire = new ParticleFire();
	public static ParticleSmoke Smoke = new ParticleSmoke();
	public static ParticleRain Rain = new ParticleRain();
	public static ParticleDrop Drop = new ParticleDrop();
	public static ParticleSpark Spark = new ParticleSpark();

	// fire
	public class ParticleFire: IParticleEffect {
		public float Size { get { return 5f; } }
		public float VolumeLittle { get { return 10f; } }
		public float VolumeNormal { get { return 30f; } }
		public float VolumeMuch { get { return 50f; } }
		/// <summary>
		/// Fire, smoke and spark use negative speeds, while rain and drop use positive ones; in
		/// each case only the magnitude rises from Slow to Fast, e.g. fire goes -0.1, -0.2, -0.3.
		/// </summary>
		public float SpeedSlow { get { return -0.1f; } }
		public float SpeedNormal { get { return -0.2f; } }
		public float SpeedFast { get { return -0.3f; } }
	}

	// smoke
	public class ParticleSmoke: IParticleEffect {
		public float Size { get { return 30f; } }
		public float VolumeLittle { get { return 5f; } }
		public float VolumeNormal { get { return 15f; } }
		public float VolumeMuch { get { return 30f; } }
		public float SpeedSlow { get { return -0.1f; } }
		public float SpeedNormal { get { return -0.3f; } }
		public float SpeedFast { get { return -0.5f; } }
	}

	// rain
	public class ParticleRain: IParticleEffect {
		/// <summary>
		/// Rain is the only kind whose Size is below 1 while its volumes are the largest after
		/// spark's, running 30, 60, 90.
		/// </summary>
		public float Size { get { return 0.3f; } }
		public float VolumeLittle { get { return 30f; } }
		public float VolumeNormal { get { return 60f; } }
		public float VolumeMuch { get { return 90f; } }
		public float SpeedSlow { get { return 0.2f; } }
		public float SpeedNormal { get { return 0.5f; } }
		public float SpeedFast { get { return 1.0f; } }
	}

	// drop
	public class ParticleDrop: IParticleEffect {
		public float Size { get { return 0.1f; } }
		public float VolumeLittle { get { return 15f; } }
		public float VolumeNormal { get { return 30f; } }
		public float VolumeMuch { get { return 60f; } }
		public float SpeedSlow { get { return 0.01f; } }
		public float SpeedNormal { get { return 0.05f; } }
		public float SpeedFast { get { return 0.1f; } }
	}

	// spark
	public class ParticleSpark: IParticleEffect {
		public float Size { get { return 0.05f; } }
		public float VolumeLittle { get { return 20f; } }
		public float VolumeNormal { get { return 50f; } }
		public float VolumeMuch { get { return 100f; } }
		public float SpeedSlow { get { return -0.05f; } }
		public float SpeedNormal { get { return -0.1f; } }
		public float SpeedFast { get { return -0.2f; } }
	}
}
} // StoryPlay
