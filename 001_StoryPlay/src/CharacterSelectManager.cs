/// <summary>
/// Single shared instance that keeps the selection between scene loads.
/// </summary>
public sealed class CharacterSelectManager 
{
	private CharacterSelectManager(){}
	private static CharacterSelectManager instance = new CharacterSelectManager();
	
	public static CharacterSelectManager GetInstance(){
		return instance;
	}
	
	public static CharacterSelectManager I{
		get{
			return instance;
		}
	}
	
	private int selectId = 0;// 選択しているキャラクターのID
	public int SelectId{
		set{ selectId = value; }
		get{ return selectId; }
	}
	
	private bool initCharacterSelect = false;// キャラ選択画面 入った最初かどうか
	public bool InitCharacterSelect{
		set{ initCharacterSelect = value; }
		get{ return initCharacterSelect; }
	}
	
	/// <summary>
	/// CharaSelectController clears this as soon as it reads it, so it applies only to the next
	/// entry into the screen.
	/// </summary>
	private bool backCharacterSelect = false;	// 深層からキャラ選択画面にもどった
	public bool BackCharacterSelect{
		set{ backCharacterSelect = value; }
		get{ return backCharacterSelect; }
	}
}
