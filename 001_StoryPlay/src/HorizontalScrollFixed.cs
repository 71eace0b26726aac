/*
 * Clamps a scroll view's local x to the range scrollMinX to scrollMaxX each frame. When a limit is
 * hit, the panel's clip offset x is set opposite to the position, keeping the visible window on
 * the clamped content.
 */
using UnityEngine;

public class HorizontalScrollFixed : MonoBehaviour
{
	public GameObject	scrollView;

	UIScrollView		uiScrollview;
	UIPanel				uiScrollPanel;
	Transform			scrollTrans;
	public float		scrollMinX;	
	public float		scrollMaxX;	
	
	// Use this for initialization
	void Start ()
	{
		Utility.ASSERT_MESS( scrollView != null , "InValidParam scrollView is null" );
		
		scrollTrans		= scrollView.transform;
		uiScrollview	= GameUtility.GetComponent<UIScrollView>( scrollView );
		uiScrollPanel	= GameUtility.GetComponent<UIPanel>( scrollView );
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector2	clipOffset;
		
		
		Vector3	localPos	= scrollTrans.localPosition;
		if( localPos.x < scrollMinX )
		{
			GameUtility.SetLocalXPosition( scrollTrans, scrollMinX );
			clipOffset		= uiScrollPanel.clipOffset;
			// Offset x is the negation of position x: a limit of -400 gives position -400 and
			// offset 400.
			clipOffset.x	= scrollMinX * -1.0f;
			uiScrollPanel.clipOffset	= clipOffset;
		}
		else
		if( scrollTrans.localPosition.x > scrollMaxX )
		{
			GameUtility.SetLocalXPosition( scrollTrans, scrollMaxX );
			clipOffset		= uiScrollPanel.clipOffset;
			clipOffset.x	= scrollMaxX * -1.0f;
			uiScrollPanel.clipOffset	= clipOffset;
		}
	}
}
