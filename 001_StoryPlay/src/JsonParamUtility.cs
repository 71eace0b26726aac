/*
 * Orders reflected members for serialization. Members from a base type come before those of a
 * derived type, and members of the same type are ordered by their Index attribute, lowest first.
 */
using LitJson;
using System;
using System.Reflection;

public static class JsonParamUtility {

		/// <summary>
		/// Sorts the member using IndexAttribute
		/// </summary>
		public static T[ ] SortMember< T > ( T[ ] infos )
				where T : MemberInfo
		{
				// Sorts the caller's array in place and returns that same array.
				Array.Sort< T > ( infos , MemberComparison< T > );
				return infos;
		}

		static int MemberComparison< T > ( T a , T b ) where T : MemberInfo
		{
				if ( a.DeclaringType != b.DeclaringType )
						if ( a.DeclaringType.IsAssignableFrom ( b.DeclaringType ) )
								return -1;
						else
								return 1;

				IndexAttribute aIndex =
						Attribute.GetCustomAttribute ( a , typeof( IndexAttribute ) )
								as IndexAttribute;

				IndexAttribute bIndex =
						Attribute.GetCustomAttribute ( b , typeof( IndexAttribute ) )
								as IndexAttribute;

				// If both members carry the attribute, indices 2 and 5 give -3, so a comes first.
				// If either member lacks the attribute, the two are treated as equal.
				if ( aIndex != null && bIndex != null )
						return aIndex.Index - bIndex.Index;

				return 0;
		}

}
