#pragma warning disable


namespace AldeTra
{
    public enum SequenceState
    {
        /// <summary>
        /// Started is zero, the default for an unassigned sequence state.
        /// </summary>
        Started,

        Playing,

        Paused,

        Ended,

        Looping
    }
}
