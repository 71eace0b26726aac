// Stand-in for Unity's standard image effects (Grayscale, SepiaTone, Twirl, Noise); plain: they change nothing on screen.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}

public class SepiaToneEffect : MonoBehaviour
{
}

public class TwirlEffect : MonoBehaviour
{
	public float angle;
}

public class NoiseEffect : MonoBehaviour
{
}
