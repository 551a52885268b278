/*
 * Sends any scene opened before the core is ready to the CoreSetup scene, then removes itself in
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AldeTra   
{
    public class CoreChecker : MonoBehaviour
    {

        // Use this for initialization
        void Awake()
        {
            if (!Core.IsSet)
                SceneManager.LoadScene("CoreSetup");
        }

        void Start()
        {
            Destroy(gameObject);
        }

    }
}
