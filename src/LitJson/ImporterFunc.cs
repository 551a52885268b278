/*
 * Converts an input into a value, in an internal untyped form and a public typed form.
 */
#pragma warning disable
namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
