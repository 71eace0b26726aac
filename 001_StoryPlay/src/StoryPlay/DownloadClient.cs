/*
 * Downloads files by URL into a local folder and tracks each file name's state in a shared status
 * table, so a name is fetched by at most one worker at a time and reused once cached. RootDir must
 * be chosen first, for example with CheckWritableStorage, before RequestAsync or RequestSync is
 * called and progress is read with GetStatus. Requests go through WorkRequest, which claims the
 * name under the table's lock, reads the response into memory and writes it with Save. GetStatus
 * also counts a file already on disk as Ready, so files cached by an earlier run are not fetched
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StoryPlay
{
	public class DownloadClient
	{
		private const int TIMEOUT_MSEC = 15000;
		private static DownloadClient _Instance = null;
		public string RootDir   { get; set; }
		
		/// <summary>
		/// Empty: neither tracked nor on disk; Requesting: a worker has claimed it; Ready: file
		/// saved; Error: download or save failed, which does not block a later request for the same
		/// name.
		/// </summary>
		public enum CacheStatus
		{
			Empty, // 0
			Requesting, // 1
			Ready, // 2
			Error, // 3
		}
		
		private Dictionary<string,CacheStatus> _StatusTable;
		private Log _Log;
		
		public static DownloadClient Singleton()
		{
			if (_Instance == null)
			{
				_Instance = new DownloadClient();
			}
			return _Instance;
		}
		
		private DownloadClient()
		{
			this._Log = Log.Singleton();
			this._StatusTable = new Dictionary<string, CacheStatus>();
		}
		
		public string PrintStatus()
		{
			string ret = string.Empty;
			foreach(KeyValuePair<string,CacheStatus> pair in this._StatusTable)
			{
				ret += pair.Key + "=" + pair.Value + Environment.NewLine;
			}
			return ret;
		}
		
		/// <summary>
		/// Writes a 512 KiB test file into each candidate in order and keeps the first folder where
		/// that works, deleting the test file; if all fail, RootDir is left at the last candidate
		/// and false is returned.
		/// </summary>
		public bool CheckWritableStorage(string[] dirs)
		{
			byte[] test = new byte[1 << 19]; //512 kbytes
			if (dirs == null || dirs.Length == 0)
			{
				return false;
			}
			for (int i = 0; i < dirs.Length; i++)
			{
				this.RootDir = dirs[i];
				_Log.Info = "DownloadClient._RootDir=" + this.RootDir;
				if (this.Save("tmp.dat", test))
				{
					this.Delete("tmp.dat");
					return true;
				}
			}
			return false;
		}
		
		public string RequestAsync(string url)
		{
			string fname = Path.GetFileName(url);
			string[] commandParams = fname.Split('?');
			if (1 < commandParams.Length)
			{
				fname = commandParams[0];
			}
			this.RequestAsync(url, fname);
			return fname;
		}
		
		private class RequestItem
		{
			public string Name;
			public string Url;
			
			public RequestItem(string url, string name)
			{
				this.Url = url;
				this.Name = name;
			}
		}
		
		/// <summary>
		/// Returns at once when the name is Ready or Requesting; otherwise the download runs on a
		/// new thread and this call returns before it ends.
		/// </summary>
		public void RequestAsync(string url, string name)
		{
			CacheStatus status = this.GetStatus(name);
			if (status == CacheStatus.Ready || status == CacheStatus.Requesting)
			{
				return;
			}
			Thread thread = new Thread(new ParameterizedThreadStart(this.WorkRequest));
			thread.Start(new RequestItem(url, name));
			Thread.Sleep(1);
		}
		
		public string RequestSync(string url)
		{
			string fname = Path.GetFileName(url);
			string[] commandParams = fname.Split('?');
			if (1 < commandParams.Length)
			{
				fname = commandParams[0];
			}
			this.RequestSync(url, fname);
			return fname;
		}
		
		public void RequestSync(string url, string name)
		{
			CacheStatus status = this.GetStatus(name);
			if (status == CacheStatus.Ready || status == CacheStatus.Requesting)
			{
				return;
			}
			this.WorkRequest(new RequestItem(url, name));
			Thread.Sleep(1);
		}
		
		/// <summary>
		/// The check and the switch to Requesting happen inside one lock, so two workers cannot
		/// both start the same name; a worker that finds it taken returns without touching the
		/// status.
		/// </summary>
		private void WorkRequest(object parameters)
		{
			RequestItem item = parameters as RequestItem;
			if (item == null)
			{
				return;
			}
			try
			{
				lock (this._StatusTable)
				{
					CacheStatus status = this.GetStatus(item.Name);
					if (status == CacheStatus.Ready || status == CacheStatus.Requesting)
					{
						return;
					}
					this._StatusTable[item.Name] = CacheStatus.Requesting;
				}
				_Log.Info = "DownloadClient.WorkRequest()[start]: url=" + item.Url;
				HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(item.Url);
				request.Timeout = TIMEOUT_MSEC;
				WebResponse response = request.GetResponse();
				BinaryReader br = new BinaryReader(response.GetResponseStream());
				List<byte> blist = new List<byte>();
				// ReadBytes returns an empty array only at the end of the stream, so the loop
				// gathers the whole body in reads of up to 4 KiB.
				while (true)
				{
					byte[] buf = br.ReadBytes(1 << 12); //4k
					if (buf.Length == 0)
					{
						break;
					}
					blist.AddRange(buf);
				}
				br.Close();
				response.Close();
				// Save marks the name Ready itself, so only its failure needs handling here.
				if (!this.Save(item.Name, blist.ToArray())) { this.SetStatus (item.Name, CacheStatus.Error); }
			}
			catch (Exception ex)
			{
				// Any network, timeout or read failure ends as Error, so the next request for the
				// name starts a fresh download.
				this.SetStatus (item.Name, CacheStatus.Error);
				_Log.Error = "DownloadClient.WorkRequest()[error]: url=" + item.Url + " err=" + ex.Message + " stack=" + ex.StackTrace;
			}
		}
		
		private void SetStatus(string name, CacheStatus status)
		{
			lock (this._StatusTable)
			{
				this._StatusTable[name] = status;
			}
		}
		
		/// <summary>
		/// A name not yet in the table is looked up on disk by reading the whole file; if that
		/// succeeds the name is recorded as Ready.
		/// </summary>
		public CacheStatus GetStatus(string name)
		{
			lock(this._StatusTable)
			{
				if (this._StatusTable.ContainsKey(name))
				{
					return this._StatusTable[name];
				}
				var bytes = this.LoadBytes(name);
				if (bytes != null)
				{
					this._StatusTable[name] = CacheStatus.Ready;
					return CacheStatus.Ready;
				}
				return CacheStatus.Empty;
			}
		}
		
		/// <summary>
		/// FileMode.Create replaces any existing file; the name is marked Ready before the writers
		/// are closed in finally.
		/// </summary>
		public bool Save(string name, byte[] contextBytes)
		{
			FileStream fs = null;
			BinaryWriter bw = null;
			try
			{
				fs = File.Open(this.GetPath(name), FileMode.Create); // download -> replace
				bw = new BinaryWriter(fs);
				bw.Write(contextBytes);
				this.SetStatus (name, CacheStatus.Ready);
				return true;
			}
			catch (Exception ex)
			{
				_Log.Error = "DownloadClient.Save()[error]: " + ex.Message;
				return false;
			}
			finally
			{
				if(bw != null) { bw.Close(); }
				if(fs != null) { fs.Close(); }
			}
		}
		
		/// <summary>
		/// Null or empty content returns true without writing a file or changing the status.
		/// </summary>
		public bool Save(string name, string content)
		{
			if(string.IsNullOrEmpty(content))
			{
				return true;
			}
			byte[] contextBytes = Encoding.UTF8.GetBytes(content);
			return this.Save(name, contextBytes);
		}
		
		public byte[] LoadBytes(string name)
		{
			try
			{
				string path = this.GetPath(name);
				if (!File.Exists(path))
				{
					return null;
				}
				return File.ReadAllBytes(path);
			}
			catch (Exception ex)
			{
				_Log.Error = "DownloadClient.LoadBytes()[error]: name=" + name + " err=" + ex.Message;
				return null;
			}
		}
		
		public string LoadString(string name)
		{
			byte[] bytes = this.LoadBytes(name);
			if (bytes == null)
			{
				return null;
			}
			return Encoding.UTF8.GetString(bytes);
		}
		
		/// <summary>
		/// Looks only at disk, not at the status table, and uses the URL's last segment as it
		/// stands.
		/// </summary>
		public bool Exists(string url)
		{
			string fname = Path.GetFileName(url);
			string path = Path.Combine(this.RootDir, fname);
			return (File.Exists(path));
		}
		
		public string[] ListupFiles(string ext)
		{
			return Directory.GetFiles(this.RootDir, "*." + ext);
		}
		
		/// <summary>
		/// Marks the name Empty even when no file existed, so the next request downloads it again.
		/// </summary>
		public void Delete(string name)
		{
			string path = Path.Combine(this.RootDir, name);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			_Log.Info = "DownloadClient.Delete(): name=" + name;
			this._StatusTable[name] = CacheStatus.Empty;
		}
		
		/// <summary>
		/// Creates missing parent folders, so names with subfolders such as "img/a.png" work;
		/// Delete and Exists build their paths without this step.
		/// </summary>
		public string GetPath(string name)
		{
			string path = Path.Combine(this.RootDir, name);
			string folder = Path.GetDirectoryName(path);
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			return path;
		}
	}
}
