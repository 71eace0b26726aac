/*
 * On-screen memory and frame-rate monitor for debug builds that survives scene loads. Each OnGUI
 * pass notes garbage collections and tracks current and peak managed heap size, and every half
 * second of real time it resamples the allocation rate, texture memory and Profiler totals. Draw
 * then formats the cached figures into one label box, scaled by the UI root's ratio when one
 * exists.
 */
using System;
using UnityEngine;
using System.Text;

/// <summary>
/// メモリー・fps表示用クラス.
/// </summary>
public class DebugMemory : MonoBehaviour
{
	private float lastCollect = 0;
	private float lastCollectNum = 0;
	private float delta = 0;
	private float lastDeltaTime = 0;
	private int allocRate = 0;
	private int lastAllocMemory = 0;
	/// <summary>
	/// Starting far in the past makes the first OnGUI pass take the half-second sample at once.
	/// </summary>
	private float lastAllocSet = -9999;
	private int allocMem = 0;
	private int peakAlloc = 0;
	private float textureMem = 0;
	private float totalAllocateMem = 0;
	private float totalReservedMem = 0;
	private float totalUnusedReservedMem = 0;
	private float monoHeap = 0;
	private float monoUsed = 0;
	private UIRootScale rootScale;
	
	protected UIRootScale RootScale
	{
		get {
			return rootScale ?? (rootScale = FindObjectOfType< UIRootScale >());
		}
	}
	
	public void Awake()
	{
		if ( UnityEngine.Debug.isDebugBuild ) {
			DontDestroyOnLoad( gameObject );
			// Draw uses only GUI calls with explicit rects, so the GUILayout pass can be turned
			// off.
			useGUILayout = false;
		}
	}

	public void OnGUI()
	{
		if ( UnityEngine.Debug.isDebugBuild ) {
			int collectNum = GC.CollectionCount( 0 );

			// Frame time is captured only when the generation-0 collection count changes, so the
			// displayed fps refreshes on collections, not every frame.
			if ( lastCollectNum != collectNum ) {
				lastCollectNum = collectNum;
				delta = Time.realtimeSinceStartup - lastCollect;
				lastCollect = Time.realtimeSinceStartup;
				lastDeltaTime = Time.deltaTime;
			}

			allocMem = (int)GC.GetTotalMemory( false );
			peakAlloc = allocMem <= peakAlloc ? peakAlloc : allocMem;

			if ( Time.realtimeSinceStartup - lastAllocSet > 0.5f ) {
				int diff = allocMem - lastAllocMemory;
				lastAllocMemory = allocMem;
				lastAllocSet = Time.realtimeSinceStartup;

				// A negative difference, as after a collection shrinks the heap, keeps the
				// previous rate.
				if ( diff >= 0 ) {
					allocRate = diff;
				}

				textureMem = 0;
				UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
				foreach( UnityEngine.Object obj in textures ) {
					Texture texture = (Texture)obj;
					textureMem += Profiler.GetRuntimeMemorySize(texture);
				}

				monoHeap = Profiler.GetMonoHeapSize();
				monoUsed = Profiler.GetMonoUsedSize();

				totalAllocateMem = Profiler.GetTotalAllocatedMemory() + monoUsed;
				totalReservedMem = Profiler.GetTotalReservedMemory() + monoHeap;
				// Unused reserve adds the Mono heap minus its used part, e.g. a 64 MB heap with 40
				// MB used adds 24 MB.
				totalUnusedReservedMem = Profiler.GetTotalUnusedReservedMemory() + monoHeap - monoUsed;

				totalAllocateMem /= 1048576;		// MB変換
				totalReservedMem /= 1048576;		// MB変換
				totalUnusedReservedMem /= 1048576;	// MB変換
			}

			Draw();
		}
	}
	
	private void Draw()
	{
		StringBuilder sb = new StringBuilder();
		UIRootScale uiScale = RootScale;
		
		sb.Append( "[MemoryMonitor]" );
		sb.Append( "\n" );
		sb.Append( "最大：" );
		sb.Append( SystemInfo.systemMemorySize.ToString( "0" ) );
		sb.Append( "MB\n" );
		sb.Append( "割当済 / 予約済 / 残り \n" );
		sb.Append( string.Format( "{0:F1} / {1:F1} / {2:F1} (MB)\n",
		                          totalAllocateMem, totalReservedMem, totalUnusedReservedMem ) );
		sb.Append( "テクスチャ：" );
		sb.Append( ( textureMem / 1048576 ).ToString( "0" ) );
		sb.Append( "MB\n" );
		sb.Append( "Mono：" );
		// Mono figures divide by 1,000,000 while the Profiler figures divide by 1,048,576, so the
		// two numbers on each line use different megabyte sizes.
		sb.Append( ( allocMem / 1000000f ).ToString( "0" ) );
		sb.Append( "MB" + "(Profiler : " + ( monoUsed / 1048576 ).ToString( "0" ) + "MB)\n" );
		sb.Append( "MonoMax：" );
		sb.Append( ( peakAlloc / 1000000f ).ToString( "0" ) );
		sb.Append( "MB" + "(Profiler : " + ( monoHeap / 1048576 ).ToString( "0" ) + "MB)\n" );
		sb.Append( "Fps：\t" );
		// Example: a captured frame time of 0.016 s shows 62.5 fps.
		sb.Append( ( 1.0f / lastDeltaTime ).ToString( "0.0" ) );
		sb.Append( "fps" );

		if ( uiScale != null ) {
			// Every rect value is multiplied by ratio, e.g. ratio 2 puts the box at (10, 60) with
			// a size of 760 by 500.
			GUI.Box( new Rect( 5f * uiScale.ratio, 
			                  30f * uiScale.ratio, 
			                  380 * uiScale.ratio, 
			                  250 * uiScale.ratio ), 
			        string.Empty );
			GUI.Label( new Rect( 10f * uiScale.ratio, 
			                    30f * uiScale.ratio, 
			                    380 * uiScale.ratio, 
			                    250 * uiScale.ratio ), 
			          sb.ToString() );
		} else {
			GUI.Box( new Rect( 5f, 30f, 380, 250 ), string.Empty );
			GUI.Label( new Rect( 10f, 30f, 380, 250 ), sb.ToString() );
		}
	}
}
