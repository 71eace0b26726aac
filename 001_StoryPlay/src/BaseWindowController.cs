/*
 * Pauses time, spawns the FadeInOut prefab under the object named Anchor, waits one frame, then
 * restores time scale 1 and deactivates its own GameObject.
 */
using System.Collections;
using UnityEngine;

public class BaseWindowController : MonoBehaviour
{
    GameObject              FadeInAndOutPref;

    private void Awake()
    {
    }

    private IEnumerator Start()
    {
      yield return StartCoroutine(BaseWindowActive());
      Time.timeScale = 1f;
      gameObject.SetActive(false);
    }


    private IEnumerator BaseWindowActive()
    {
      Time.timeScale = 0;
      FadeInAndOutPref = ( GameObject )GameObject.Instantiate(
                Resources.Load( "Prefab/FadeInOut" ),Vector3.zero,Quaternion.identity );
      FadeInAndOutPref.transform.parent = GameObject.Find("Anchor").transform;
      FadeInAndOutPref.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
      FadeInAndOutPref.transform.localPosition = new Vector3(0,0,-260);
      FadeInAndOutPref.name = "FadeInOut";

      // A null yield resumes on the next frame even with timeScale at 0, so Start is not stuck.
      yield return null;
    }    
}
