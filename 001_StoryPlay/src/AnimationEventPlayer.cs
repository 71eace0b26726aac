/*
 * Plays each target animation in Start but freezes it at speed zero; PlayTarget later restarts the
 * targets whose object name matches at normal speed, and PlayTargetClip plays a named clip on
 * them.
 */
using UnityEngine;

public class AnimationEventPlayer : MonoBehaviour
{
	public Animation[] targets;

	void Start()
	{
		foreach(Animation anim in targets)
		{
			anim.Play();
			
			anim[anim.clip.name].speed = 0.0f;
		}
	}
	
    public void PlayTarget(string name)
    {
		foreach(Animation anim in targets)
		{
			if(anim.name != name)continue;
			
			anim.Play();
			anim[anim.clip.name].speed = 1.0f;
		}
    }

    public void PlayTargetClip(string name , string clipname)
    {
		foreach(Animation anim in targets)
		{
			if(anim.name != name)continue;
			
			anim.Play(clipname);
		}
    }	
}
