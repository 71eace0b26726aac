using LitJson;

/// <summary>
/// Dictionary-style lookup on a JSON object (global, so it applies wherever JsonData is used).
/// </summary>
public static class JsonDataExtension
{
	// keyがあればtrueとその値. オブジェクトでない場合はfalse.
	public static bool TryGetValue(this JsonData data, string key, out JsonData value)
	{
		value = null;
		if (data == null || !data.IsObject || !data.ContainsKey(key)) {
			return false;
		}
		value = data[key];
		return true;
	}
}
