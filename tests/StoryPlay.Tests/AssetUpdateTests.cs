using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// A downloading scene asks for the asset list, fetches the listed files from the CDN while it shows
// the download, then drops its DownloadUnit.
[Collection("GameServer")]
public class AssetUpdateTests
{
	readonly GameServerHost server;

	// A scene whose serialized download settings are on, as a scene file sets them.
	class DownloadingScene : SceneController { }

	public AssetUpdateTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void TheListedFilesAreDownloadedAndTheListKept() {
		string asset = "assets/test/" + Guid.NewGuid().ToString("N") + ".bytes";
		server.Write(asset, "asset body");
		server.Respond("/dlc/version/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"assetbundle_version\":7,\"dlc_data\":[{\"download_group\":2,\"dlc_path\":\"" + asset + "\",\"version\":3}]}]}");
		string file = Path.Combine(Application.persistentDataPath, asset);
		DlcItem kept = null;
		GameObject scene = null;
		string log;
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			scene = new GameObject("Scene");
			scene.SetActive(false);
			DownloadingScene controller = scene.AddComponent<DownloadingScene>();
			typeof(SceneController).GetField("doDownload", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, true);
			typeof(SceneController).GetField("downLoadGroup", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, DownloadGroup.BootPrologue);
			scene.SetActive(true);
		}, () => { kept = DownloadItemUtility.Find(DownloadManager.LoadLocalFileList(), asset); return kept != null && kept.downloaded && !scene.GetComponent<DownloadUnit>(); }, out log);
		Assert.True(done, log);
		Assert.Equal(3, kept.version);
		Assert.Equal(7, PlayerPrefs.GetInt("assetbundle_version"));
		Assert.Equal("asset body", File.ReadAllText(file));
	}
}
