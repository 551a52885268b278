/*
 * Shows or hides a preloader animation together with an optional lens object. preloaderAnim must
 * be assigned; lens may be left empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class PreloaderController : MonoBehaviour
    {
        public GameObject lens;
        public GameObject preloaderAnim;

        public void Show()
        {

            if (lens) lens.SetActive(true);

            preloaderAnim.SetActive(true);
        }

        public void Hide()
        {

            if (lens) lens.SetActive(false);
            preloaderAnim.SetActive(false);
        }
    }
}
