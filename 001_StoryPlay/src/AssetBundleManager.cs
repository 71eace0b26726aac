/*
 * Loads Unity asset bundles, either from a URL or from a file beside a given path, and keeps each
 * one under its file name so Get can hand out assets by package and asset name. Each load wraps
 * the name and URL in a RequestItem, and Request waits in a loop until the WWW download finishes
 * before storing the bundle in _Assets. Get reads that same dictionary, so a package must have
 * loaded before its assets can be fetched. A single shared instance is reached through Singleton.
 */
using UnityEngine;
using System ;
using System.Collections.Generic;
using System.IO;
internal class AssetBundleManager
{
    private class RequestItem
    {
        public string Package;   // パッケージ名
        public string Url;       // パス
    }

    private static AssetBundleManager _Instance;
    /// <summary>
    /// Keyed by file name alone, so two URLs that end in the same name share one entry, and the
    /// first bundle stored is the one kept.
    /// </summary>
    private Dictionary<string, AssetBundle> _Assets =
        new Dictionary<string, AssetBundle>();

    private AssetBundleManager()
    {
    }

    public static AssetBundleManager Singleton()
    {
        if( _Instance == null )
        {
            _Instance = new AssetBundleManager();
        }

        return _Instance;
    }

    public void Load( string self, string package)
    {
        string dir = Path.GetDirectoryName( self );
        StoryPlay.Log.Singleton().Info = "AssetBundleManager.Load(): Self=" + dir;

        string path = Path.Combine( dir, package );
        Load( "file:///" + path );
    }

    public string Load(string url)
    {
        string package = Path.GetFileName(url);

        RequestItem item = new RequestItem();
        item.Package = package;
        item.Url = url;

        Request( item );

        return package;
    }
    
    public UnityEngine.Object Get( string package, string name)
    {
        // Returns null for a package that was never loaded or whose load failed.
        if( _Assets.ContainsKey( package ) == false )
        {
            return null;
        }

        AssetBundle bundle = _Assets[package];
        UnityEngine.Object asset = bundle.Load( name );

        return asset;
    }

    private void Request(object p)
    {
        try
        {
            RequestItem item = p as RequestItem;
            if( item == null )
            {
                return ;
            }

            // The URL is escaped before use. request.assetBundle is read once the download
            // has finished.
            WWW request = new WWW( Uri.EscapeUriString( item.Url ) );
            while( request.isDone == false )
            {
            }

            AssetBundle bundle = request.assetBundle;
            // When no bundle came back, nothing is stored and nothing is logged.
            if( bundle == null )
            {
                return ;
            }

            if( _Assets.ContainsKey( item.Package ) == false )
            {
                _Assets.Add( item.Package, request.assetBundle );
            }

            StoryPlay.Log.Singleton().Info = "AssetBundleManger.Request(): package=" + item.Package;
        }
        catch (Exception e)
        {
            // Any exception is only logged, so a caller finds out about the failure only when Get
            // returns null.
            StoryPlay.Log.Singleton().Error = "AssetBundleManger.Request(): " + e.Message;
        }
    }
}
