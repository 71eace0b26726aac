using System;
using UnityEngine;
using System.IO;

/// <summary>
/// ゲーム全体のデバッグを管理するクラス
/// </summary>
public class DebugGameManager
{
	private static DebugGameManager instance = new DebugGameManager();
	private DebugGameManager()
	{
	}
	
	public static DebugGameManager GetInstance()
	{
		return instance;
	}
	
	public static DebugGameManager I
	{
		get {
			return instance;
		}
	}

	/// <summary>
	/// ストレージデバッグモード
	/// </summary>
	public bool DebugStorageMode { get; set; }

	/// <summary>
	/// デバッグが有効かどうか
	/// </summary>
	public bool IsValid()
	{
		return UnityEngine.Debug.isDebugBuild;
	}

	/// <summary>
	/// デバッグ用にファイルを端末にセーブする
	/// </summary>
	/// <param name="size">Size.</param>
	public void DebugFileWrite( uint size )
	{
		// size is unsigned, so the size check only rejects zero.
		if ( !IsValid() || !DebugStorageMode || size <= 0 ) {
			return;
		}

		// ファイル名
		DateTime cur = DateTime.Now;
		// The name is dummyfile plus a yyyyMMdd_HHmmss timestamp plus .dat, so two writes within
		// the same second target one path and the later overwrites the earlier.
		string bundlepath = string.Format( "{0}/{1}{2}{3}",
		                                  Application.persistentDataPath,
		                                  "dummyfile",
		                                  cur.ToString( "yyyyMMdd_HHmmss" ),
		                                  ".dat" );
		try {
			// フォルダがない場合
			string dirPath = Path.GetDirectoryName( bundlepath );
			if( !File.Exists( dirPath ) ) {
				Directory.CreateDirectory( dirPath );
			}
			// ファイルを保存(適当に使います)
			byte[] data = new byte[ size ];
			File.WriteAllBytes( bundlepath, data );
		}
		catch( Exception e )  {
			UnityEngine.Debug.Log( e.ToString() );
		}
	}

	/// <summary>
	/// ストレージの表示
	/// </summary>
	public void DebugStorageView()
	{
		if ( !IsValid() || !DebugStorageMode ) {
			return;
		}
		// Uses GUILayout calls, so this must run inside an OnGUI pass; the area starts 100 pixels
		// below the top of the screen.
		GUILayout.BeginArea( new Rect( 0, 100, Screen.width, Screen.height ) );
		GUILayout.Space( 20 );

		GUILayoutOption height = GUILayout.Height( 50 );
		// 保存データの削除
		if ( GUILayout.Button( "端末保存データ削除 (デバッグ用)", height ) ) {
			LocalFile2.DeleteAll();
			LocalFile2.DeleteAllTemporary();
			AssetManager.I.UnloadAssetBundleAll( true );
		}
		GUILayout.Space( 20 );
		// 512MBのダミーデータを生成
		if ( GUILayout.Button( "512MBのダミーデータ作成 (デバッグ用)", height ) ) {
			// 512 * 1024 * 1024 = 536,870,912 is computed as int and still fits before being
			// stored as uint.
			uint size = 512 * 1024 * 1024;
			DebugFileWrite( size );
		}
		GUILayout.Space( 20 );
		// 100MBのダミーデータを生成
		if ( GUILayout.Button( "100MBのダミーデータ作成 (デバッグ用)", height ) ) {
			uint size = 100 * 1024 * 1024;
			DebugFileWrite( size );
		}
		GUILayout.Space( 20 );
		// 10MBのダミーデータを生成
		if ( GUILayout.Button( "10MBのダミーデータ作成 (デバッグ用)", height ) ) {
			uint size = 10 * 1024 * 1024;
			DebugFileWrite( size );
		}
		GUILayout.Space( 20 );
		// 1MBのダミーデータを生成
		if ( GUILayout.Button( "1MBのダミーデータ作成 (デバッグ用)", height ) ) {
			uint size = 1 * 1024 * 1024;
			DebugFileWrite( size );
		}
		GUILayout.EndArea();
	}
}
