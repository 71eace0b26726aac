/*
 * Base tree node for story content. Each node keeps its child Units, a parent link set whenever a
 * child is added, and next/previous links set through SetNext. Parse turns one dictionary record
 * into the first Act or Article subtype whose own Parse accepts it. RetrieveUnits builds children
 * from a list of such records. The typed parse helpers return defaults (null, 0, false or the
 * enum's zero value) for a missing, null or unparsable value, so bad data never throws.
 */
using System.Collections.Generic;

namespace StoryPlay {
// Unit is basic class for Act and Article
public class Unit {
	// called action array unit
	public const string UNITS_KEY = "units";

	/// <summary>
	/// Assigned by UnitsAdd and UnitsInsert; RemoveSelf uses it to find the list to leave.
	/// </summary>
	protected Unit _Parent = null;
	protected Unit _Next = null;
	protected Unit _Previous = null;
	public List<Unit> Units = new List<Unit>();

	public Unit() {}

	public Unit GetParent() { return _Parent; }

	/// <summary>
	/// Links both directions when u is non-null. Passing null clears only this node's _Next and
	/// leaves the old next node's _Previous unchanged.
	/// </summary>
	public void SetNext(Unit u) {
		_Next = u;
		if (u != null)
			u._Previous = this;
	}
	public Unit GetNext() { return _Next; }
	public Unit GetPrevious() { return _Previous; }

	// add to last
	public void UnitsAdd(Unit u) {
		u._Parent = this;
		this.Units.Add(u);
	}
	// insert with index for processing from top
	public void UnitsInsert(int index, Unit u) {
		u._Parent = this;
		// The index must lie in 0..Units.Count, or List.Insert throws ArgumentOutOfRangeException.
		this.Units.Insert(index, u);
	}

	public void RemoveSelf() {
		// A node that was never added to a parent is left untouched.
		if (this._Parent == null) return;
		this._Parent.Units.Remove(this);
	}

	/// <summary>
	/// The first parser returning non-null wins, so the order of this chain decides which type
	/// claims a record that more than one parser could accept. Returns null when no parser matches.
	/// </summary>
	public static Unit Parse(Dictionary<string, object> h) {
		Unit unit = null;

		if (unit == null)
			unit = ArticleChoice.Parse(h);
		if (unit == null)
			unit = ArticleSelector.Parse(h);
		if (unit == null)
			unit = ArticleText.Parse(h);
		if (unit == null)
			unit = ArticleImage.Parse(h);
		if (unit == null)
			unit = ArticleSound.Parse(h);
		if (unit == null)
			unit = ArticleCamera.Parse(h);
		if (unit == null)
			unit = ArticleMovie.Parse(h);
		if (unit == null)
			unit = ArticlePrefab.Parse(h);
		if (unit == null)
			unit = ArticlePiece.Parse(h);
		if (unit == null)
			unit = ArticleBlock.Parse(h);
		if (unit == null)
			unit = ActJump.Parse(h);
		if (unit == null)
			unit = ActEffect.Parse(h);
		if (unit == null)
			unit = ActFar.Parse(h);
		if (unit == null)
			unit = ActSound.Parse(h);
		if (unit == null)
			unit = ActFix.Parse(h);
		if (unit == null)
			unit = ActMove.Parse(h);
		if (unit == null)
			unit = ActShake.Parse(h);
		if (unit == null)
			unit = ActSwap.Parse(h);
		if (unit == null)
			unit = ActParticles.Parse(h);
		// The last four parsers are chained with ??, following the same first-match rule.
		if (unit == null)
			unit = (Unit)ArticleBackgroundMotion.Parse(h) ?? (Unit)ArticleLive2DModel.Parse(h) ?? (Unit)ActBackgroundMotion.Parse(h) ?? ActLive2D.Parse(h);

		return unit;
	}

	// Title
	public virtual string ToTitle() { return "[Unit]"; }


	// Hash
	public virtual Dictionary<string, object> ToHash() { return null;  }

	// Utility
	//----------------------------------------
	// get special article recursively
	public Unit Search<type>() {
		// Depth-first search: each child is tested before its own descendants, and an earlier
		// child's whole subtree is searched before later siblings. The node itself is never
		// tested.
		foreach (Unit u in this.Units) {
			if (u is type) return u;
			Unit f = u.Search<type>();  // recursive
			if (f != null) return f;
		}
		return null;
	}

	// retrieve nested array in hash
	public bool RetrieveUnits(List<object> list) {
		// Returns false only for a null or empty list. It returns true even when every entry was
		// skipped as a non-dictionary or an unparsed record.
		if (list == null || list.Count == 0) return false;
		foreach (var unit in list) {
			var h = unit as Dictionary<string, object>;
			if (h == null) continue;

			Unit u = Unit.Parse(h);
			if (u == null) continue;

			this.UnitsAdd(u);
		}

		return true;
	}
	public bool RetrieveUnits(Dictionary<string, object> hash, string key) {
		// A value that is not a List<object> becomes null through as, so it also yields false.
		if (!hash.ContainsKey(key) || hash[key] == null) return false;
		return RetrieveUnits(hash[key] as List<object>);
	}

	protected static T EnumParse<T>(Dictionary<string, object> hash, string key) {
		if (!hash.ContainsKey(key) || hash[key] == null) return default(T);
		// Matches by enum member name, case-sensitively, e.g. "Fast" matches but "fast" or "1"
		// falls through to default(T).
		foreach (T t in System.Enum.GetValues(typeof(T))) {
			if (t.ToString() == hash[key].ToString()) return t;
		}
		return default(T);
	}
	protected static bool BoolParse(Dictionary<string, object> hash, string key) {
		if (!hash.ContainsKey(key) || hash[key] == null) return false;
		bool t = false;
		// bool.TryParse accepts "true" or "false" in any letter case; any other text gives false.
		if (bool.TryParse(hash[key].ToString(), out t)) return t;
		return false;
	}
	protected static string StringParse(Dictionary<string, object> hash, string key) {
		if (!hash.ContainsKey(key) || hash[key] == null) return null;
		return hash[key].ToString();
	}
	protected static int IntParse(Dictionary<string, object> hash, string key) {
		if (!hash.ContainsKey(key) || hash[key] == null) return 0;
		int t = 0;
		// Text that is not a whole number, such as "1.5", gives 0.
		if (int.TryParse(hash[key].ToString(), out t)) return t;
		return 0;
	}
	protected static float FloatParse(Dictionary<string, object> hash, string key) {
		if (!hash.ContainsKey(key) || hash[key] == null) return 0;
		float t = 0;
		// Parsing uses the current culture's number format; on failure TryParse leaves t at 0, so
		// 0 is returned.
		if (float.TryParse(hash[key].ToString(), out t)) return t;
		return t;
	}
}
} // StoryPlay
