/*
 * Read-only particle settings: one size, plus three volume levels and three speed levels, all
 * floats.
 */
namespace StoryPlay
{
	public interface IParticleEffect
	{
		float Size
		{
			get;
		}

		float VolumeLittle
		{
			get;
		}

		float VolumeNormal
		{
			get;
		}

		float VolumeMuch
		{
			get;
		}

		float SpeedSlow
		{
			get;
		}

		float SpeedNormal
		{
			get;
		}

		float SpeedFast
		{
			get;
		}
	}
}
