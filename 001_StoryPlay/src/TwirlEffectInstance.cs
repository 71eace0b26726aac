using UnityEngine;

/// <summary>
/// The TwirlEffectInstance
/// </summary>
class TwirlEffectInstance : MonoBehaviour
{

    /// <summary>
    /// The singleton instance
    /// </summary>
    private static TwirlEffectInstance _Instance;

    /// <summary>
    /// The effect
    /// </summary>
    public TwirlEffect Effect;


    /// <summary>
    /// Singletons this instance.
    /// </summary>
    public static TwirlEffectInstance Singleton()
    {
        if (_Instance == null)
        {
            // Caches the first active TwirlEffectInstance found, or null if there is none.
            _Instance = FindObjectOfType(typeof(TwirlEffectInstance)) as TwirlEffectInstance;

        }

        return _Instance;

    }

    /// <summary>
    /// Sets the angle.
    /// </summary>
    public float Angle
    {
        // Write-only, and it applies even while the effect is disabled, so the angle can be set
        // before On.
        set
        {
            // Effect must be assigned, otherwise this throws a null reference.
            Effect.angle = value;
        }
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {

        // Forces the twirl filter off at startup. The angle set so far is kept.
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
