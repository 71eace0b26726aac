using UnityEngine;

/// <summary>
/// The SepiaEffectInstance
/// </summary>
class SepiaEffectInstance : MonoBehaviour
{

    /// <summary>
    /// The singleton instance
    /// </summary>
    private static SepiaEffectInstance _Instance;

    /// <summary>
    /// The effect
    /// </summary>
    public SepiaToneEffect Effect;

    /// <summary>
    /// Singletons this instance.
    /// </summary>
    public static SepiaEffectInstance Singleton()
    {
        if (_Instance == null)
        {
            // Caches the first active SepiaEffectInstance found, or null if there is none.
            _Instance = FindObjectOfType(typeof(SepiaEffectInstance)) as SepiaEffectInstance;

        }

        return _Instance;

    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {

        // Forces the sepia filter off at startup, overriding any earlier On call.
        Off();

    }

    /// <summary>
    /// this instance is on.
    /// </summary>
    public void On()
    {
        Effect.enabled = true;

    }

    /// <summary>
    /// this instance is off.
    /// </summary>
    public void Off()
    {
        Effect.enabled = false;


    }

}
