/*
 * Plays one channel of story sound, picked by soundType, along one of two paths. A name with no
 * extension or an .mp3 extension goes to SoundManager or VoiceManager. Any other name is loaded
 * into a clip and played through this object's own AudioSources. Play picks the path and the fade
 * step. Load swaps sources and finds the clip. FixedUpdate starts the clip once it is ready and
 * moves the volume each fixed step.
 */
using System;
using System.IO;
using UnityEngine;
using StoryPlay;

public class AudioPlayer : MonoBehaviour
{
	public enum SoundType
	{
		BGM,
		SE,
		Voice
	}

	public StoryPlay.AudioResource Resource;
	public AudioPlayer.SoundType soundType;

	void Start()
	{
		// Fixed steps per second, e.g. 50 when fixedDeltaTime is 0.02; the fade setters below
		// divide by it, so they give the intended lengths only after this runs.
		_FixedFrame = 1.0f / Time.fixedDeltaTime;

		// The object needs at least one AudioSource, because sources[0] is read without a length
		// check.
		var sources = GetComponents<AudioSource>();
		//1個めをメインの出力
		_Audio = sources[0];
		//2個めがあったら片方を常に無音で出力して、クロスフェードする
		if (sources.Length > 1) _CrossFadeAudio = sources[1];

		//フェード値のデフォ設定
		SecIn = 4.0f;
		SecOut = 5.0f; 
	}

	/// <summary>
	/// 再生前に設定（フェードイン時の増分計算）
	/// </summary>
	public float SecIn
	{
		// Stores a per-step increment: SecIn = 4 at 50 steps per second gives 1/(50*4) = 0.005, so
		// 0 to 1 takes 200 fixed steps, or 4 seconds; the getter inverts the same formula.
		get{return 1.0f / (_FixedFrame * _DeltaVolumeIn);}
		set{_DeltaVolumeIn = 1.0f / (_FixedFrame * value);}
	}
	
	/// <summary>
	/// 再生前に設定（フェードアウト時の増分計算）
	/// </summary>
	public float SecOut
	{
		get{return 1.0f / (_FixedFrame * _DeltaVolumeOut);}
		set{_DeltaVolumeOut = 1.0f / (_FixedFrame * value);}
	}
	
	public bool isPlaying
	{
		get
		{
			// For the three named types the answer comes from the managers, so a locally loaded
			// clip playing on _Audio is not reported here.
			switch(soundType)
			{
			case SoundType.BGM:
				return SoundManager.I.IsBgmPlaying();
			case SoundType.SE:
				return SoundManager.I.IsSePlaying();
			case SoundType.Voice:
				return VoiceManager.I.IsPlaying();
			default:
				return _Audio.isPlaying;
			}
		}
	}

	public void SetConfig(StoryPlay.Config config)
	{
		_Config = config;
		Resource.SetConfig(config);
	}

	private float SourceVolume{get;set;}
	public float MasterVolume{get;set;}
	
	public float MixVolume
	{
		// SourceVolume clamped to 0..1 and scaled by MasterVolume; ReverseMixVolume is the
		// complement, so at SourceVolume 0.3 and MasterVolume 1 the new source plays at 0.3 and
		// the old one at 0.7.
		get{return Mathf.Min(1.0f, Mathf.Max(0.0f,SourceVolume)) * MasterVolume;}
	}
	public float ReverseMixVolume
	{
		get{return (1.0f - Mathf.Clamp01(SourceVolume)) * MasterVolume;}
	}

	/// <summary>
	/// Null sound gives null; no extension gives the name unchanged; .mp3 in any letter case gives
	/// the bare name, prefixed with "ach_" for BGM; any other extension gives null, which sends
	/// Play down the local-clip path.
	/// </summary>
	private string GetCriName(StoryPlay.ArticleSound sound)
	{
		if(sound == null) return null;

		string ext = Path.GetExtension(sound.Name);
		if(string.IsNullOrEmpty(ext)) return sound.Name;

		if(ext.Equals(".mp3", StringComparison.CurrentCultureIgnoreCase))
		{
			string name = Path.GetFileNameWithoutExtension(sound.Name);
			if(soundType == SoundType.BGM) return "ach_" + name;
			return name;
		}
		return null;
	}

