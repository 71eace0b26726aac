/*
 * Reads a whole file into memory as a named resource, logging the error and returning null on any
 * failure.
 */
using System;
using System.IO;

namespace StoryPlay
{
	public class Resource
	{
		public string Name;
		public string Ext;
		public byte[] Data;


		public Resource(){}

		public static Resource Load(String path)
		{
			FileStream stream = null;
			try
			{
				var resource = new Resource();
				stream = new FileStream(path, FileMode.Open);
				resource.Data = new byte[stream.Length];
				stream.Read(resource.Data, 0, (int)stream.Length);
				resource.Name = Path.GetFileName(path);
				// The extension loses its dot: "bg.png" gives Name "bg.png" and Ext "png", and a
				// file with no extension gives an empty Ext.
				resource.Ext = System.IO.Path.GetExtension (resource.Name);
                resource.Ext = resource.Ext.Replace(".", string.Empty);
				return resource;
			}
			catch(Exception e)
			{
				Log.Singleton().Error = "Resource.Load(): " + e.Message;
				return null;
			}
			finally
			{
				if(stream != null)
					stream.Close();
			}
		}



	}
}
