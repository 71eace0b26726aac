// Stand-in for LitJson's IndexAttribute, which the served LitJson package (0.19.0) lacks: it only holds the order.
using System;

namespace LitJson
{
	/// <summary>
	/// Order of a field or property when JsonParamUtility.SortMember lays the members out (smaller first).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class IndexAttribute : Attribute
	{
		public int Index { get; private set; }

		public IndexAttribute(int index)
		{
			this.Index = index;
		}
	}
}
