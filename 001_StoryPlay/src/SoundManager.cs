/*
 * Singleton MonoBehaviour that drives CRI Atom playback for background music, two effect channels
 * and a list of extra cue sheets. The BGM, SE and SecondSE properties create their sources on
 * first use and register the bgm or se sheet from the persistent data folder once that file
 * exists. PlayBGM crossfades by swapping the bgm and fadeBgm sources. Update then sets every
 * source's volume each frame from the saved settings, the fade progress and the ducking level.
 * AddSheet returns a slot index that PlayOther, StopOther, RemoveSheet and the analyzer calls
 * take.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	private const float FADE_TIME = 2.4f;
	private const float DUCKING_TIME = 0.5f;
	/// <summary>
	/// While ducking, the music factor runs from 0.2 to 1, so music keeps at least a fifth of its
	/// saved volume.
	/// </summary>
	private const float DUCKING_MIN_VOLUME = 0.2f;

	private CriAtomSource bgm;
	/// <summary>
	/// During a crossfade this holds the outgoing track, and PlayBGM swaps it with bgm.
	/// </summary>
	private CriAtomSource fadeBgm;
	private CriAtomSource se;
	private CriAtomSource secondSe;
	private static readonly string None = SoundConfig.BGM.None.ToString();
	private string currentBgm = None;
	/// <summary>
	/// Removed slots hold null and are reused by AddSheet, so indexes already handed out stay
	/// valid.
	/// </summary>
	private List<CriAtomSource> others;
	private CriAtomExPlayerOutputAnalyzer analyzer;
	private CriAtom atom;
	private bool duckingDown;
	/// <summary>
	/// A value of 1 means no ducking and 0 means full ducking. duckingIndex is -1 when no slot
	/// ducks.
	/// </summary>
	private float duckingVolume = 1.0f;
	private int duckingIndex = -1;
	private float fadeTime;
	private static SoundManager instance = null;

	private void Awake()
	{
		// Needs a CriAtom component on the same object, and only one instance may ever wake.
		Utility.ASSERT(instance == null);
		instance = this;
		GameObject.DontDestroyOnLoad(gameObject);
		Fading = false;
		atom = GetComponent<CriAtom>();
		others = new List<CriAtomSource>();
		var types = new CriAtomExPlayerOutputAnalyzer.Type[]{ CriAtomExPlayerOutputAnalyzer.Type.LevelMeter };
		analyzer = new CriAtomExPlayerOutputAnalyzer(types);
	}

	private void OnDestroy()
	{
		analyzer.Dispose();
		analyzer = null;
	}

	private CriAtomSource BGM
	{
		get
		{
			if (!bgm)
			{
				bgm = gameObject.AddComponent<CriAtomSource>();
				fadeBgm = gameObject.AddComponent<CriAtomSource>();
				bgm.use3dPositioning = false;
				bgm.loop = true;
				fadeBgm.use3dPositioning = false;
				fadeBgm.loop = true;
				fadeBgm.volume = 0.0f;
			}
			// Retried on every access while the sheet is empty, so a bgm.acb that appears later is
			// picked up. Until then, PlayBGM does nothing.
			if (string.IsNullOrEmpty(bgm.cueSheet))
			{
				string path = GetSoundResourcePath("bgm");
				if (System.IO.File.Exists(path))
				{
					const string cueSheet = "bgm";
					atom.AddCueSheetInternal(cueSheet, path, string.Empty, null);
					fadeBgm.cueSheet = bgm.cueSheet = cueSheet;
				}
			}
			return bgm;
		}
	}

	private CriAtomSource SE
	{
		get
		{
			if (!se)
			{
				se = gameObject.AddComponent<CriAtomSource>();
				se.use3dPositioning = false;
			}
			if (string.IsNullOrEmpty(se.cueSheet))
			{
				string path = GetSoundResourcePath("se");
				if (System.IO.File.Exists(path))
				{
					const string cueSheet = "se";
					atom.AddCueSheetInternal(cueSheet, path, string.Empty, null);
					se.cueSheet = cueSheet;
				}
			}
			return se;
		}
	}

	private CriAtomSource SecondSE
	{
		get
		{
			if (!secondSe)
			{
				secondSe = gameObject.AddComponent<CriAtomSource>();
				secondSe.use3dPositioning = false;
			}
			if (string.IsNullOrEmpty(secondSe.cueSheet))
			{
				// Reading SE here also creates that source and registers the se sheet, which both
				// channels then share.
				secondSe.cueSheet = SE.cueSheet;
			}
			return secondSe;
		}
	}

	public static SoundManager I
	{
		get { return instance; }
	}

	public float Volume
	{
		get
		{
			// Only sources attached through AttachAnalyzer feed this level.
			return analyzer.GetRms(0);
		}
	}

	private static string GetSoundResourcePath(string acb)
	{
		return Application.persistentDataPath + "/assets/sound/" + acb + ".acb";
	}

	private bool Fading { get; set; }

	private void Update()
	{
		float bgmVol = SaveData.I.BgmVolume / 100.0f;
		float seVol = SaveData.I.SeVolume / 100.0f;
		float voiceVol = SaveData.I.VoiceVolume / 100.0f;

		// ダッキング中か
		bool isDucking = (duckingIndex >= 0) && IsOtherPlaying(duckingIndex);
		if (isDucking)
		{
			if (duckingDown)
			{
				// The factor moves by 2 per second, so a full swing takes 0.5 s. Reaching 0 clears
				// duckingDown, and reaching 1 sets it again for the next dip.
				duckingVolume -= Time.unscaledDeltaTime / SoundManager.DUCKING_TIME;
				if (duckingVolume < 0.0f)
				{
					duckingVolume = 0.0f;
					duckingDown = false;
				}
			}
		} else
		{
			duckingVolume += Time.unscaledDeltaTime / SoundManager.DUCKING_TIME;
			if (duckingVolume > 1.0f)
			{
				duckingVolume = 1.0f;
				duckingDown = true;
			}
		}

		// For example, with duckingVolume 0.5, curve gives 0.25, and 0.25 × 0.8 + 0.2 = 0.4, so
		// music plays at 40% of the saved level.
		bgmVol *= (curve(duckingVolume) * (1.0f - SoundManager.DUCKING_MIN_VOLUME)) + SoundManager.DUCKING_MIN_VOLUME;

		if (Fading)
		{
			fadeTime += Time.unscaledDeltaTime;
			// Fade progress in unscaled seconds. At 1.2 s, f is 0.5, so each track gets curve(0.5)
			// = 0.25 of bgmVol.
			float f = fadeTime / SoundManager.FADE_TIME;
			if (f >= 1.0f)
			{
				fadeTime = 0;
				f = 1.0f;
				Fading = false;
				fadeBgm.Stop();
			}

			bgm.volume = curve(f) * bgmVol;
			fadeBgm.volume = curve(1.0f - f) * bgmVol;
		}
		else if (bgm)
		{
			bgm.volume = bgmVol;
		}
		if (se)
		{
			se.volume = seVol;
		}
		if (secondSe)
		{
			secondSe.volume = seVol;
		}
		foreach (var o in others)
		{
			if (o)
			{
				o.volume = voiceVol;
			}
		}
	}

	private static float curve(float t)
	{
		// Squaring makes a level rise slowly at first: 0.5 becomes 0.25.
		return t*t;
	}

	public void PlaySound(SoundConfig.SE type)
	{
		PlaySE(type.ToString());
	}

	public void PlaySE(string name)
	{
		if (string.IsNullOrEmpty(SE.cueSheet))
		{
			return;
		}

		// Stopping first keeps this channel to one effect at a time.
		SE.Stop();
		SE.cueName = name;
		SE.Play();
	}

	public bool IsSePlaying()
	{
		return SE.status == CriAtomSource.Status.Playing;
	}
		
	public void PlaySecondSound(SoundConfig.SE type)
	{
		PlaySecondSE(type.ToString());
	}

	public void PlaySecondSE(string name)
	{
		if (string.IsNullOrEmpty(SecondSE.cueSheet))
		{
			return;
		}

		// Unlike PlaySE, this does not call Stop before playing.
		SecondSE.cueName = name;
		SecondSE.Play();
	}

	public bool IsSecondSePlaying()
	{
		return SecondSE.status == CriAtomSource.Status.Playing;
	}
		
	public void PlaySound(SoundConfig.BGM type)
	{
		if (type == SoundConfig.BGM.Inherit)
		{
			return;
		}

		PlayBGM(type.ToString());
	}

	public void PlayBGM(string name)
	{
		if (string.IsNullOrEmpty(BGM.cueSheet))
		{
			return;
		}

		// Asking for the track already current does nothing.
		if (currentBgm != name)
		{
			// With nothing playing or a fade already running, the music cuts over instead of
			// stacking a second crossfade.
			if ((currentBgm == None) || Fading)
			{
				BGM.Stop();
				BGM.volume = SaveData.I.BgmVolume / 100.0f;
				if (Fading)
				{
					fadeBgm.Stop();
					fadeTime = 0.0f;
					Fading = false;
				}
			}
			else
			{
				Fading = true;
				// The old track becomes fadeBgm and fades out over FADE_TIME while the new one
				// fades in.
				Utility.Swap(ref bgm, ref fadeBgm);
			}
			if (name != None)
			{
				BGM.Play(name);
			}
			currentBgm = name;
		}
	}

	public bool IsBgmPlaying()
	{
		// Based on the requested name, not on the source status.
		return (currentBgm != None) || Fading;
	}

	public int AddSheet(string sheetName)
	{
		// On Android, streaming-asset paths are made relative and the file check is skipped.
		// Elsewhere, a missing file returns -1.
		if (Application.platform == RuntimePlatform.Android && sheetName.StartsWith(Application.streamingAssetsPath))
		{
			sheetName = sheetName.Replace(Application.streamingAssetsPath + "/", string.Empty);
		}
		else if (!System.IO.File.Exists(sheetName))
		{
			return -1;
		}

		int index = others.IndexOf(null);
		CriAtomSource source = gameObject.AddComponent<CriAtomSource>();
		source.use3dPositioning = false;
		if (index == -1)
		{
			index = others.Count;
			others.Add(source);
		}
		else
		{
			others[index] = source;
		}
		// The sheet is registered under its file name, so "dir/voice.acb" becomes "voice".
		string cueSheetName = System.IO.Path.GetFileNameWithoutExtension(sheetName);
		atom.AddCueSheetInternal(cueSheetName, sheetName, string.Empty, null);
		source.cueSheet = cueSheetName;
		return index;
	}

	public void RemoveSheet(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return;
		}
		CriAtomSource s = others[index];
		if (s.cueSheet != null)
		{
			atom.RemoveCueSheetInternal(s.cueSheet);
		}
		// The slot is left null rather than removed, so later indexes do not shift.
		Destroy(s);
		others[index] = null;
	}

	public bool IsOtherPlaying(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return false;
		}
		// Prep counts as playing, so ducking already holds while a cue is preparing.
		return (others[index].status == CriAtomSource.Status.Playing) || (others[index].status == CriAtomSource.Status.Prep);
	}

	public bool PlayOther(int index, string name, bool attachAnalyzer = false, bool ducking = false)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return false;
		}

		CriAtomCueSheet cs = atom.GetCueSheetInternal(others[index].cueSheet);
		// A cue that is not in the slot's sheet leaves the current sound untouched and returns
		// false.
		if (cs.acb.Exists(name))
		{
			others[index].Stop();
			if (attachAnalyzer)
			{
				AttachAnalyzer(index);
			}

			others[index].cueName = name;
			others[index].Play();
			// Each successful call overwrites the ducking target, so playing an unducked cue in
			// any slot ends earlier ducking.
			if (ducking)
			{
				duckingIndex = index;
				duckingDown = true;
			}
			else
			{
				duckingIndex = -1;
			}
			return true;
		}
		return false;
	}

	public void AttachAnalyzer(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return;
		}
		others[index].AttachToAnalyzer(analyzer);
	}

	public void DetachAnalyzer(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return;
		}
		others[index].DetachFromAnalyzer(analyzer);
	}

	public void StopOther(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return;
		}
		others[index].Stop();
	}

	public CriAtomEx.CueInfo[] GetCueInfoList(int index)
	{
		if ((index < 0) || (index >= others.Count) || !others[index])
		{
			return null;
		}
		CriAtomCueSheet cs = atom.GetCueSheetInternal(others[index].cueSheet);
		// Returns null for an empty slot or a sheet without a loaded acb.
		if ((cs != null) && (cs.acb != null))
		{
			return cs.acb.GetCueInfoList();
		}
		return null;
	}
}
