using UnityEngine;

/// <summary>
/// The NoiseEffectInstance
/// </summary>
class NoiseEffectInstance : MonoBehaviour
{

    /// <summary>
    /// The singleton instance
    /// </summary>
    private static NoiseEffectInstance _Instance;

    /// <summary>
    /// The effect
    /// </summary>
    public NoiseEffect Effect;

    /// <summary>
    /// Singletons this instance.
    /// </summary>
    public static NoiseEffectInstance Singleton()
    {
        if (_Instance == null)
        {
            // Like the other effect singletons, this caches the first match and returns null when
            // no active NoiseEffectInstance is present.
            _Instance = FindObjectOfType(typeof(NoiseEffectInstance)) as NoiseEffectInstance;

        }

        return _Instance;

    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {

        // Forces the noise filter off at startup, overriding any earlier On call.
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
