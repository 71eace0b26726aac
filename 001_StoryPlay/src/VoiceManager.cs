/*
 * Lazy singleton holding SoundManager sheet handles for four voice sources (story, route, album,
 * local) plus one random sheet, with -1 meaning not loaded. Load methods add .acb sheets from
 * streaming assets or persistentDataPath. PlayVoice tries a cue name on story, route, album and
 * local in that order and remembers which one played, and IsPlaying asks only about the remembered
 * ones. Static helpers manage downloaded files, deleting every other .acb in the story or route
 * folder before keeping or fetching the current one, and VoiceDownloader fetches a story file from
 * Domain.APP_CDN_DOMAIN.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/**
 * 音声を管理するクラス
 */
public class VoiceManager
{
	/**
	 * 静的シングルトンインスタンス
	 */
	private static VoiceManager instance;

	/**
	 * 静的なシングルトンインスタンスを取得する。
	 * @return {VoiceManager} 静的なシングルトンインスタンス
	 */
	public static VoiceManager I
	{
		get
		{
			// Created on first access and kept afterwards.
			return ( instance = instance ?? new VoiceManager() );
		}
	}


	/// <summary>
	/// -1 means no sheet; each Load method stores the handle from AddSheet and each Unload method
	/// resets it to -1.
	/// </summary>
	private int localVoice = -1;
	private int albumVoice = -1;
	private int routeVoice = -1;
	private int storyVoice = -1;
	private int randomVoice = -1;

	/// <summary>
	/// Set by PlayVoice for the source that started; IsPlaying consults SoundManager only for
	/// sources flagged here.
	/// </summary>
	private bool localPlaying = false;
	private bool albumPlaying = false;
	private bool routePlaying = false;
	private bool storyPlaying = false;


	/*
	 * Localボイスの読み込み
	 */
	public void LoadLocalVoice()
	{
		// Loads once; later calls keep the existing handle.
		if ( this.localVoice == -1 )
		{
			string fileName = Path.Combine( Application.streamingAssetsPath, "local_voice.acb" );
			this.localVoice = SoundManager.I.AddSheet( fileName );
		}
	}

	/**
	 * Localボイスの解放
	 */
	public void UnloadLocalVoice()
	{
		// RemoveSheet is called whether or not a sheet is loaded, then the handle is reset.
		SoundManager.I.RemoveSheet( this.localVoice );
		this.localVoice = -1;
		this.localPlaying = false;
	}


	/**
	 * アルバムボイスの読み込み
	 */
	public void LoadAlbumVoice()
	{
		if ( this.albumVoice == -1 )
		{
			string cachePath = Application.persistentDataPath + "/assets/sound/voice_album.acb";
			this.albumVoice = SoundManager.I.AddSheet( cachePath );
		}
	}

	/**
	 * アルバムボイスの解放
	 */
	public void UnloadAlbumVoice()
	{
		SoundManager.I.RemoveSheet( this.albumVoice );
		this.albumVoice = -1;
		this.albumPlaying = false;
	}


	/**
	 * 衣装ボイスの読み込み
	 * @param routeId 衣装ID
	 */
	public void LoadRouteVoice( int routeId )
	{
		// Replaces rather than adds: the previous route sheet is released first, so at most one is
		// held.
		this.UnloadRouteVoice();

		string path = GetRouteLocalPath( routeId );
		this.routeVoice = SoundManager.I.AddSheet( path );
	}

	/**
	 * 衣装ボイスの解放
	 */
	public void UnloadRouteVoice()
	{
		SoundManager.I.RemoveSheet( this.routeVoice );
		this.routeVoice = -1;
		this.routePlaying = false;
	}


	/**
	 * ストーリーボイスの読み込み
	 * @param storyId ストーリーID
	 */
	public void LoadStoryVoice( string storyId )
	{
		this.UnloadStoryVoice();

		string path = GetStoryLocalPath( storyId );
		this.storyVoice = SoundManager.I.AddSheet( path );
	}

