/*
 * Declares import converter delegates, a reflected member record with a field flag and type, and a
 * wrapper factory delegate.
 */
using System;
using System.Reflection;
namespace UnityJson
{
	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
	internal struct PropertyMetadata
	{
		public MemberInfo Info;

		public bool IsField;

		public Type Type;
	}
	public delegate IJsonWrapper WrapperFactory();
}
