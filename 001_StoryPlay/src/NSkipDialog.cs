/*
 * Animated skip indicator: while NguiObject is active, Update shows one of the background sprites
 * at a time and pulses its brightness.
 */
using UnityEngine;

class NSkipDialog : MonoBehaviour
{
    private const int FRAME_LIMIT = 360;

    private static NSkipDialog _Instance;
    int _Frame;

    public GameObject NguiObject;
    public UISprite[] NguiBackgrounds;

    public static NSkipDialog Singleton()
    {
        if (_Instance == null)
        {
            _Instance = FindObjectOfType(typeof(NSkipDialog)) as NSkipDialog;
        }

        return _Instance;
    }

    public void Start()
    {
        Singleton();
        Hide();
    }

    public void Show()
    {
        NguiObject.SetActive(true);
    }

    public void Hide()
    {
        NguiObject.SetActive(false);
    }

    void Update()
    {
        if (!NguiObject.activeSelf)
        {
            return;
        }

        float sin = Mathf.Sin(_Frame * Mathf.PI / 180);
        // _Frame steps 10 degrees per frame modulo 360, so x cycles between 0.5 and 1.0 every 36
        // frames; for example _Frame 90 gives 1.0 and 270 gives 0.5.
        float x = sin * 0.25f + 0.75f;


        for (short i = 0; i < NguiBackgrounds.Length; i++)
        {
            // Only one sprite is enabled, switching six times per second: with three sprites at
            // Time.time 1.2, 7 % 3 selects index 1.
            NguiBackgrounds[i].enabled = (i == ((int)(Time.time * 6.0f) % NguiBackgrounds.Length));
            if (NguiBackgrounds[i].enabled)
            {
                NguiBackgrounds[i].color = new Color(x, x, x);
            }
        }

        _Frame += 10;
        _Frame %= FRAME_LIMIT;
    }
}
