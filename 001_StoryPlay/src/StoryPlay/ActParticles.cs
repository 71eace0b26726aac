/*
 * Particle act that holds a particle type, volume, speed, size and layer. The constructor sets
 * Type to NONE and leaves the floats at 0. Parse returns null on a tag mismatch.
 */
using System;
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActParticles : Act
	{
		const string CLASS_NAME = "particles";
		const string TYPE_KEY = "type";
		const string VOLUME_KEY = "volume";
		const string SPEED_KEY = "speed";
		const string SIZE_KEY = "size";
		const string FAR_KEY = "far";

		public ActParticles() {
			Type = ParticleType.NONE;
		}

		public ParticleType	Type { get; set; }
		public float	Volume { get; set; }
		public float	Speed { get; set; }
		public float	Size { get; set; }
		public TinyFarType	Far { get; set; }

		public static ActParticles Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;
					
			var ret = new ActParticles();
			ret.Type = Unit.EnumParse<ParticleType>(d, TYPE_KEY);
			ret.Volume = Unit.FloatParse(d, VOLUME_KEY);
			ret.Speed = Unit.FloatParse(d, SPEED_KEY);
			ret.Size = Unit.FloatParse(d, SIZE_KEY);
			ret.Far = Unit.EnumParse<TinyFarType>(d, FAR_KEY);
			return ret;
		}

		public override string ToTitle() { return "[particles]"; }
		/// <summary>
		/// Unlike ActFix, the float fields are written as strings via ToString, which formats them
		/// with the current culture.
		/// </summary>
		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(TYPE_KEY, Type.ToString());
			hash.Add(VOLUME_KEY, Volume.ToString());
			hash.Add(SPEED_KEY, Speed.ToString());
			hash.Add(SIZE_KEY, Size.ToString());
			hash.Add(FAR_KEY, Far.ToString());
			return hash;
		}
	};
}
