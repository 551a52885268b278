using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// The project's logging facade: plain logs follow CoreSettings.DoLogs (logged until settings
    /// are loaded); warnings and errors are always written.
    /// </summary>
    public static class Log
    {
        public static void doLog(object msg)
        {
            if (Core.settings == null || Core.settings.DoLogs) Debug.Log(msg);
        }

        public static void doLogWarning(object msg) { Debug.LogWarning(msg); }

        public static void doLogError(object msg) { Debug.LogError(msg); }
    }
}
