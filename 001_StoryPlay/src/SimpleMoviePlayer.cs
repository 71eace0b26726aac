/*
 * Plays the named movie full screen on a black background, cancelled by any input; any exception
 * is logged and not rethrown.
 */
using UnityEngine;

public class SimpleMoviePlayer : MonoBehaviour {
  public void Play( string name )
  {
    bool ret = false;
    try
    {
      ret = Handheld.PlayFullScreenMovie(name, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }
    catch ( System.Exception e )
		{
      Debug.Log("Error: " + e.ToString());       
		}
	}
}
