using UnityEngine;

/// <summary>
/// The GrayEffectInstance
/// </summary>
class GrayEffectInstance : MonoBehaviour
{

    /// <summary>
    /// The singleton instance
    /// </summary>
    private static GrayEffectInstance _Instance;

    /// <summary>
    /// The effect
    /// </summary>
    public GrayscaleEffect Effect;

    /// <summary>
    /// Singletons this instance.
    /// </summary>
    public static GrayEffectInstance Singleton()
    {
        // Unity's overloaded == also treats a destroyed instance as null, so a new search runs
        // after the cached object is destroyed.
        if (_Instance == null)
        {

            // Searches only active objects and returns null when none exists, so callers must
            // check the result before calling On or Off.
            _Instance = FindObjectOfType(typeof(GrayEffectInstance)) as GrayEffectInstance;

        }

        return _Instance;

    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {

        // Keeps the grayscale filter disabled from the first frame regardless of its enabled state
        // in the scene. An On call made before Start runs is undone here.
        Off();

    }

    /// <summary>
    /// this instance is on.
    /// </summary>
    public void On()
    {
        // Effect must be assigned in the inspector, otherwise On and Off throw a null reference.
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
