/*
 * Keeps a table of named audio clips and plays them through two scene objects, created on first
 * use: one AudioSource for looping background music, and one shared by effects and voices. Clips
 * enter the table through AddAudioClipInfo. Play and PlaySE look them up by key and route them by
 * use type, while the PlayBGM coroutine swaps music with a short fade. Play hands names missing
 * from the table to a SoundPlayerResourceReader on a new object. Volumes are kept in fields and
 * pushed onto each source when it plays, so they can be set before any source exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// クライアント側で使う音再生クラス.
/// </summary>
public class SoundPlayer
{
	/// <summary>GameObjectName「SEPlayer」</summary>
	public const string GAMEOBJECT_SE = "SEPlayer";
	/// <summary>GameObjectName「BGMPlayer」</summary>
	public const string GAMEOBJECT_BGM = "BGMPlayer";
	/// <summary>GameObjectName</summary>
	public const string GAMEOBJECT_READER_FORMAT = "LocalFileReader({0})";
	/// <summary>リソースのパス情報「Resources/Audio」</summary>
	private const string resourceAudio = "Audio/";

	/// <summary>再生中の音名</summary>
	public string SoundName;
	/// <summary>SEのplayerオブジェクト</summary>
	private GameObject _se_player;
	/// <summary>BGMのplayerオブジェクト</summary>
	private GameObject _bgm_player;
	/// <summary>SE用AudioSource</summary>
	private AudioSource _se_source;
	/// <summary>BGM用AudioSource</summary>
	private AudioSource _bgm_source;
	/// <summary>SEの音量</summary>
	private float _se_volume = 1f;
	/// <summary>BGMの音量</summary>
	private float _bgm_volume = 0.7f;
	/// <summary>呼び出した音源データ情報</summary>
	private AudioClipInfo _bgm_playing;

	/// <summary>
	/// AudioClipとタイプを組にした情報クラス
	/// </summary>
	public class AudioClipInfo
	{
		/// <summary>
		/// Path under the Resources "Audio/" folder, without extension; PlayBGM and the Unload
		/// methods build load paths and table keys from it.
		/// </summary>
		public string resourceName;
		public AudioClip clip;
		public UseType type;
		/// <summary>
		/// Stores the values as given; clip may be null, and PlayBGM fills it in later from
		/// Resources.
		/// </summary>
		public AudioClipInfo (string aResourceName, UseType aTtype, AudioClip aClip)
		{
			resourceName = aResourceName;
			type = aTtype;
			clip = aClip;
		}
	}

	/// <summary>使用用途列挙型</summary>
	public enum UseType
	{
		/// <summary>効果音/重ね再生</summary>
		SE = 1, BGM = 2, 
		/// <summary>効果音/排他再生</summary>
		ExclusiveSE = 3, 
		/// <summary>ボイス/排他再生</summary>
		ExclusiveVoice
	};

	/// <summary>読み込み済みAudioClip格納用</summary>
	private Dictionary<string, AudioClipInfo> _audio_clips = new Dictionary<string, AudioClipInfo> ();

	public string BGMNname;
	public bool IsLoaded = true;

	/// <summary>コンストラクタ</summary>
	public SoundPlayer ()
	{
	}

	/// <summary>BGM用AudioSourceプロパティ</summary>
	public AudioSource BGMSource
	{
		// Null until the first BGM play creates the player object.
		get { return this._bgm_source;}
	}

	/// <summary>SE用AudioSourceプロパティ</summary>
	public AudioSource SESource
	{
		get { return this._se_source;}
	}

	/// <summary>
	/// Builds a new, unshared instance on every call, so each caller gets its own clip table and
	/// player objects.
	/// </summary>
	public static SoundPlayer GetInstance(){
		SoundPlayer sp = new SoundPlayer ();
		return sp;
	}

	/// <summary>
	/// AudioClip登録メソッド.
	/// </summary>
	/// <param name="aResourceName">resourceのname</param>
	/// <param name="aTtype">使用用途</param>
	/// <param name="aClip">格納するAudioClip</param>
	public void AddAudioClipInfo (string aResourceName, UseType aTtype, AudioClip aClip)
	{
		// A key that is already present is ignored without a message, so the first registration
		// wins and its clip is never replaced.
		if (_audio_clips.ContainsKey (aResourceName)) {
			return;
		}
		// All four use types are stored the same way; any other enum value is only logged.
		switch (aTtype) {
		case UseType.SE:
			_audio_clips.Add (aResourceName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		case UseType.BGM:
			_audio_clips.Add (aResourceName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		case UseType.ExclusiveSE:
			_audio_clips.Add (aResourceName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		case UseType.ExclusiveVoice:
			_audio_clips.Add (aResourceName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		default:
			Debug.Log ("type not found : " + aTtype);
			break;
		}
	}

	/// <summary>
	/// AudioClip登録メソッド.
	/// </summary>
	/// <param name="keyName">登録キー</param>
	/// <param name="aResourceName">resourceのname</param>
	/// <param name="aTtype">使用用途SE/BGM</param>
	/// <param name="aClip">格納するAudioClip</param>
	public void AddAudioClipInfo (string keyName, string aResourceName, UseType aTtype, AudioClip aClip)
	{
		// Keyed by keyName rather than the resource name, so one resource can sit under several
		// keys.
		if (_audio_clips.ContainsKey (keyName))
			return;
		// Only SE and BGM are accepted here; ExclusiveSE and ExclusiveVoice fall to the default
		// branch and are logged and dropped.
		switch (aTtype) {
		case UseType.SE:
			_audio_clips.Add (keyName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		case UseType.BGM:
			_audio_clips.Add (keyName, new AudioClipInfo (aResourceName, aTtype, aClip));
			break;
		default:
			Debug.Log ("type not found : " + aTtype);
			break;
		}
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	/// <param name="sound">音情報</param>
	public IEnumerator PlayBGM (string sound)
	{		
		// Runs as a Unity coroutine, so it must be started with StartCoroutine for the fade frames
		// to advance. An empty name stops all sound instead.
		if (sound == string.Empty) {
			this.Stop ();
			yield break;
		}

		// Unlike Play, an unregistered name is not handed to a reader; the coroutine just ends.
		if (!_audio_clips.ContainsKey (sound)) {
			Debug.Log ("not register : " + sound);
			yield break;
		}

		AudioClipInfo info = _audio_clips [sound];
		if (info.clip == null) {
			try {
			} catch (System.Exception e) {
				Debug.Log ("failure resource load : " + e.Message);
				yield break;
			}
		}

		// 初めてのときはGameObject生成
		if (this._bgm_player == null) {
			// The source loops, so music repeats until Stop or the next switch.
			this._bgm_player = new GameObject (GAMEOBJECT_BGM);
			this._bgm_source = this._bgm_player.AddComponent<AudioSource> ();
			this._bgm_source.loop = true;
		}

		// 別音源になる場合
		if (_bgm_playing != info) {

			// それぞれのファイル名で取得
			info.clip = Resources.Load(resourceAudio + info.resourceName, typeof(AudioClip)) as AudioClip;
			Debug.Log (info.clip);

			// フェードアウト
			if (_bgm_source.isPlaying) {
				// The fade-in target is the stored BGM volume, not the source's current volume, so
				// a volume set earlier through SetBGMVolume is restored after the switch.
				float last_volume = this._bgm_volume;
				float current_volume = this._bgm_source.volume;

				// With speed 5, t grows by deltaTime × 5 per frame; at 60 frames per second that
				// is about 0.083 per frame, so each fade lasts about 12 frames, roughly 0.2
				// seconds.
				float fade_time = 0.2f;
     			float speed = 1f / fade_time;
     			// The loop stops once t reaches 1, so the last volume written is the Lerp at the
     			// last t below 1.
     			for (float t = 0; t < 1; t += Time.deltaTime * speed) {
        			this._bgm_source.volume = Mathf.Lerp (current_volume, 0, t);
        			yield return null;
    			}

				// 入れ替えてフェードイン
				current_volume = this._bgm_source.volume;
				// The new clip starts only after the fade-out, from whatever volume the fade left
				// on the source.
				this._bgm_source.clip = info.clip;
				this._bgm_source.Play();
				for (float t = 0; t < 1; t += Time.deltaTime * speed) {
        			this._bgm_source.volume = Mathf.Lerp (current_volume, last_volume, t);
        			yield return null;
    			}
			} else {
				// With nothing playing there is no fade; the stored volume is applied before Play.
				this._bgm_source.clip = info.clip;
				Debug.Log (this._bgm_source.clip);
				InitBGMVolume ();
				this._bgm_source.Play();
			}
			// The reference is remembered so a later call with the same key compares equal and
			// leaves the music untouched.
			_bgm_playing = info;

			info = null;
		}
	}

	/// <summary>
	/// 再生中のBGM以外のAudioClipを解放する
	/// </summary>
	public void UnloadExtraBGM ()
	{
		if (_bgm_playing != null) {
			foreach (var info in _audio_clips) {
				// The kept key is the file name of the playing resource plus ".mp3": resourceName
				// "bgm/title" keeps key "title.mp3". Every other entry with a loaded clip, effects
				// included, is unloaded, while the entries stay in the table.
				if (info.Key != System.IO.Path.GetFileName (_bgm_playing.resourceName) + ".mp3" && info.Value.clip != null) {
					Resources.UnloadAsset (info.Value.clip);
				}
			}
		}
	}

    public bool PlaySE(string sound, UseType useType) {
        // No lookup check here, so an unregistered name makes the dictionary indexer throw
        // KeyNotFoundException.
        AudioClipInfo info = _audio_clips [sound];
        if (info.clip == null)
        {
            try {
            } catch (System.Exception e) {
                Debug.Log ("failure resource load : " + e.Message);
                return false;
            }
        }


        // Routes by the useType argument, not the type stored at registration; BGM matches no
        // case, plays nothing and still returns true.
        switch (useType) {
        case UseType.SE:
            if (this._se_player == null) {
                this._se_player = new GameObject (GAMEOBJECT_SE);
                this._se_source = this._se_player.AddComponent<AudioSource> ();
            }
            InitSEVolume ();
            _se_source.PlayOneShot (info.clip);
            break;
        case UseType.ExclusiveSE:
            if (this._se_player == null) {
                this._se_player = new GameObject (GAMEOBJECT_SE);
                this._se_source = this._se_player.AddComponent<AudioSource> ();
            }



            InitSEVolume ();
            // Cuts off whatever the shared effect source is playing, one-shots included, before
            // the new sound starts.
            _se_source.Stop ();
            Debug.Log ("sound=" + sound);
            // Matches "v_" anywhere in the name. Those go through PlayOneShot below, which sets
            // the source clip and calls Play; others use AudioSource.PlayOneShot, which leaves the
            // clip unchanged.
            if (System.Text.RegularExpressions.Regex.IsMatch (sound, "v_")) {
                Debug.Log ("CharaVoice");
                // キャラボイスなら/排他再生する
                PlayOneShot (_se_source, info.clip);
            } else {
                Debug.Log ("SoundEffect");
                _se_source.PlayOneShot (info.clip);
            }
            break;
        case UseType.ExclusiveVoice:
            if (this._se_player == null) {
                this._se_player = new GameObject (GAMEOBJECT_SE);
                this._se_source = this._se_player.AddComponent<AudioSource> ();
            }
            InitSEVolume ();
            // Unlike ExclusiveSE, a sound already playing on the effect source is left alone and
            // the new one is dropped, though the method still returns true.
            if (_se_source.isPlaying)
                break;
            Debug.Log ("sound=" + sound);
            if (System.Text.RegularExpressions.Regex.IsMatch (sound, "v_")) {
                Debug.Log ("CharaVoice");
                // キャラボイスなら/排他再生する
                PlayOneShot (_se_source, info.clip);
            } else {
                Debug.Log ("SoundEffect");
                PlayOneShot (_se_source, info.clip);
            }
            break;
        }
        return true;
    }

    /// <summary>
    /// 再生中のBGMを解放する.
    /// </summary>
    public void UnloadCurrentBGM ()
    {
        // Unloads the clip registered under the playing file name plus ".mp3", as in
        // UnloadExtraBGM, then the playing entry's own clip; _bgm_playing itself is not cleared.
        if (this._bgm_playing != null) {
            if (this._audio_clips.ContainsKey (System.IO.Path.GetFileName (this._bgm_playing.resourceName) + ".mp3"))
                Resources.UnloadAsset (this._audio_clips [System.IO.Path.GetFileName (this._bgm_playing.resourceName) + ".mp3"].clip);
            Resources.UnloadAsset (this._bgm_playing.clip);  
        }
    }

	/// <summary>
	/// 再生.
	/// </summary>
	/// <param name="sound">音情報</param>
	public bool Play (string sound, UseType addUseTtype = UseType.ExclusiveSE)
	{		
		if (sound == string.Empty) {
			this.Stop ();
			return true;
		}

		// A new object named from GAMEOBJECT_READER_FORMAT, such as "LocalFileReader(se_click)"
		// for "se_click", gets a SoundPlayerResourceReader, which is given the name, the requested
		// type and this player. Play returns false for this call either way.
		if (!_audio_clips.ContainsKey (sound)) {
			GameObject obj = new GameObject (string.Format (GAMEOBJECT_READER_FORMAT, sound));
			SoundPlayerResourceReader reader = obj.AddComponent<SoundPlayerResourceReader> ();
			//  もし登録されていなければ、対象ディレクトリから再生する
			reader.ReadStart (sound, addUseTtype, this);
			Debug.Log ("not register : " + sound);
			return false;
		}

		AudioClipInfo info = _audio_clips [sound];
		if (info.clip == null) {
			try {
			} catch (System.Exception e) {
				Debug.Log ("failure resource load : " + e.Message);
				return false;
			}
		}

		// Routes by the type stored at registration; addUseTtype only matters for names passed to
		// the reader above.
		switch (info.type) {
		case UseType.SE:
			Debug.Log ("info.clip.name:" + info.clip.name);
			if (this._se_player == null) {
				this._se_player = new GameObject (GAMEOBJECT_SE);
				this._se_source = this._se_player.AddComponent<AudioSource> ();
			}
			InitSEVolume ();
			_se_source.PlayOneShot (info.clip);
			break;
		case UseType.BGM:			
			// 初めてのときはGameObject生成
			if (this._bgm_player == null) {
				this._bgm_player = new GameObject (GAMEOBJECT_BGM);
				this._bgm_source = this._bgm_player.AddComponent<AudioSource> ();
				this._bgm_source.loop = true;
			}
			InitBGMVolume ();

			// 別音源になる場合
			if (_bgm_playing != info) {
				// This path switches music at once, without the fade PlayBGM uses.
				if (_bgm_source.isPlaying) {
					_bgm_source.Stop();
				}
				_bgm_source.clip = info.clip;
				this._bgm_source.Play();

				_bgm_playing = info;
			}
			break;
		case UseType.ExclusiveSE:
			if (this._se_player == null) {
				this._se_player = new GameObject (GAMEOBJECT_SE);
				this._se_source = this._se_player.AddComponent<AudioSource> ();
			}
			InitSEVolume ();
			_se_source.Stop ();
			Debug.Log ("sound=" + sound);
			if (Regex.IsMatch (sound, "v_")) {
				Debug.Log ("CharaVoice");
				// キャラボイスなら/排他再生する
				PlayOneShot (_se_source, info.clip);
			} else {
				Debug.Log ("SoundEffect");
				_se_source.PlayOneShot (info.clip);
			}
			break;
		case UseType.ExclusiveVoice:
			if (this._se_player == null) {
				this._se_player = new GameObject (GAMEOBJECT_SE);
				this._se_source = this._se_player.AddComponent<AudioSource> ();
			}
			InitSEVolume ();
			if (_se_source.isPlaying)
				break;
			Debug.Log ("sound=" + sound);
			if (Regex.IsMatch (sound, "v_")) {
				Debug.Log ("CharaVoice");
				// キャラボイスなら/排他再生する
				PlayOneShot (_se_source, info.clip);
			} else {
				Debug.Log ("SoundEffect");
				PlayOneShot (_se_source, info.clip);
			}
			break;
		default:
			Debug.Log ("type not found : " + info.type);
			break;
		}
		return true;
	}

	/// <summary>
	/// 音の停止.
	/// </summary>
	public bool Stop ()
	{
		// When no BGM object was ever created, this returns false and leaves the effect source
		// playing, even if one exists.
		if (this._bgm_player == null) {
			this.SoundName = string.Empty;
			return false;
		}
		try {
			if (this._se_source != null) {
				this._se_source.Stop ();
			}
			if (this._bgm_source != null) {
				this._bgm_source.Stop ();
			}
			this.SoundName = string.Empty;
			// Clearing the entry lets the next Play or PlayBGM of the same key start the music
			// again.
			_bgm_playing = null;
			return true;
		} catch (System.Exception e) {
			Debug.Log (e.Message);
			return false;
		}
	}

	public bool ContainsKey (string aKey)
	{
		return _audio_clips.ContainsKey (aKey);
	}

	public GameObject GetBGMPlayer ()
	{
		return this._bgm_player;
	}

	public GameObject GetSEPlayer ()
	{
		return this._se_player;
	}

	/// <summary>
	/// BGMの音量を設定する
	/// </summary>
	/// <param name="aVolume">音量</param>
	public bool SetBGMVolume (float aVolume)
	{
		// Stored even when no source exists yet and applied on the next play; true only if a live
		// source took it now, since the Unity bool test is false for null or destroyed sources.
		_bgm_volume = aVolume;
		bool ret = false;
		if (this._bgm_source) {
			this._bgm_source.volume = this._bgm_volume;
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// SEの音量を設定する
	/// </summary>
	/// <param name="aVolume">音量</param>
	public bool SetSEVolume (float aVolume)
	{
		_se_volume = aVolume;
		bool ret = false;
		if (this._se_source) {
			this._se_source.volume = this._se_volume;
			ret = true;
		}
		return ret;
	}

	private void InitBGMVolume ()
	{
		if (this._bgm_source) {
			this._bgm_source.volume = this._bgm_volume;
		}
	}

	private void InitSEVolume ()
	{
		if (this._se_source) {
			this._se_source.volume = this._se_volume;
		}
	}

    /// <summary>
    /// Replaces the source's clip and restarts it, so only one such sound plays at a time, unlike
    /// AudioSource.PlayOneShot, which layers.
    /// </summary>
    public void PlayOneShot(AudioSource audioSource, AudioClip clip) {
        audioSource.clip = clip;
        audioSource.Play ();
    }
}