	public void Play(StoryPlay.ArticleSound sound)
	{
		// A non-null name means a manager plays the sound, so the local fade state below is left
		// untouched.
		string cri = GetCriName(sound);
		if(cri != null)
		{
			switch(soundType)
			{
			case SoundType.BGM:
				SoundManager.I.PlayBGM(cri);
				break;
			case SoundType.SE:
				SoundManager.I.PlaySE(cri);
				break;
			case SoundType.Voice:
				VoiceManager.I.StopVoice();
				VoiceManager.I.PlayVoice(cri);
				break;
			}
			return;
		}
		
		try
		{
			if(_Config == null) return;	//起動直後対策
			// On the local path every soundType must pass this EnableBgm check.
			if(_Config.EnableBgm != Config.Tribool.TRUE) return;
			if(sound == null)
			{
				Unload();
				return;
			}

			ActEffect effect = sound.Search<ActEffect>() as ActEffect;
			bool isCross = effect != null && effect.Sound == SoundEffectType.CROSS_FADE;

			// Load's result is ignored, so requesting the clip already loaded still has its fade
			// settings applied below.
			Load(sound, isCross);
	
			if(effect != null)
			{
				if(isCross)
				{
					_Log.Info = "CROSS_FADE";
					_Step = StepStatus.FadingIn;
					// Starting at 0 keeps the swapped-in source silent while the old one, now
					// _CrossFadeAudio, plays at full ReverseMixVolume and fades out as this rises.
					SourceVolume = 0.0f;
				} else if(_Step != StepStatus.FadingIn && effect.Sound == SoundEffectType.FADE_IN)
				{
					_Log.Info = "FADE IN";
					_Step = StepStatus.FadingIn;
				} else if(_Step != StepStatus.FadingOut && effect.Sound == SoundEffectType.FADE_OUT)
				{
					_Log.Info = "FADE OUT";
					_Step = StepStatus.FadingOut;
				}
			} else
			{
				// No effect: jump straight to full level and silence the spare source.
				SourceVolume = 1.0f;
				_Audio.volume = MixVolume;
				if(_CrossFadeAudio)
					_CrossFadeAudio.volume = 0.0f;
				_Step = StepStatus.Play;
			}
		} catch(Exception e)
		{
			_Log.Error = "AudioPlayer.Play(): " + e.Message + "@ " + e.StackTrace;
		}
	}
	
	/// <summary>
	/// Stops the manager channel and both local sources, releases the Resources clip and sets _Step
	/// to None, so FixedUpdate idles until the next Play.
	/// </summary>
	public void Unload()
	{
		switch(soundType)
		{
		case SoundType.BGM:
			SoundManager.I.PlaySound(SoundConfig.BGM.None);
			break;
		case SoundType.SE:
			SoundManager.I.PlaySE(string.Empty);
			break;
		case SoundType.Voice:
			VoiceManager.I.StopVoice();
			break;
		}
		UnloadFade();
		_Audio.Stop();
		_FileClip = null;
		if(_ResClip != null)
			Resources.UnloadAsset(_ResClip);
		_ResClip = null;
		_Audio.clip = null;
		_Audio.volume = 0.0f;
		SourceVolume = 0.0f;
		_Step = StepStatus.None;
	}

	private void UnloadFade()
	{
		if(_CrossFadeAudio)
		{
			_CrossFadeAudio.Stop();
			_CrossFadeAudio.clip = null;
			_CrossFadeAudio.volume = 0.0f;
		}
	}
	
