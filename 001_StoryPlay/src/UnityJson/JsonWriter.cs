/*
 * Export delegates that write an object, untyped or typed, to a JsonWriter.
 */
namespace UnityJson
{
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
