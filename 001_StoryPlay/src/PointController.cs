using UnityEngine;

public class PointController: MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Bound to the story end button; loads the StoryEnd scene directly, without a fade.
	/// </summary>
	public void	OnStoryEndButton()
	{
		print( "OnStoryEndButton" ) ;
		Application.LoadLevel( "StoryEnd" ) ;
	}
}
