/*
 * Keeps an object-to-object dictionary on a GameObject; setting an existing key replaces its
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

//キャッシュ管理
public class ObjectCache : MonoBehaviour {
	
	// 保持する辞書
	private Dictionary<object, object> cache = new Dictionary<object, object>();
	
	// 辞書にValueを追加する.
	public void SetObject(object key, object value)
	{
		cache[key] = value;
	}
	
	
	// 辞書から Valueを取得する.
	public object FindObject(object key)
	{
		object value;
		// A missing key yields null, which looks the same as a stored null.
		cache.TryGetValue(key, out value);
        return value;
	}
	
	
	// 辞書から Keyで指定されたValueを削除する.
	public bool RemoveObject(object key)
	{
	    return cache.Remove(key);
	}
	
	// 辞書内の要素をクリアする
	public void Clear()
	{
		cache.Clear();
	}
    
    // 辞書の保持数を返します。
    public int Count
    {
        get{ return cache.Count; }
    }
}
