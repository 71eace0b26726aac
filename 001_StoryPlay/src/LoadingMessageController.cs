using UnityEngine;

/// <summary>
/// The message line shown while the game waits on the server.
/// </summary>
public class LoadingMessageController : MonoBehaviour
{
	// 表示する文言を設定する.
	public void setWord(string word)
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label)
		{
			label.text = word;
		}
	}
}
