/*
 * Plays the click sound each time the Button on the same object is clicked, by adding a listener
 * in Start. RequireComponent makes sure that Button exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    [RequireComponent(typeof(Button))]
    public class OnClickSound : MonoBehaviour
    {
        private void Start()
        {
            Button button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(OnSoundClick);
        }

        private void OnSoundClick()
        {
            AudioManager.PlaySound("click");
        }
    }
}
