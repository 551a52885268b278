/*
 * Shakes an object by picking a random rotation target every interval seconds and easing toward it
 * each frame. Enabling the object resets its world rotation to identity.
 */
using System;
using UnityEngine;

namespace AldeTra
{
    public class Tremble : MonoBehaviour
    {
        public Vector3 trembleMag;
        public float interval;

        private float _current;
        private Quaternion _newRot;
        private Vector3 _newRotEuler;

        void OnEnable()
        {
            _current = 0;
            _newRot = Quaternion.identity;
            _newRotEuler = Vector3.zero;

            transform.rotation = _newRot;
        }

        void Update() {
            _current += Time.deltaTime;
            if (_current > interval) {
                _current = 0;
                // Each axis is drawn from minus to plus its magnitude, so trembleMag (0,0,5) tilts
                // the object only around z, by at most 5 degrees.
                _newRotEuler = new Vector3(UnityEngine.Random.Range(-trembleMag.x, trembleMag.x), UnityEngine.Random.Range(-trembleMag.y, trembleMag.y), UnityEngine.Random.Range(-trembleMag.z, trembleMag.z));
                _newRot = Quaternion.Euler(_newRotEuler);
            }

            transform.rotation = Quaternion.Lerp (transform.rotation, _newRot, Time.deltaTime);
        }
    }
}
