namespace AldeTra {

    using UnityEngine;
    using System;

    public class AppData {

        public AppData() { }

        public event Action dataChangedEvent;
        public void SetData() {
            // Throws if no handler is added.
            dataChangedEvent ();
        }

        public static void Reset()
        {
            Log.doLog("Reset");
        }
    }
}
