using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// The application's descriptor asset (Resources/Descriptor): names, version and the design
    /// resolution the canvas scales from.
    /// </summary>
    public class ApplicationDescription : ScriptableObject
    {
        public string FullName;
        public string Client;
        public string Version;
        public string Copyright;
        public float DesignWidth;
        public float DesignHeight;
    }
}
