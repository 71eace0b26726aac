/*
 * Lets this object's default animation clip run on unscaled time: each frame adds the gap between
 * unscaled and scaled delta time.
 */
using UnityEngine;

public class UpdateUnscale : MonoBehaviour {
    public AnimationState updateAnime;

    void Start() {
        Animation anim = animation;
        if (anim && anim.clip) {
            updateAnime = anim[anim.clip.name];
        }
    }

    void Update() {
        if (!updateAnime) {
            return;
        }

        updateAnime.time += Time.unscaledDeltaTime - Time.deltaTime;
    }
}
