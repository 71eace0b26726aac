/// <summary>
/// Callback that receives a link path and its arguments as string-to-string pairs.
/// </summary>
public delegate void WebViewLinkHandler(string path, System.Collections.Generic.Dictionary<string, string> arguments);
