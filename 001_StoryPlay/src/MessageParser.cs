using UnityEngine;
using System.Collections.Generic;
using System;

public class UniWebViewHelper
{
    /// <summary>
    /// Passing true makes any call a compile error.
    /// </summary>
    [Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.", true)]
    public static bool RunningOnRetinaIOS()
    {
        return false;
    }

    public static int screenHeight
    {
        get
        {
            return Screen.height;
        }
    }

    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }
}

[System.Serializable]
/// <summary>
/// Used to set insets of UniWebView. Inset is the distance between screen and webview.
/// </summary>
public class UniWebViewEdgeInsets
{
    /// <summary>
    /// Inset distance on top.
    /// </summary>
    public int top;

    /// <summary>
    /// Inset distance on left.
    /// </summary>
    public int left;

    /// <summary>
    /// Inset distance on bottom.
    /// </summary>
    public int bottom;

    /// <summary>
    /// Inset distance on right.
    /// </summary>
    public int right;

    /// <summary>
    /// Initialize a new UniWebViewEdgeInsets with insets on all four edges
    /// </summary>
    /// <param name="aTop"></param>Top inset distance
    /// <param name="aLeft"></param>Left inset distance
    /// <param name="aBottom"></param>Bottom insest distance
    /// <param name="aRight"></param>Right insest distance
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        this.top = aTop;
        this.left = aLeft;
        this.bottom = aBottom;
        this.right = aRight;
    }

    /// <summary>
    /// Sums the fields, so equal insets hash alike but (1,0,0,0) and (0,1,0,0) also collide.
    /// </summary>
    public override int GetHashCode()
    {
        return (this.top + this.left + this.bottom + this.right).GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Exact type match, so a subclass instance never equals a base one.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
        return (top == inset.top) && (left == inset.left) && (bottom == inset.bottom) && (right == inset.right);
    }

    /// <summary>
    /// Calls Equals on the left operand, so that operand must not be null.
    /// </summary>
    public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return inset1.Equals(inset2);
    }

    public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !inset1.Equals(inset2);
    }
}

public struct UniWebViewMessage
{
	public string rawMessage {get; private set;}
	public string scheme {get; private set;}
	public string path {get; private set;}
	public Dictionary<string,string> args {get; private set;}

	/// <summary>
	/// Without "://" the error is logged and scheme, path and args stay null.
	/// </summary>
	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;
		string[] urlParts = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);
		if (urlParts.Length >= 2) {
			scheme = urlParts[0];
			string urlBody = string.Empty;
			for (int i = 1; i < urlParts.Length; i++) {
				urlBody += urlParts[i];
			}
			// Only text between the first and second '?' is parsed as the query.
			string[] pathArgs = urlBody.Split("?"[0]);
			path = pathArgs[0];
			args = new Dictionary<string, string>();
			if (pathArgs.Length > 1) {
				string[] pairs = pathArgs[1].Split("&"[0]);
				foreach(string pair in pairs) {
					// Pairs without '=' are skipped, a repeated key keeps its last value, and
					// "k=a=b" yields "a".
					string[] arg = pair.Split("="[0]);
					if (arg.Length > 1) {
						args[arg[0]] = WWW.UnEscapeURL(arg[1]);
					}
				}
			}
		} else {
			Debug.LogError ("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
