/*
 * Plays the clear icon's pop-in by interpolating scale between three keyframes over 0.7 seconds.
 * Play resets the timer, Update advances it by Time.deltaTime and applies the current segment, and
 * IsPlaying turns false once the last key is reached. ExecuteInEditMode makes Update also run in
 * the editor.
 */
using UnityEngine;

/*
	@brief	クリアアイコンのパラパラ再生(暫定)
	@created	2014/03/21
*/
// スクリプトをプレビュー上でも動かすやつ
[ExecuteInEditMode]
public class ClearIconAnimation : MonoBehaviour
{
	private class KeyFrame {
		public float keyTime;
		public Vector3 scale;
		public float alpha;

		public KeyFrame() {
			keyTime = 0.0f;
			scale = new Vector3( 1.0f, 1.0f, 1.0f );
			alpha = 1.0f;
		}

		public KeyFrame( float i_keyTime, Vector3 i_scale, float i_alpha ) {
			keyTime = i_keyTime;
			scale = i_scale;
			alpha = i_alpha;
		}
	}

	/// <summary>
	/// Scale grows from 0.4 to 1.4 by 0.25 seconds, then settles to 1.0 at 0.7 seconds.
	/// </summary>
	private static KeyFrame[] keyFrameTable = {
		new KeyFrame( 0.00f, new Vector3( 0.4f, 0.4f, 1.0f ), 0.0f ),
		new KeyFrame( 0.25f, new Vector3( 1.4f, 1.4f, 1.0f ), 1.0f ),
		new KeyFrame( 0.70f, new Vector3( 1.0f, 1.0f, 1.0f ), 1.0f ),
	};

	private bool playing;
	private int curSegment;
	private float time;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if ( playing == false ) {
			return;
		}

		time += Time.deltaTime;

		// Finds the first key later than the elapsed time and steps back one. At time 0.3 the loop
		// stops at 2, giving segment 1 and rate (0.3-0.25)/0.45 ≈ 0.11, so the scale is about
		// 1.36.
		int curSegment = 1;
		for ( ; curSegment < keyFrameTable.Length; ++curSegment ) {
			if ( time < keyFrameTable[curSegment].keyTime ) {
				break;
			}
		}
		--curSegment;
		// Past 0.7 seconds the loop runs off the end, the final key's scale is applied and
		// playback stops.
		if ( curSegment + 1 == keyFrameTable.Length ) {
			Apply( curSegment, 1.0f );
			playing = false;
		} else {
			float seg_delta_time = keyFrameTable[curSegment + 1].keyTime - keyFrameTable[curSegment].keyTime;
			float rate = ( seg_delta_time == 0.0f ) ? 1.0f : ( time - keyFrameTable[curSegment].keyTime ) / seg_delta_time;	// ゼロ割り対策
			Apply( curSegment, rate );
		}
	}

	public void Play()
	{
		playing = true;
		curSegment = 0;
		time = 0.0f;
	}

	/// <summary>
	/// Jumps straight to the final key's scale and stops playback.
	/// </summary>
	public void ToEnd()
	{
		if ( keyFrameTable.Length > 0 ) {
			Apply( keyFrameTable.Length - 1, 1.0f );
			playing = false;
		}
	}

	public bool IsPlaying()
	{
		return playing;
	}

	void Apply( int start, float rate )
	{
		// A start outside the table is ignored; for the last key only that key's scale is used.
		if ( start < 0 || start >= keyFrameTable.Length ) {
			return;
		}

		int end = start + 1;
		if ( end >= keyFrameTable.Length ) {	// 最後の要素なので、適用物をそれだけにする
			KeyFrame start_seg = keyFrameTable[start];
			gameObject.GetComponent<Transform>().localScale = start_seg.scale;
		} else {
			KeyFrame start_seg = keyFrameTable[start];
			KeyFrame end_seg = keyFrameTable[end];
			gameObject.GetComponent<Transform>().localScale = new Vector3( Mathf.Lerp( start_seg.scale.x, end_seg.scale.x, rate ), Mathf.Lerp( start_seg.scale.y, end_seg.scale.y, rate ), Mathf.Lerp( start_seg.scale.z, end_seg.scale.z, rate ) );
			float alpha = Mathf.Lerp( start_seg.alpha, end_seg.alpha, rate );
		}
	}
}
