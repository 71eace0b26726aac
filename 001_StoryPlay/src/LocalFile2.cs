/*
 * Wraps file reads, writes and deletions with done and error flags for coroutine callers. Write
 * and Read run synchronously and record completion and any exception. ReadTexture loads a cached
 * file into a texture. DeleteRepeat falls back to a hidden persistent object whose components
 * retry a failed deletion once a second.
 */
using UnityEngine;
using System;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// 非同期で端末のストレージへの読み書きを行う。
/// </summary>
public class LocalFile2
{
	/// <summary>
	/// 書き込みの成功時に設定する値。
	/// </summary>
	public readonly object SUCCESS_ID = typeof(LocalFile2);
	/// <summary>
	/// ReadTextureの成功時に返す値。
	/// </summary>
	public static readonly object READ_SUCCESS_ID = typeof(LocalFile2);

	bool writeIsDone = false;
	object writeSuccess = null;
	Exception writeError = null;

	/// <summary>
	/// 指定したパスにbyte配列を書き込む。
	/// </summary>
	public void Write(string path, byte[] data)
	{
		string dir = Path.GetDirectoryName(path);
		try
		{
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllBytes(path, data);
			writeSuccess = SUCCESS_ID;
		}
		catch (Exception e)
		{
			// On failure, any partially written file at the path is removed before the error is
			// stored.
			if (File.Exists(path))
			{
				Debug.Log(string.Format("FileDelete:{0}", path));
				File.Delete(path);
			}
			Debug.LogException(e);
			writeError = e;
		}
		finally
		{
			writeIsDone = true;
		}
	}

	/// <summary>
	/// 書き込みが終了したかどうかを示すbool値。
	/// </summary>
	public bool WriteIsDone()
	{
		return writeIsDone;
	}
	
	/// <summary>
	/// 書き込みのエラー情報
	/// </summary>
	public Exception IsWriteError()
	{
		return writeError;
	}
	
	bool readIsDone = false;
	object readSuccess = null;
	Exception readError = null;

	/// <summary>
	/// 指定したパスのbyte配列を読み込む。
	/// </summary>
	public byte[] Read(string path)
	{
		// A missing file returns null without setting readIsDone or readError; an exception also
		// returns null but records the error.
		if (!File.Exists(path))
		{
			return null;
		}
		byte[] res = null;
		try
		{
			res = File.ReadAllBytes(path);
		}
		catch (Exception t)
		{
			Debug.LogException(t);
			readError = t;
		}
		finally
		{
			readIsDone = true;
		}
		return res;
	}

	/// <summary>
	/// 読み込みが終了したかどうかを示すbool値。
	/// 気を付けるのは、ファイルが存在しなかったりreadorwrite権限が無かったりなどで
	/// 読み取られた値がnullだったケースもあるということ。
	/// </summary>
	public bool ReadIsDone()
	{
		return readIsDone;
	}

	/// <summary>
	/// 読込エラー
	/// </summary>
	public Exception IsReadError()
	{
		return readError;
	}

	/// <summary>
	/// 指定したパスでキャッシュされているbyte配列を指定したTextureに上書きで読み込み、
	/// READ_SUCCESS_IDを返す。
	/// Textureの更新は 
	/// myTexture.LoadImage(File.ReadAllBytes(path)); を実行するので、
	/// このメソッドを呼ばなくても可能。
	/// </summary>
	public static System.Collections.IEnumerator ReadTexture(string path, Texture2D texture)
	{
		LocalFile2 cache = new LocalFile2();
		byte[] data = cache.Read(path);
		if (data == null)
		{
			// When no data was read, the enumerator ends without yielding, so a caller checking
			// for READ_SUCCESS_ID finds none.
			yield break;
		}
		texture.LoadImage(data);
		yield return READ_SUCCESS_ID;
	}

	/// <summary>
	/// 指定したパスのファイル、ディレクトリを削除する。
	/// ファイルが削除できなかったときfalseを返す。
	/// </summary>
	public static bool Delete(string path)
	{
		try
		{
			// A path that is neither a file nor a directory counts as deleted and returns true;
			// false comes only from an exception.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			else if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	static GameObject cachedObject;

	/// <summary>
	/// 指定したパスのファイル、ディレクトリを繰り返し削除する。削除できない場合は一定回数で止まる。
	/// </summary>
	public static void DeleteRepeat(string path)
	{
		if (Delete(path))
		{
			return;
		}

		if (!cachedObject)
		{
			cachedObject = new GameObject("TimeoutDeleter");
			Object.DontDestroyOnLoad(cachedObject);
		}
		// Each failed path gets its own component on the one shared object.
		TimeoutDeleter comp = cachedObject.AddComponent<TimeoutDeleter>();
		comp.path = path;
	}

	class TimeoutDeleter : MonoBehaviour
	{
		public string path;
		int count = 1;

		void Awake()
		{
			DontDestroyOnLoad(this);
			InvokeRepeating("DeleteTry", 1f, 1f);
		}

		void DeleteTry()
		{
			// The first retry runs one second after Awake, then once a second. count starts at 1
			// and the check short-circuits, so failed retries raise it to 2, 3, 4 and 5, and it
			// stops after the fourth retry, about four seconds in.
			if (LocalFile2.Delete(path) || (++count) == 5)
			{
				// Counted before this component is removed, so the last remaining deleter also
				// destroys the shared object and the next DeleteRepeat creates a fresh one.
				bool destroy = cachedObject.GetComponents<TimeoutDeleter>().Length == 1;
				DestroyImmediate(this);
				if (destroy)
				{
					Destroy(cachedObject);
					cachedObject = null;
				}
			}
		}
	}

	/// <summary>
	/// アプリが保存しているすべてのファイルを削除する。
	/// 起動中にファイルが削除された場合の挙動は未テスト。
	/// </summary>
	public static bool DeleteAll()
	{
		// Deletes the whole persistent data folder recursively.
		return Delete(Application.persistentDataPath);
	}

	/// <summary>
	/// アプリが保存しているすべての一時的なファイルを削除する。
	/// 起動中にファイルが削除された場合の挙動は未テスト。
	/// </summary>
	public static bool DeleteAllTemporary()
	{
		return Delete(Application.temporaryCachePath);
	}
}
