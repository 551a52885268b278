/*
 * Writes an object to a JsonWriter, in an internal untyped form and a public typed form.
 */
#pragma warning disable
namespace LitJson
{
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
