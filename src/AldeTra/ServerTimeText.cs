/*
 * Copies a ServerTime's per-second time string into the attached Text, subscribing in Awake and
 * unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    [RequireComponent(typeof(Text))]
    public class ServerTimeText : MonoBehaviour
    {
        public ServerTime serverTime;
        
        private Text _text;

        private void Awake()
        {
            _text = GetComponent<Text>();

            // When none is assigned, falls back to the first ServerTime found in the scene.
            if (!serverTime)
            {
                serverTime = FindObjectOfType<ServerTime>();
            }

            serverTime.TimeSecondUpdate += OnTimerUpdate;
        }

        private void OnTimerUpdate(string time)
        {
            _text.text = time;
        }

        private void OnDestroy()
        {
            // Skips unsubscribing when the ServerTime has already been destroyed.
            if (serverTime)
            {
                serverTime.TimeSecondUpdate -= OnTimerUpdate;
            }
        }
    }
}
