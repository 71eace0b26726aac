/*
 * Wraps a WWW request as an enumerator. It yields float progress while loading, then a private
 * success marker, a timeout marker or the error string, and GetResult classifies whichever value
 * is current. A retry helper builds a new request for each attempt and stops after the first
 * success.
 */
using UnityEngine;
using System;
using System.Collections;

public static class RequestExtension
{
	public enum Result
	{
		Success,
		Error,
		Timeout,
		Loading,
		Unknown,
	}

	/// <summary>
	/// The markers are type objects compared by reference, so no value yielded from elsewhere can
	/// match them.
	/// </summary>
	private static readonly object SUCCESS_ID = typeof(RequestExtension);
	private static readonly object TIMEOUT_MESSAGE = typeof(TimeoutType);
	private class TimeoutType { }

	public static Result GetResult (this IEnumerator enumerator)
	{
		var current = enumerator.Current;

		if ( current == SUCCESS_ID )
			return Result.Success;
		else if ( current == TIMEOUT_MESSAGE )
			return Result.Timeout;
		else if ( current is float )
			return Result.Loading;
		else if ( current is string )
			return Result.Error;
		else
			return Result.Unknown;
	}

	public static IEnumerator WithTimeout (this WWW www, float timeOut)
	{
		var time = Time.time;
		var progress = 0.0f;

		while ( !www.isDone )
		{
			if ( www.progress > progress )
			{
				progress = www.progress;
				time = Time.time;
			}

			// The timer restarts whenever progress rises, so the timeout measures a stall rather
			// than the total time. With timeOut 10, progress stuck at 0.4 for 10 seconds ends in a
			// timeout.
			if ( Time.time - time < timeOut )
				yield return www.progress;
			else
			{
				Debug.LogError (string.Format ("Timeout[{0}s]:{1}" , timeOut , www.url) );
				yield return TIMEOUT_MESSAGE;
				yield break;
			}
		}

		if ( www.error != null )
		{
			Debug.LogError (www.error);
			yield return www.error;
			yield break;
		}

		yield return SUCCESS_ID;
	}

	public static IEnumerator WithTimoutAndTries (Func<WWW> wwwGen , float timeOut , int tryNum)
	{
		// A tryNum of 0 or less makes no request at all.
		for ( int i = 0; i < tryNum; ++i )
		{
			var www = wwwGen.Invoke ();
			var req = www.WithTimeout (timeOut);
			while ( req.MoveNext () ) yield return req.Current;

			if ( req.Current == SUCCESS_ID ) break;

			// Each failed attempt before the last is disposed before the next WWW is generated.
			if ( i < tryNum - 1 )
			{
				www.Dispose ();
				www = null;
			}
		}

		yield break;
	}
}
