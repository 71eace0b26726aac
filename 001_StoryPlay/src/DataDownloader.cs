/*
 * Downloads one URL at a time into a local file and exposes done, error and progress values for
 * callers to poll. StartDownload refuses to begin while a previous download is still running. A
 * coroutine then fetches the URL with a ten-second timeout and rejects failed, empty or
 * server-flagged responses. New files are written directly, creating folders as needed, while
 * existing files are replaced through a temporary file. Static helpers delete or read local files
 * and directories without needing an instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;


/// <summary>
/// データダウンローダークラス
/// </summary>
public class DataDownloader : MonoBehaviour
{
	/// <summary>
	/// The shape of a JSON error body. A result of 1 marks the download as failed.
	/// </summary>
	private struct ServerResultData
	{
		public int 			result;
		public string 		message;
	}

	public enum SystemFileType
	{
		FILE,
		DIRECTORY,
		NONE,
	}

	/// <summary>
	/// エラーの種類
	/// </summary>
	public enum ErrorStatusType
	{
		DEFAULT = 0,		//初期化
		DOWNLOAD_ERROR,		//URLの取得に失敗
		WRITING_ERROR,		//ファイルの出力に失敗
		FILE_OPERATION_ERROR, // ファイルの操作に失敗
	};

	/// <summary>
	/// Starts true so the first StartDownload is allowed. It is false only while a download
	/// coroutine is running.
	/// </summary>
	private bool _isDownloadDoneFlag = true;
	private bool _isDownloadErrorFlag = false;

	private float _progress = 0f;

	public ErrorStatusType _ErrorStatus = ErrorStatusType.DEFAULT;

	public static void DeleteAllLocalData()
	{
		if( Directory.Exists( Application.persistentDataPath ) )
		{
			Directory.Delete( Application.persistentDataPath, true );
		}
	}

	/// <summary>
	/// temporaryCacheフォルダ内の一時ファイルをすべて削除する
	/// </summary>
	public static void DeleteAllLocalTempData()
	{
		if( Directory.Exists( Application.temporaryCachePath ) )
		{
			Directory.Delete( Application.temporaryCachePath, true );
		}
	}

	/// <summary>
	/// 指定したパスのファイルの削除を行う
	/// 指定したパスのファイルが無かったら何もしない。
	/// ファイル以外が指定された場合も何もしない。
	/// </summary>
	/// <param name="filePath">File path.</param>
	public static void DeleteData( string filePath )
	{
		if( File.Exists( filePath ) )
		{
			File.Delete( filePath );
		}
	}
	
	/// <summary>
	/// ファイルもしくはディレクトリを削除する
	/// </summary>
	/// <returns>0=ファイルシステムが存在してなかったので実行しないとき、もしくは削除に失敗したとき
	///         1=ファイルもしくはディレクトリを実行したとき</returns>
	public static int DeletePathData( string filePath )
	{
		// Returns 1 only when a delete ran without throwing. A missing path gives 0 without any
		// error, and so does any exception.
		int deletStatus = 0;
		
		try
		{
			switch( GetSystemFileType( filePath ) )
			{
			case SystemFileType.FILE:
				File.Delete( filePath );
				deletStatus = 1;
				break;
				
			// ディレクトリ内のファイルも全て削除する
			case SystemFileType.DIRECTORY:
				Directory.Delete( filePath, true );
				deletStatus = 1;
				break;
			}
		}
		catch
		{
			deletStatus = 0;
			return deletStatus;
		}
		
		return deletStatus;
	}
	
	
	/// <summary>
	/// ファイルもしくはディレクトリの存在チェックを行う
	/// </summary>
	/// <returns>FILE      = ファイルが存在するとき
	///         DIRECTORY = ディレクトリが存在してるとき
	///         NONE      = ファイルが存在していないとき</returns>
	public static SystemFileType GetSystemFileType( string filePath )
	{
		// A file is checked before a directory. A null or missing path gives NONE, since both
		// checks then return false.
		if( File.Exists( filePath ) )
		{
			// ファイルが存在している場合
			return (SystemFileType.FILE);
		}
		else if( Directory.Exists( filePath ) )
		{
			// ディレクトリが存在している場合
			return (SystemFileType.DIRECTORY);
		}

		// ファイルもディレクトリも存在していない場合
		return (SystemFileType.NONE);
	}

	public static byte[] ReadLocalData( string filePath )
	{
		// Returns null both for a missing file and for any read error, so callers cannot tell the
		// two apart.
		if( File.Exists( filePath ) )
		{
			try
			{
				return File.ReadAllBytes( filePath );
			}
			catch
			{
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// ダウンロードを開始。引数に指定したファイルパスに保存する
	/// </summary>
	/// <param name="filePath">保存するファイルへのパス</param>
	/// <param name="requestUrl">ダウンロード対象のURL</param>
	public void StartDownload( string filePath, string requestUrl )
	{
		//エラーチェック
		if (_isDownloadDoneFlag == false)
		{
			Debug.LogError( "Download Failed:前回の処理が完了していません." );
			return;
		}

		//変数初期化
		_isDownloadErrorFlag = false;
		_isDownloadDoneFlag = false;

		//アップデートかどうか
		bool updateFlag = false; 
		// Whether the target exists is checked now, before downloading, and decides between
		// replacing and creating the file later.
		if (File.Exists( filePath ) == true) 
		{
			updateFlag = true;
		} 

		StartCoroutine( StartWwwAccess( filePath, requestUrl, updateFlag ) );
	}


	IEnumerator StartWwwAccess( string filePath, string requestUrl, bool updateFlag )
	{
		_progress = 0f;

		//WWWにURLを渡して通信開始
		WWW www = new WWW( requestUrl );

		float elapsedTime    = 0.0f;

		//処理が終わるまで監視
		while (!www.isDone)
		{
			_progress = www.progress;
			// The timeout counts frame time from when polling starts. After 10 seconds the loop
			// exits with the request unfinished, and the failure check below catches that.
			elapsedTime += Time.deltaTime;
			//タイムアウト判定
			if (elapsedTime >= 10.0f) {
				
				break;
			}
			yield return null;
		}
		
		_progress = www.progress;
		
		bool	resultNotFound 		= false;	// サーバーデータ
		try{

			// Only a body that parses as this struct with result 1 counts as a server-side
			// failure. A parse error, such as on binary content, leaves the flag false and the
			// download proceeds.
			ServerResultData	serverData	= JsonMapper.ToObject<ServerResultData>( www.text );
			resultNotFound			= (serverData.result == 1);

		} catch {
			resultNotFound			= false;
		}
		
				
		//異常終了
		if ( !www.isDone || !string.IsNullOrEmpty( www.error ) || 0 >= www.bytes.Length || resultNotFound ) {

			Debug.LogError( "Download Failed:" + www.error);
			Debug.LogError( "Access URL:" + requestUrl);
			Debug.LogError( "Bytes Size:" + (www.isDone ? www.bytes.Length : 0));
			
			_isDownloadDoneFlag		= true;
			_isDownloadErrorFlag	= true;
			_ErrorStatus			= ErrorStatusType.DOWNLOAD_ERROR;
			yield break;
		}

		// The write helpers set the error flag themselves on failure. Done is set true below in
		// either case.
		if( updateFlag == true )
		{
			UpdateFile( filePath, www.bytes );
		}
		else
		{
			CreateFile( filePath, www.bytes );
		}

		_isDownloadDoneFlag = true;
		
		yield break;
	}

	/// <summary>
	/// ファイルを作成する
	/// フォルダが存在しない場合は、前まで作成してからファイルを作成する
	/// </summary>
	/// <param name="filePath">File path.</param>
	private void CreateFile( string filePath, byte[] 	bytes )
	{
		string directoryName = Path.GetDirectoryName (filePath);

		//存在しないディレクトリだったら、作成して、ファイルを生成する
		try {

			if( Directory.Exists( directoryName ) == false ) 
			{
				// Any missing parent folders are created before the file is written.
				Directory.CreateDirectory( directoryName );
			}


			File.WriteAllBytes( filePath, bytes );

		} catch {
			Debug.LogError( "CreateFile Failed:\n" + filePath + "["+ bytes.Length +"]" );

			_isDownloadErrorFlag 	= true;
			_ErrorStatus 			= ErrorStatusType.WRITING_ERROR;

			// A partial file is removed. The storage error popup is shown only if it is not
			// already showing.
			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}

			// 容量ない
			if( StorageErrorPopupManager.I.IsShowPopup == false )
			{
				DebugLogManager.I.DebugWarningLog( "StorageError" );
				StorageErrorPopupManager.I.ShowPopup( StorageErrorPopupManager.BootType.TopType );
			}
		}
    }

	/// <summary>
	/// ファイルを更新する
	/// </summary>
	/// <param name="filePath">File path.</param>
    private void UpdateFile( string filePath, byte[] bytes )
	{
		// 先に ( api でいうテンポラリとしてファイルを置いておく )
		string tmpFilePath	= filePath + ".tmp";
		try
		{
			// Writing to the path plus ".tmp" first leaves the existing file untouched if this
			// write fails.
			File.WriteAllBytes( tmpFilePath, bytes );
		}
		catch
		{
			Debug.LogError( "UpdateFile Failed" );

			_isDownloadErrorFlag = true;
			_ErrorStatus = ErrorStatusType.WRITING_ERROR;

			if (File.Exists(tmpFilePath)) {
				File.Delete(tmpFilePath);
			}

			// 容量ない
			if( StorageErrorPopupManager.I.IsShowPopup == false )
			{
				DebugLogManager.I.DebugWarningLog( "StorageError" );
				StorageErrorPopupManager.I.ShowPopup( StorageErrorPopupManager.BootType.TopType );
			}

			return;
		}

		// ファイルの置き換え
		try
		{
			// 消える瞬間をなくすために、消すのではなく、置き換える
			File.Delete( filePath );
			// The existing file is deleted and the temporary file moved into its place. If this
			// step throws, any file still at the target path is deleted.
			File.Move( tmpFilePath, filePath );
		}
		catch
		{
			Debug.LogError( "UpdateFile Failed" );
			
			_isDownloadErrorFlag = true;
			_ErrorStatus = ErrorStatusType.FILE_OPERATION_ERROR;

			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}
	}

	
	public bool isDone()
	{
		return _isDownloadDoneFlag;
	}
	

	public bool isError()
	{
		return _isDownloadErrorFlag;
	}

	public int isErrorStatus()
	{
		// Returns the enum's numeric value: 0 default, 1 download, 2 writing, 3 file operation.
		return System.Convert.ToInt16( _ErrorStatus );
	}

	public float getProgress()
	{
		return _progress;
	}

}
