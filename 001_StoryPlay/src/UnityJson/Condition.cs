/*
 * Internal condition values: InArray, InObject, NotAProperty, Property and Value, numbered 0 to 4.
 */
namespace UnityJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
