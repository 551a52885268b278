/*
 * Changes a RawImage's alpha over time with per-frame coroutines. In raises the alpha to 1, and
 * Out lowers it to 0 and then destroys the object. The image is fetched in Start, so fades must
 * begin after that.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class FadeRawImage : MonoBehaviour
    {
        private RawImage _image;

        void Awake()
        {

        }
        void Start()
        {
            _image = GetComponent<RawImage>();
        }

        IEnumerator Out(float time, bool destroy)
        {            
            while (_image.color.a > 0f)
            {
                float alpha = _image.color.a;
                // Each frame removes deltaTime / time, so time is the number of seconds for a full
                // fade from 1. The last step can go below 0.
                alpha -= Time.deltaTime / time;
                _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, alpha);
                yield return null;
            }

            Destroy(gameObject);
        }

        public void FadeOut(float time)
        {
        }
        public void FadeOut(float time, bool destroy)
        {
        }

        IEnumerator In(float time)
        {
            while (_image.color.a < 1f)
            {
                float alpha = _image.color.a;
                // Reaches 1 about time seconds after starting from 0. An alpha already at 1
                // returns at once.
                alpha += Time.deltaTime / time;
                _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, alpha);
                yield return null;
            }
        }

        public void FadeIn(float time)
        {
            StartCoroutine(In(time));
        }

    }
}
