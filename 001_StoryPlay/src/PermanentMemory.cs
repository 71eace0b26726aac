/*
 * Keeps string values keyed by string on one lazily obtained component and lets callers enumerate
 * the pairs. Singleton first looks for an existing component and only then builds a new object
 * kept across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PermanentMemory : MonoBehaviour ,IEnumerable<KeyValuePair<string,string>>{

    private static PermanentMemory _Instance;

    private Dictionary<string , string> _Table = new Dictionary<string, string>();

    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
    {
        return _Table.GetEnumerator();
    }
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return _Table.GetEnumerator();
    }

    public static PermanentMemory Singleton()
    {
        if(_Instance == null)
            _Instance = FindObjectOfType<PermanentMemory>();

        // Only an object created by Make is marked DontDestroyOnLoad here; one found in the scene
        // is used as it is.
        if(_Instance == null)
            _Instance = Make();

        return _Instance;
    }

    static PermanentMemory Make()
    {
        GameObject container = new GameObject("PermanentMemory");
        GameObject.DontDestroyOnLoad(container);
        PermanentMemory obj = container.AddComponent<PermanentMemory>();
        return obj;
    }

    public void Set(string scene , string message)
    {
        // Setting an existing key overwrites its value.
        _Table[scene] = message;
    }

    public string Get(string scene)
    {
        // A missing key gives null instead of throwing.
        if(! _Table.ContainsKey(scene)) return null;
        return _Table[scene];
    }

    public void Clear(string scene)
    {
        // Removing a key that isn't present does nothing.
        _Table.Remove(scene);
    }
}
