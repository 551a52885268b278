/*
 * Parameterless factory that returns an IJsonWrapper.
 */
#pragma warning disable
namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory ();
}
