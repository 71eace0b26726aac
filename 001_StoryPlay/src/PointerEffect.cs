/*
 * Keeps one touch effect alive across scene loads and, each frame, copies the scale of the scene's
 * UIRoot onto itself before the base update runs.
 */
using UnityEngine;

public class PointerEffect : TouchEffect
{
    static PointerEffect instance;
    public static PointerEffect I { get { return instance; } }

    Transform uiScale;
    Transform cachedTransform;

    void Awake()
    {
        // A newer instance replaces an older one: the old object is destroyed so the static
        // accessor points here.
        if(instance)
            Destroy(instance.gameObject);
        
        instance = this;
        DontDestroyOnLoad(gameObject);

        cachedTransform = transform;
    }

    protected override void Start()
    {
        base.Start();
        
        enableEmission = true;
    }

    protected override void Update()
    {
        if(!uiRoot)
        {
            uiRoot = FindObjectOfType<UIRoot>();
            if(uiRoot)
                uiScale = uiRoot.transform;
        }

        if(uiScale)
            cachedTransform.localScale = uiScale.localScale;

        base.Update();
    }

    void OnDestroy()
    {
        if(instance == this)
        {
            instance = FindObjectOfType<PointerEffect>();
        }
    }
}
