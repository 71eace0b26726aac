/*
 * Represents one numbered sheet of a story and converts it to and from a dictionary with "number",
 * "next" and units entries, the form StoryBody reads and writes.
 */
using System.Collections.Generic;


namespace StoryPlay
{
	public class Sheet : Unit
	{
		const string CLASS_NAME = "sheet";
		const string NUMBER_KEY = "number";
		const string NEXT_KEY = "next";

		public Sheet () {}

		public int Number { get; set; }
			
		public int NextNumber{ get; set; }

		public override string ToTitle(){ return "[sheet]"; }
		
		public override Dictionary<string,object> ToHash() 
		{
			var hash = new Dictionary<string,object>();

			hash.Add(NUMBER_KEY, Number);
			hash.Add(NEXT_KEY, NextNumber);
			var units = new List<Dictionary<string,object>>();
			foreach(var u in Units)
			{
				units.Add(u.ToHash());
			}
			hash.Add(UNITS_KEY, units);
			return hash;
		}

		public static Sheet Parse(Dictionary<string,object> d)
		{
			// A dictionary without a number or units key gives null, and unit entries that are not
			// dictionaries or that Unit.Parse rejects are dropped.
			if(!d.ContainsKey(NUMBER_KEY) || !d.ContainsKey(UNITS_KEY))
			{
				return null;
			}
			var sheet = new Sheet();
			sheet.Number = IntParse(d, NUMBER_KEY);
			sheet.NextNumber = IntParse(d, NEXT_KEY);
			var units = d[UNITS_KEY] as List<object>;
			foreach(var u in units)
			{
				var h = u as Dictionary<string,object>;
				if(h == null)
					continue;
				var unit = Unit.Parse(h);
				if(unit != null)
					sheet.UnitsAdd(unit);
			}
			return sheet;
		}

	}
}
