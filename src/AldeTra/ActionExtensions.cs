using System;

namespace AldeTra
{
    /// <summary>
    /// Null-safe invoke for the Action events of the project: nothing happens when no handler is
    /// attached.
    /// </summary>
    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action a) { if (a != null) a(); }

        public static void SafeInvoke<T>(this Action<T> a, T arg) { if (a != null) a(arg); }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> a, T1 arg1, T2 arg2) { if (a != null) a(arg1, arg2); }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> a, T1 arg1, T2 arg2, T3 arg3) { if (a != null) a(arg1, arg2, arg3); }
    }
}
