/*
 * Holds one process-wide registry of forced-execution scripts, keyed by their exec id and filled
 * from a server response by SetScript. GetExecScript picks an entry whose status is still None,
 * copies its return scene into ReturnSceneName and makes it Current. GetExecCount reports how many
 * such entries remain.
 */
using System.Collections.Generic;

public sealed class ForceScriptManager
{
	/// <summary>
	/// Keys are m_force_exec_script_id values, and each ForceScript's execScriptId equals its key.
	/// </summary>
	private Dictionary<int, ForceScript> list = null;
	private ForceScript curScript = null;

	private string returnSceneName = null;

	///--------------------------------------------------------------------------------------------
	///
	///	Constructor
	///
	private ForceScriptManager()
	{
		list = new Dictionary<int, ForceScript>();
	}

	///--------------------------------------------------------------------------------------------
	///	シングルトン
	///
	private static ForceScriptManager instance = new ForceScriptManager();
	public static ForceScriptManager GetInstance()
	{
		return instance;
	}
	public static ForceScriptManager I
	{
		get { return instance; }
	}

	public int Count
	{
		get {
			return list.Count;
		}
	}

	public ForceScript Current
	{
		get {
			return curScript;
		}

		set {
			curScript = value;
		}
	}

	public string ReturnSceneName
	{
		get {
			return returnSceneName;
		}

		set {
			returnSceneName = value;
		}
	}

	public int GetExecCount()
	{
		int count = 0;

		foreach ( int key in list.Keys )
		{
			if ( list[key].status == ForceScript.EState.None )
			{
				count++;
			}
		}

		return count;
	}

	private ForceScript GetScript( int id )
	{
		ForceScript script = null;
	
		try
		{	
			list.TryGetValue( id , out script );
			curScript = script;
			return script;
		}
		catch ( System.IndexOutOfRangeException e )
		{
			Utility.ASSERT_MESS( false , e.Message );
		}

		return null;
	}

	public ForceScript GetExecScript()
	{
		// Returns the first pending entry in dictionary enumeration order. Status is not changed
		// here, so repeated calls return the same entry until its status changes.
		foreach ( int key in list.Keys )
		{
			if ( list[key].status == ForceScript.EState.None )
			{	
				returnSceneName = list[key].returnSceneName;
				// execScriptId equals the key, so this finds the same entry and also sets
				// curScript.
				return GetScript( list[key].execScriptId );
			}
		}
		
		// With no pending entry, the method returns a fresh ForceScript that is never added to the
		// list.
		Utility.ASSERT( false );
		return new ForceScript();
	}

	public void SetScript( LitJson.JsonData data )
	{
		// A null response or any nonzero result throws. A non-array data field returns with the
		// list unchanged.
		if ( data == null || (int) data["result"] != 0 )
		{
			throw new System.Exception( "request is failed." );
		}

		data = data[ "data" ];

		if ( !data.IsArray )
		{
			return;
		}

		int count = data.Count;
		for ( int i = 0 ; i < count ; i++ )
		{
			// int.Parse throws on a non-numeric id. Ids already present are skipped, so a repeated
			// response keeps the first entry's fields and status.
			int key = int.Parse( data[i]["m_force_exec_script_id"].ToString() );

			if ( !list.ContainsKey( key ) )
			{
				ForceScript script = new ForceScript();

				script.execScriptId = key;
				script.scriptId = int.Parse( data[i]["script_id"].ToString() );
				script.returnSceneName = data[i]["return_scene"].ToString();
				script.status = ForceScript.EState.None;

				list.Add( key, script );
			}
		}
	}

}
