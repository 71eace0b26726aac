/*
 * Supplies the web, CDN and avatar server domains and the API entry URLs built from them. On first
 * access the domains are chosen from the phase reported by the data manager, with the sandbox
 * values as the default. The web environment is set to the same phase, and later accesses reuse
 * the stored values. SetDomain lets a non-sandbox build override the domains by hand.
 */
using UnityEngine;

/// <summary>
/// Domain.
/// ドメイン管理クラス
/// </summary>
public static class Domain
{
	private static bool	domainInit		= false;

	private static string domainWeb        = "web.sandbox.example:10080";
	private static string domainCdn        = "cdn.sandbox.example";
	private static string domainAva        = "avatar.sandbox.example:10080";

	private static void DomainInit()
	{
		// The domains are chosen only once; domainInit makes later calls return at once.
		if (domainInit == true)
		{
			return;
		}

		switch (SOLBENEXDataManager.I.GetPhase())
		{
		// Sandbox keeps the initial field values, and so does any phase not listed here.
		case SOLBENEXDataManager.LgPhase.Sandbox:
		{
			Debug.Log("SET DOMAIN SANDBOX");
		}
			break;
		case SOLBENEXDataManager.LgPhase.Alpha:
		{
			Debug.Log("SET DOMAIN ALPHA");

			domainWeb = "web.alpha.example:10080";
			domainCdn = "cdn.alpha.example/alpha";
			domainAva = "api.alpha.example:10080";
		}
			break;
		case SOLBENEXDataManager.LgPhase.Real:
		{
			Debug.Log("SET DOMAIN REAL");

			domainWeb = "web.real.example:10080";
			domainCdn = "cdn.real.example/real";
			domainAva = "api.real.example:10080";
		}
			break;
		}

		LGWeb.SetEnv(SOLBENEXDataManager.I.GetPhase());

		domainInit = true;
	}

	/// <summary>
	/// デバッグサーバー指定用
	/// </summary>
	/// <param name="webServer">Web server.</param>
	/// <param name="cdnServer">Cdn server.</param>
	/// <param name="apiServer">Api server.</param>
	public static void SetDomain(string webServer, string cdnServer, string apiServer)
	{
		// Manual domains are ignored in the sandbox phase.
		if(SOLBENEXDataManager.I.GetPhase() == SOLBENEXDataManager.LgPhase.Sandbox)
		{
			return;
		}

		Debug.Log("SET DOMAIN LAN");
		domainInit = true;

		// An empty argument keeps the current value but clears domainInit. The next property
		// access then reruns DomainInit, which in the alpha and real phases overwrites all three
		// domains, including any set here.
		if (0 < webServer.Length) 
		{
			Debug.Log("SET GAME SERVER");
			domainWeb = webServer;
		}
		else
		{
			domainInit = false;
		}

		if (0 < cdnServer.Length) 
		{
			Debug.Log("SET CDN SERVER");
			domainCdn = cdnServer;
		}
		else
		{
			domainInit = false;
		}

		if (0 < apiServer.Length) 
		{
			Debug.Log("SET API SERVER");
			domainAva = apiServer;
		}
		else
		{
			domainInit = false;
		}

		LGWeb.SetEnv(SOLBENEXDataManager.I.GetPhase());
	}

	/// <summary>
	/// ゲームドメイン
	/// </summary>
	/// <value>domain</value>
	public static string APP_DOMAIN {
		get
		{ 
			DomainInit();
			return domainWeb; 
		}
	}

	/// <summary>
	/// CDN用ドメイン
	/// </summary>
	/// <value>domain</value>
	public static string APP_CDN_DOMAIN {
		get
		{ 
			DomainInit();
			return domainCdn; 
		}
	}
	/// <summary>
	/// アバター用ドメイン
	/// </summary>
	/// <value>domain</value>
	public static string APP_AVATAR_DOMAIN {
		get
		{ 
			DomainInit();
			return domainAva; 
		}
	}

	public static string ENTRY_POINT {
		get { return "http://" + APP_DOMAIN + "/index.php/akuma/api";			}
	}

	public static string WEBVIEW_ENTRY_POINT {
		get { return "http://" + APP_DOMAIN + "/index.php";			}
	}
}