	/**
	 * ストーリーボイスの解放
	 */
	public void UnloadStoryVoice()
	{
		SoundManager.I.RemoveSheet( this.storyVoice );
		this.storyVoice = -1;
		this.storyPlaying = false;
	}


	/**
	 * 音声が再生中かを返す
	 * @preturn {bool} 音声が再生中ならtrue
	 */
	public bool IsPlaying()
	{
		return ( this.storyPlaying && SoundManager.I.IsOtherPlaying( this.storyVoice ) ) ||
			   ( this.routePlaying && SoundManager.I.IsOtherPlaying( this.routeVoice ) ) ||
			   ( this.albumPlaying && SoundManager.I.IsOtherPlaying( this.albumVoice ) ) ||
			   ( this.localPlaying && SoundManager.I.IsOtherPlaying( this.localVoice ) );
	}

	/**
	 * ボイスを再生する
	 * @param name ファイル名
	 */
	public void PlayVoice( string name )
	{
		// A voice already playing is not interrupted; the new request is dropped.
		if ( this.IsPlaying() )
		{
			return;
		}

		// ストーリー
		if ( this.storyPlaying = SoundManager.I.PlayOther( this.storyVoice, name, true, true ) )
		{
			return;
		}

		// 衣装
		if ( this.routePlaying = SoundManager.I.PlayOther( this.routeVoice, name, true, true ) )
		{
			return;
		}

		// アルバム
		if ( this.albumPlaying = SoundManager.I.PlayOther( this.albumVoice, name, true, true ) )
		{
			return;
		}

		// ローカル
		if ( this.localPlaying = SoundManager.I.PlayOther( this.localVoice, name, true, true ) )
		{
			return;
		}
	}

	/**
	 * ボイスを停止する
	 */
	public void StopVoice()
	{
		SoundManager.I.StopOther( this.storyVoice );
		SoundManager.I.StopOther( this.routeVoice );
		SoundManager.I.StopOther( this.albumVoice );
		SoundManager.I.StopOther( this.localVoice );
		SoundManager.I.StopOther( this.randomVoice );
		// The random sheet is stopped but stays loaded until PlayRandomVoice removes it on its
		// next call.
		this.storyPlaying = this.routePlaying = this.albumPlaying = this.localPlaying = false;
	}

	/**
	 * ボイスをランダム再生する
	 * @param localVoices ローカルボイス(Enumerable)
	 * @param folderPath 指定フォルダパス
	 */
	public void PlayRandomVoice( IEnumerable<SoundConfig.LocalVoice> localVoices, string folderPath )
	{
		// 再生候補を取得
		string[] files = (Directory.Exists( folderPath ) ? Directory.GetFiles( folderPath, "*.acb" ) : null);
		// Candidates are local-sheet cues whose names match a localVoices entry's ToString, plus
		// every .acb file directly in folderPath.
		this.LoadLocalVoice();
		CriAtomEx.CueInfo[] cueInfos = SoundManager.I.GetCueInfoList( this.localVoice );
		if ( cueInfos != null )
		{
			List<string> cueNames = new List<string>();
			foreach ( var v in localVoices )
			{
				cueNames.Add( v.ToString() );
			}
			int i = 0;
			// i advances only when a cue is kept.
			while ( i < cueInfos.Length )
			{
				if ( !cueNames.Contains( cueInfos[i].name ) )
				{
					cueInfos = Utility.RemoveAt( cueInfos, i );
				}
				else
				{
					i ++;
				}
			}
		}
		int count_fl = (cueInfos == null ? 0 : cueInfos.Length);
		int count_dl = (files == null ? 0 : files.Length);

		// 「指定フォルダパス」からランダム選択
		SoundManager.I.RemoveSheet( this.randomVoice );
		// One index over both pools: e.g. 3 kept cues and 2 files give Range(0, 5); 0–2 play a
		// local cue via PlayVoice, 3–4 load files[0] or files[1] as randomVoice and play its first
		// cue. With no candidates Range(0, 0) returns 0 and neither branch runs.
		int pick_file = UnityEngine.Random.Range( 0, (count_fl + count_dl) );
		if ( pick_file < count_fl )
		{
			this.PlayVoice( cueInfos[pick_file].name );
			this.randomVoice = -1;
		}
		else if ( pick_file < (count_fl + count_dl) )
		{
			this.randomVoice = SoundManager.I.AddSheet( files[pick_file - count_fl] );

			// 再生
			cueInfos = SoundManager.I.GetCueInfoList( this.randomVoice );
			if ( cueInfos != null && cueInfos.Length > 0 )
			{
				SoundManager.I.PlayOther( this.randomVoice, cueInfos[0].name, false, true );
			}
		}
	}


