/*
 * Plays a story movie full screen on a handheld device. Play does nothing when no MovieResource is
 * set or the movie is null. Otherwise it starts a coroutine that copies the movie out of
 * StreamingAssets into persistent storage and plays that copy.
 */
using StoryPlay;
using System;
using System.Collections;
using UnityEngine;

// <summary>
// Play movie on smartphone.
// </summary>
class MoviePlayer : UnityEngine.MonoBehaviour
{

	public MovieResource Download;
	
	public void Play(ArticleMovie movie)
	{
		if (this.Download == null || movie == null)
		{
			return;
		}
		StartCoroutine(this.PlayAndroidStreamingMovie(movie.Name));
	}

	void PlaySmartphoneMovie(string name)
	{
		if (name == null)
		{
			return;
		}
		string path = this.Download.GetPath(name);
		if (!string.IsNullOrEmpty(path))
		{
			Log.Singleton().Info = "PlaySmartphoneMovie(): " + path;
			Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Hidden);
		}
	}

	/// <summary>
	/// Unlike Android, iPhone can read movie directly.
	/// </summary>
	string GetStreamingPath(string name)
	{
		return Application.streamingAssetsPath + "/" + name;
	}

	/// <summary>
	/// Reads the movie through WWW, writes the bytes under persistentDataPath and plays the written
	/// file. A read or write error is logged with its stack trace instead of being thrown.
	/// </summary>
	IEnumerator PlayAndroidStreamingMovie(string name)
	{
		var www = new WWW(GetStreamingPath(name));
		yield return www;

		try
		{
			if (!string.IsNullOrEmpty(www.error) || www.bytes == null)
			{
				throw new Exception(www.error);
			}

			string unpackedPath = Application.persistentDataPath + "/" + name;
			
			System.IO.File.WriteAllBytes(unpackedPath, www.bytes);

			Handheld.PlayFullScreenMovie(unpackedPath, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
		catch (Exception e)
		{
			Log.Singleton().Error = "PlayAndroidStreamingMovie(): " + e.Message + " @" + e.StackTrace;
		}
	}

	/// <summary>
	/// Once the file is found, it waits one frame, then passes the bare name rather than the full
	/// streaming path.
	/// </summary>
	IEnumerator PlayIphoneStreamingMovie(string name)
	{
		if ( System.IO.File.Exists(GetStreamingPath(name)) == false ) yield break;
		yield return 0;
			
		try
		{
			Handheld.PlayFullScreenMovie(name, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
		catch (Exception e)
		{
			Log.Singleton().Error = "PlayIphoneStreamingMovie(): " + e.Message + " @" + e.StackTrace;
		}
	}
}
