using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LitJson;

// 汎用処理(アサート・JSON変換・階層操作など).
public static class Utility
{
	//=========================================================================
	// assert.
	//=========================================================================

	// 条件が偽ならエラーログを出す.
	public static void ASSERT(bool condition)
	{
		VERIFY_MESS(condition, "ASSERT");
	}

	public static void ASSERT_MESS(bool condition, string message)
	{
		VERIFY_MESS(condition, message);
	}

	public static void ASSERT_EXCEPTION(Exception exception)
	{
		Debug.LogError("ASSERT: " + exception);
	}

	// 条件をそのまま返す(偽ならエラーログ).
	public static bool VERIFY(bool condition)
	{
		return VERIFY_MESS(condition, "VERIFY");
	}

	public static bool VERIFY_MESS(bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError(message + "\n" + Environment.StackTrace);
		}
		return condition;
	}

	//=========================================================================
	// platform.
	//=========================================================================

	public static bool IsDebugMode()
	{
		return Debug.isDebugBuild;
	}

	public static bool IsExecAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	//=========================================================================
	// json.
	//=========================================================================

	// keyの値(無ければnull).
	public static JsonData GetJsonData(string key, JsonData json, string defaultValue = "")
	{
		JsonData value;
		if (json == null || !json.IsObject || !json.TryGetValue(key, out value) || value == null)
		{
			Debug.LogWarning("json key not found: " + key + " " + defaultValue);
			return null;
		}
		return value;
	}

	// keyの値を整数で返す. 無い・数値でない場合はdefaultValueの数値(数値でなければ0).
	public static int JsonToInt(string key, JsonData json, string defaultValue = "")
	{
		object value = ConvertJson(GetJsonData(key, json, defaultValue), typeof(int));
		if (value != null)
		{
			return (int)value;
		}
		int result;
		return int.TryParse(defaultValue, out result) ? result : 0;
	}

	// keyの値を文字列で返す. 無い場合はdefaultValue.
	public static string JsonToString(string key, JsonData json, string defaultValue = null)
	{
		JsonData value = GetJsonData(key, json, defaultValue);
		return value != null ? JsonText(value) : defaultValue;
	}

	// jsonの同名キーの値をobjの公開フィールド(数値・文字列・bool・enum・JsonData)へ入れる.
	public static void JsonToObject(object obj, JsonData json)
	{
		if (obj == null || json == null || !json.IsObject)
		{
			return;
		}
		foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			JsonData value;
			if (!json.TryGetValue(field.Name, out value))
			{
				continue;
			}
			object converted = ConvertJson(value, field.FieldType);
			if (converted != null)
			{
				field.SetValue(obj, converted);
			}
		}
	}

	// 配列の各要素をTにしてlistへ追加する.
	public static void JsonToList<T>(List<T> list, JsonData json)
	{
		if (list == null || json == null || !json.IsArray)
		{
			return;
		}
		for (int i = 0; i < json.Count; i++)
		{
			object item = ConvertJson(json[i], typeof(T));
			if (item == null && json[i] != null && json[i].IsObject)
			{
				item = Activator.CreateInstance(typeof(T));
				JsonToObject(item, json[i]);
			}
			if (item != null)
			{
				list.Add((T)item);
			}
		}
	}

	private static string JsonText(JsonData value)
	{
		return value.IsString ? (string)value : value.ToString();
	}

	// 単純な型への変換. 変換できない場合はnull.
	private static object ConvertJson(JsonData value, Type type)
	{
		if (value == null)
		{
			return null;
		}
		if (type == typeof(JsonData))
		{
			return value;
		}
		if (value.IsObject || value.IsArray)
		{
			return null;
		}
		string text = JsonText(value);
		if (type == typeof(string))
		{
			return text;
		}
		try
		{
			if (type == typeof(bool))
			{
				return value.IsBoolean ? (bool)value : (text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase));
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text, true);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (value.IsBoolean)
				{
					text = (bool)value ? "1" : "0";
				}
				double number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				return type == typeof(float) || type == typeof(double) || type == typeof(decimal)
					? Convert.ChangeType(number, type, CultureInfo.InvariantCulture)
					: Convert.ChangeType(Math.Truncate(number), type, CultureInfo.InvariantCulture);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("json value \"" + text + "\" is not " + type.Name + ": " + e.Message);
		}
		return null;
	}

	//=========================================================================
	// collection.
	//=========================================================================

	public static List<T> GetValues<T>()
	{
		return Enum.GetValues(typeof(T)).Cast<T>().ToList();
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T tmp = a;
		a = b;
		b = tmp;
	}

	// 条件に合う最初の要素の番号(無ければ-1).
	public static int IndexOf<T>(T[] array, Predicate<T> match)
	{
		return Array.FindIndex(array, match);
	}

	// 要素の並びを無作為に入れ替える.
	public static void Shuffle<T>(List<T> list)
	{
		for (int n = list.Count - 1; n > 0; --n)
		{
			T tmp = list[n];
			int k = UnityEngine.Random.Range(0, n + 1);
			list[n] = list[k];
			list[k] = tmp;
		}
	}

	// index番目を除いた新しい配列.
	public static T[] RemoveAt<T>(T[] array, int index)
	{
		List<T> list = new List<T>(array);
		list.RemoveAt(index);
		return list.ToArray();
	}

	//=========================================================================
	// string / time.
	//=========================================================================

	// 末尾からcount文字を削る.
	public static string CutTail(string text, int count)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return text.Substring(0, Math.Max(0, text.Length - count));
	}

	// サーバー文言中のユーザー名トークンを置き換える.
	public static string SearchAndReplaceTokens(string text)
	{
		if (text == null)
		{
			return null;
		}
		User me = UserManager.I.Me;
		return text
			.Replace("[USER_FIRST_NAME]", me != null ? me.FirstName : string.Empty)
			.Replace("[USER_LAST_NAME]", me != null ? me.LastName : string.Empty);
	}

	// UNIX時間(秒)をDateTimeに. toLocal=trueで端末のローカル時刻.
	public static DateTime UnixTimestampToDatetime(double timestamp, bool toLocal)
	{
		DateTime utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
		return toLocal ? utc.ToLocalTime() : utc;
	}

	//=========================================================================
	// coroutine.
	//=========================================================================

	// routineの終了後にonEndを呼ぶ.
	public static IEnumerator Concatnate(IEnumerator routine, Action onEnd)
	{
		while (routine.MoveNext())
		{
			yield return routine.Current;
		}
		if (onEnd != null)
		{
			onEnd();
		}
	}

	//=========================================================================
	// hierarchy.
	//=========================================================================

	// 子を即時破棄する(matchがあれば合うものだけ).
	public static void DestroyChildrenImmediate(GameObject parent, Predicate<GameObject> match = null)
	{
		Transform t = parent.transform;
		for (int i = t.childCount - 1; i >= 0; i--)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (match == null || match(child))
			{
				UnityEngine.Object.DestroyImmediate(child);
			}
		}
	}

	// 名前で子孫を深さ優先に探す.
	public static Transform FindChildRecursive(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChildRecursive(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	// root以下(root含む)の全Tに処理を行う.
	public static void ForEachRecursive<T>(this Transform root, Action<T> action) where T : Component
	{
		foreach (T component in root.GetComponentsInChildren<T>(true))
		{
			action(component);
		}
	}

	// root以下のUIPanelに階層順でdepthから連番を振る.
	public static void SetupDepth(Transform root, int depth)
	{
		foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>(true))
		{
			panel.depth = depth++;
		}
	}
}
