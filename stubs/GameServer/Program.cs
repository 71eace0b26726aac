// Stand-in for the game's server: answers each API path from a response file; no game rules.
// Usage: GameServer <port> <folder>. The API path "/a/b/c" is answered from <folder>/a/b/c.json, a file
// {"status":..,"data":[..],"user":{..}} (the verify answer gets its request's txid); any other URL path is
// served as a plain file of <folder> (the CDN). stubs/GameServer/answers holds the sign-in's answers.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;

public static class GameServer
{
	const string API = "/index.php/akuma/api";
	const string VERIFY = "/solbenex/verify/verify";

	public static void Main( string[] args )
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add( "http://127.0.0.1:" + int.Parse( args[0] ) + "/" );
		listener.Start();
		string folder = Path.GetFullPath( args[1] );
		Console.WriteLine( "listening on 127.0.0.1:" + args[0] + ", answering from " + folder );
		while ( true )
		{
			HttpListenerContext context = listener.GetContext();
			try { Serve( context, folder ); }
			catch ( Exception e ) { Console.Error.WriteLine( e ); context.Response.StatusCode = 500; }
			finally { context.Response.Close(); }
		}
	}

	static void Serve( HttpListenerContext context, string folder )
	{
		HttpListenerRequest request = context.Request;
		string path = Uri.UnescapeDataString( request.Url.AbsolutePath );
		byte[] body;
		if ( path != API )
		{
			string file = Path.Combine( folder, path.TrimStart( '/' ) );
			if ( !File.Exists( file ) ) { context.Response.StatusCode = 404; return; }
			body = File.ReadAllBytes( file );
		}
		else
		{
			byte[] post;
			using ( MemoryStream stream = new MemoryStream() ) { request.InputStream.CopyTo( stream ); post = stream.ToArray(); }
			// Header and body as ApiRequest.SendRequests makes them: the signature is the MD5 of the encrypted body.
			JsonData auth = JsonMapper.ToObject( Crypt.DecryptTkd( request.Headers["akuma_ns_app_auth"] ?? "" ) );
			if ( (string)auth["signature"] != Crypt.CalcMD5( post ) ) { context.Response.StatusCode = 400; return; }
			string[] query = Uri.UnescapeDataString( request.Url.Query.TrimStart( '?' ) ).Split( '&' );
			JsonData requests = JsonMapper.ToObject( Crypt.DecryptTkd( Encoding.UTF8.GetString( post ) ) );
			body = Encoding.UTF8.GetBytes( Crypt.CryptTkd( Answer( requests, query, folder ).ToJson() ) );
		}
		context.Response.ContentType = "text/plain";
		context.Response.OutputStream.Write( body, 0, body.Length );
	}

	// One answer for the batch: the data elements of each path's file carry that request's id; the first
	// non-zero status (with its error) wins; the other keys (user, tutorial_lesson, ...) are copied as they are.
	static JsonData Answer( JsonData requests, string[] query, string folder )
	{
		JsonData result = JsonMapper.ToObject( "{\"status\":0,\"data\":[]}" );
		for ( int i = 0; i < requests.Count; i++ )
		{
			string method = (string)requests[i]["method"];
			Console.WriteLine( "answering " + method );
			string file = Path.Combine( folder, method.TrimStart( '/' ) + ".json" );
			JsonData answer = !query.Contains( method ) ? Error( "path not in the query: " + method )
				: File.Exists( file ) ? JsonMapper.ToObject( File.ReadAllText( file ) )
				: Error( "no response file for " + method );
			bool first = (int)result["status"] == 0;
			foreach ( string key in answer.Keys )
			{
				if ( key == "data" )
				{
					foreach ( JsonData element in answer[key] )
					{
						element["id"] = requests[i]["id"];
						// The verify protocol answers with the txid its request sent.
						if ( method == VERIFY ) { element["data"]["txid"] = requests[i]["params"]["txid"]; }
						result["data"].Add( element );
					}
				}
				else if ( key != "status" && key != "error" && key != "error_code" || first )
				{
					result[key] = answer[key];
				}
			}
		}
		return result;
	}

	static JsonData Error( string message )
	{
		JsonData error = JsonMapper.ToObject( "{\"status\":1,\"data\":[]}" );
		error["error"] = message;
		return error;
	}
}
