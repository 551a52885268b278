/*
 * Holds an event that SetData raises through SafeInvoke, and a static Reset that only writes a log
 * entry.
 */
namespace AldeTra {

    using UnityEngine;
    using System;

    public class AppData {

        public AppData() { }

        public event Action dataChangedEvent;
        public void SetData() {
            dataChangedEvent.SafeInvoke();
        }

        public static void Reset()
        {
            Log.doLog("Reset");
        }
    }
}
