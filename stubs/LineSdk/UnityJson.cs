// Stand-in for the LINE game SDK's JSON helpers (namespace UnityJson); plain: the JSON work is done by LitJson.
using System.Text;
using LitJson;

namespace UnityJson
{
	public interface IJsonWrapper
	{
	}

	public class JSONNode
	{
		protected JsonData data;

		public JSONNode(JsonData data) { this.data = data; }

		public JSONNode this[string key]
		{
			get { return data != null && data.IsObject && data.ContainsKey(key) ? new JSONNode(data[key]) : null; }
		}

		public override string ToString() { return data == null ? "null" : data.ToJson(); }

		public static explicit operator string(JSONNode node)
		{
			if (node == null || node.data == null) return null;
			return node.data.IsString ? (string)node.data : node.data.ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		public JSONArray() : base(new JsonData()) { data.SetJsonType(JsonType.Array); }

		public void Add(string value) { data.Add(value); }
	}

	public class LGUnityJSONUtil
	{
		private JSONNode root;

		public string jsonString { get; set; }

		public void makeReader() { root = new JSONNode(string.IsNullOrEmpty(jsonString) ? null : LitJson.JsonMapper.ToObject(jsonString)); }

		public string GetVal(string key) { return (string)GetValJsonNode(key); }

		public JSONNode GetValJsonNode(string key) { return root == null ? null : root[key]; }
	}

	public static class JsonMapper
	{
		public static T ToObject<T>(string json) { return LitJson.JsonMapper.ToObject<T>(json); }
	}

	public class JsonWriter
	{
		private readonly LitJson.JsonWriter writer;

		public JsonWriter(StringBuilder sb) { writer = new LitJson.JsonWriter(sb); }

		public void WriteObjectStart() { writer.WriteObjectStart(); }
		public void WriteObjectEnd() { writer.WriteObjectEnd(); }
		public void WritePropertyName(string name) { writer.WritePropertyName(name); }
		public void Write(object value) { LitJson.JsonMapper.ToJson(value, writer); }
	}
}
