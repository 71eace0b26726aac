/*
 * Moves a black and a white cloud along their local X axes according to animeRatio, which
 * StoryLoadMapScrollController writes. Because of ExecuteInEditMode, Update also runs in the
 * editor.
 */
using UnityEngine;

// オフラインで編集する時は消してください
[ExecuteInEditMode]

public class StoryLoadMapCloudController : MonoBehaviour
{
    public float animeRatio;

    public Vector2 blackFromTo;
    public Vector2 whiteFromTo;

    public Transform cloudBlack;
    public Transform cloudWhite;

    // Use this for initialization
	void Start ()
    {
        Utility.ASSERT(cloudBlack != null && cloudWhite != null);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Clamping keeps each position between its pair's x (start) and y (end). For example, with
        // blackFromTo of (0, 100) and a ratio of 0.25, the black cloud moves to x 25.
        animeRatio = Mathf.Clamp01(animeRatio);

        float cloudXBlack = Mathf.Lerp(blackFromTo.x, blackFromTo.y, animeRatio);
        float cloudXWhite = Mathf.Lerp(whiteFromTo.x, whiteFromTo.y, animeRatio);

        GameUtility.SetLocalXPosition(cloudBlack, cloudXBlack);
        GameUtility.SetLocalXPosition(cloudWhite, cloudXWhite);
	}
}