	/**
	 * 衣装変更に伴う必要ファイルの削除。
	 * @param nextRouteId 次の衣装ID
	 */
	public static void OnRouteChange( int nextRouteId )
	{
		// Keeps only the next route's file in the route folder and deletes every other .acb there.
		string localPath = GetRouteLocalPath( nextRouteId );
		DeleteOthers( Application.persistentDataPath + "/assets/sound/route", localPath );
	}


	/**
	 * ストーリー選択に伴うダウンロード処理。
	 * @param storyId ストーリーID
	 */
	public static VoiceDownloader CreateStoryVoiceDownloader( string storyId )
	{
		string localPath = GetStoryLocalPath( storyId );
		DeleteOthers( Application.persistentDataPath + "/assets/sound/story", localPath );

		// Null when the story file is already on disk, so a downloader is returned only when a
		// download is needed.
		return (File.Exists( localPath ) ? null : new VoiceDownloader( GetStoryURL( storyId ), localPath ));
	}

	/**
	 * 指定ファイル以外のファイルは削除する
	 * @param fileDir ファイル格納ディレクトリ
	 * @param excludeFile このファイル以外を削除
	 */
	private static void DeleteOthers( string fileDir, string excludeFile )
	{
		if ( !Directory.Exists( fileDir ) )
		{
			return;
		}

		string[] files = Directory.GetFiles( fileDir, "*.acb", SearchOption.TopDirectoryOnly );
		foreach ( var file in files )
		{
			// Exact string comparison with the path built by the path helpers below.
			if ( file != excludeFile )
			{
				LocalFile2.Delete( file );
			}
		}
	}


	/**
	 * ダウンロード完了済みストーリーボイスファイルを削除する
	 * @param storyId ストーリーID
	 */
	public void DeleteStoryVoice( string storyId )
	{
		// The story sheet is unloaded before LocalFile2.DeleteRepeat removes its file.
		this.UnloadStoryVoice();
		LocalFile2.DeleteRepeat( GetStoryLocalPath( storyId ) );
	}



	/** ストーリーの置き場パスを取得する */
	private static string GetStoryLocalPath( string storyId )
	{
		// e.g. storyId "12" gives persistentDataPath + "/assets/sound/story/12.acb"; GetStoryURL
		// uses the same relative path.
		return Application.persistentDataPath + "/assets/sound/story/" + storyId + ".acb";
	}

	/** ストーリーのURLを取得する */
	private static string GetStoryURL( string storyId )
	{
		return "https://" + Domain.APP_CDN_DOMAIN + "/assets/sound/story/" + storyId + ".acb";
	}

	/** 衣装の置き場パスを取得する */
	private static string GetRouteLocalPath( int routeId )
	{
		// e.g. routeId 5 gives persistentDataPath + "/assets/sound/route/route_5.acb".
		return Application.persistentDataPath + "/assets/sound/route/route_" + routeId + ".acb";
	}



	/**
	 * ボイスダウンロードクラス
	 */
	public class VoiceDownloader : Downloader
	{
		private string url;
		private string savePath;

		public VoiceDownloader( string url, string savePath )
		{
			this.url = url;
			this.savePath = savePath;
		}

		//!< ダウンロード開始
		public IEnumerator StartVoiceDownload()
		{
			// Passes a 30-second timeout and a count of 1 to the Downloader base's StartDownload;
			// the caller runs the returned enumerator as a coroutine.
			return this.StartDownload( this.url, this.savePath, 30.0f, 1 );
		}
	}
}
