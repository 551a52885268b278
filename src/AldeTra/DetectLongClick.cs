using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// The long-touch zone CoreSystemUI holds (LongTouxhZone). No code reads or listens to it, so
    /// the component has no members.
    /// </summary>
    public class DetectLongClick : MonoBehaviour
    {
    }
}
