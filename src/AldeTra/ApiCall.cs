/*
 * Holds a single string constant naming a default action value.
 */
namespace AldeTra
{
    public class APICall {
        public const string DEFAULT_ACTION = "test";
    }
}
