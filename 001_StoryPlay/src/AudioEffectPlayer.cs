/*
 * Plays three fixed sound effects (go, back and select) through one AudioSource, but only when the
 * config given to SetConfig has EnableBgm set to TRUE. Start loads the clips from Resources by
 * name, and Singleton finds the instance in the scene or builds one.
 */
using UnityEngine;
public class AudioEffectPlayer : MonoBehaviour
{
    private static AudioEffectPlayer _Instance;

    private const string GO_NAME = "se_01";
    private const string BACK_NAME = "se_02";
    private const string SELECT_NAME = "se_03";

    private AudioSource _Audio;
    private AudioClip _ClipGo;
    private AudioClip _ClipBack;
    private AudioClip _ClipSelect;
    private StoryPlay.Config _Config;

    public AudioEffectPlayer()
    {
    }

    public void SetConfig( StoryPlay.Config config )
    {
        _Config = config;
    }

    /// <summary>
    /// With no config set yet, or with EnableBgm holding anything but TRUE, every Play method does
    /// nothing.
    /// </summary>
    private bool EnableBgm()
    {
        return ( _Config != null && _Config.EnableBgm == StoryPlay.Config.Tribool.TRUE );
    }

    private void Start()
    {
        _Audio = this.audio;
        // Resources.Load returns null for a missing name, and that clip then stays unset.
        _ClipGo = Resources.Load( GO_NAME ) as AudioClip;
        _ClipBack = Resources.Load( BACK_NAME ) as AudioClip;
        _ClipSelect = Resources.Load( SELECT_NAME ) as AudioClip;
    }

    public void PlayOnGo()
    {
        if( EnableBgm() == false )
        {
            return;
        }

        // All three effects share one source, so starting one replaces the clip already set on it.
        _Audio.clip = _ClipGo;
        _Audio.Play();
    }

    public void PlayOnBack()
    {
        if( EnableBgm() == false )
        {
            return;
        }

        _Audio.clip = _ClipBack;
        _Audio.Play();
    }

    public void PlayOnSelect()
    {
        if( EnableBgm() == false )
        {
            return;
        }

        _Audio.clip = _ClipSelect;
        _Audio.Play();
    }

    public static AudioEffectPlayer Singleton()
    {
        if( _Instance == null )
        {
            // The scene is searched only while _Instance is null; a found or created instance is
            // cached for later calls.
            _Instance = FindObjectOfType( typeof( AudioEffectPlayer ) )
                as AudioEffectPlayer;
        }

        if( _Instance == null )
        {
            // Fallback when none exists. It is made on a new GameObject with an AudioSource, and
            // Start is called at once so it is ready to play.
            GameObject go = new GameObject( "AudioEffectPlayer" );
            go.AddComponent<AudioSource>();
            _Instance = go.AddComponent<AudioEffectPlayer>();
            _Instance.Start();
        }

        return _Instance;
    }
}
