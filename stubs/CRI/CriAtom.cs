// Stand-in for the CRI audio middleware (CriAtom*); plain: plays no sound, a cue finishes at once.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	private readonly Dictionary<string, CriAtomCueSheet> sheets = new Dictionary<string, CriAtomCueSheet>();

	public void AddCueSheetInternal(string name, string acbFile, string awbFile, object binder)
	{
		sheets[name] = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = new CriAtomExAcb() };
	}

	public void RemoveCueSheetInternal(string name)
	{
		if (name != null) sheets.Remove(name);
	}

	public CriAtomCueSheet GetCueSheetInternal(string name)
	{
		CriAtomCueSheet sheet;
		return name != null && sheets.TryGetValue(name, out sheet) ? sheet : null;
	}
}

public class CriAtomCueSheet
{
	public string name;
	public string acbFile;
	public string awbFile;
	public CriAtomExAcb acb;
}

public class CriAtomExAcb
{
	public bool Exists(string cueName) { return true; }

	public CriAtomEx.CueInfo[] GetCueInfoList() { return new CriAtomEx.CueInfo[0]; }
}

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
	}
}

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	public string cueSheet { get; set; }
	public string cueName { get; set; }
	public bool loop { get; set; }
	public bool use3dPositioning { get; set; }
	public float volume { get; set; } = 1f;
	public Status status { get; private set; }

	public void Play() { status = Status.PlayEnd; }

	public void Play(string cueName)
	{
		this.cueName = cueName;
		Play();
	}

	public void Stop() { status = Status.Stop; }

	public void AttachToAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer) { }

	public void DetachFromAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer) { }
}

public class CriAtomExPlayerOutputAnalyzer
{
	public enum Type { LevelMeter }

	public CriAtomExPlayerOutputAnalyzer(Type[] types) { }

	public float GetRms(int channel) { return 0f; }

	public void Dispose() { }
}
