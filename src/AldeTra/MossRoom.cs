/*
 * Names of the Moss rooms as string constants, from main to training.
 */
#pragma warning disable

namespace AldeTra
{
    internal static class MossRoom
    {
        public const string MAIN = "main";
        public const string TOURNAMENTS = "tours";
        public const string CHAMPIONSHIP = "championship";
        public const string TRAINING = "training";
    }
}