	private bool Load( ArticleSound sound, bool isCross)
	{
		if(sound == null) return false;
		
		string name = Path.GetFileNameWithoutExtension(sound.Name);
		// The same clip name is already loaded, so it keeps playing and false is returned.
		if(_Audio.clip != null && _Audio.clip.name == name) return false;
			
		// For a crossfade the playing source keeps its clip and becomes _CrossFadeAudio after the
		// swap, and the new clip later goes into the swapped-in source; Unload runs first only
		// when nothing is loaded.
		if(isCross && _CrossFadeAudio)
		{
			if(_Audio.clip == null) Unload();
			Utility.Swap(ref _Audio, ref _CrossFadeAudio);
		} else
		{
			Unload();
		}

		_Log.Info = "AudioPlayer.Load(): name=" + sound.Name; 

		//リソースフォルダ優先
		_ResClip = Resources.Load(name) as AudioClip;
		// Lookup order is Resources, then each bundle in _Assets in order, then Resource's own
		// loader; true is returned even if none finds the clip, and FixedUpdate then keeps
		// waiting.
		if(_ResClip != null) return true;

		foreach(string asset in _Assets) 
		{
			_ResClip = AssetBundleManager.Singleton().Get(asset, name) as AudioClip;
			if(_ResClip != null) break;
		}
		
		if(_ResClip != null) _ResClip.name = name;
		
		//リソース優先でなければこちら
		if(_ResClip == null && Resource != null)
		{
			_FileClip = Resource.Load(sound.Name); 
			if(_FileClip != null) _FileClip.name = name;
		}
		return true;
	}
	
	private void FixedUpdate()
	{
		// None means idle: nothing is loaded or playing locally.
		if(_Step == StepStatus.None) return;
		
		// Until a clip is assigned, each step only checks for a ready clip, assigns and starts it,
		// and returns without touching volumes; the Resources or bundle clip wins if both are
		// ready.
		if(_Audio.clip == null)
		{
			if(_ResClip != null && _ResClip.isReadyToPlay)
			{
				_Audio.clip = _ResClip;
			} else if(_FileClip != null && _FileClip.isReadyToPlay)
			{
				_Audio.clip = _FileClip;
			}

			if(_Audio.clip != null)
				_Audio.Play();
			return;
		}
		
		if(_Step == StepStatus.FadingOut)
		{
			// Reaching 0 unloads everything; with SecOut 5 at 50 steps per second a fade from full
			// level takes 250 steps.
			SourceVolume -= _DeltaVolumeOut;
			if(SourceVolume <= 0.0f)
			{
				Unload();
			}
		} else if(_Step == StepStatus.FadingIn)
		{
			SourceVolume += _DeltaVolumeIn;
			// At full level the fade ends and the old crossfade source is stopped and emptied.
			if(SourceVolume >= 1.0f)
			{
				_Step = StepStatus.Play;
				UnloadFade();
			}
		}
		// Reapplied on every active step, so a MasterVolume change is heard on the next fixed
		// step.
		_Audio.volume = MixVolume;
		if(_CrossFadeAudio && _CrossFadeAudio.clip != null)
			_CrossFadeAudio.volume = ReverseMixVolume;
	}


	private enum StepStatus 
	{
		None,
		Pause,
		FadingIn,
		FadingOut,
		Play
	}
	private StepStatus _Step;
	private StoryPlay.Config _Config;
	private AudioSource _Audio;
	private AudioSource _CrossFadeAudio;
	private float _FixedFrame = 30.0f;
	private float _DeltaVolumeIn  = 0.05f;
	private float _DeltaVolumeOut = 0.05f;
	private AudioClip _FileClip;
	private AudioClip _ResClip;

	/// <summary>
	/// Asset bundle names that Load searches, in this order.
	/// </summary>
	private string[] _Assets = new string[]{"BGM.unity3d","SE.unity3d"};
	private StoryPlay.Log _Log = StoryPlay.Log.Singleton();
}
