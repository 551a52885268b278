/*
 * Turns the Button on the same GameObject into a scene link. Start subscribes a click handler. The
 * first click removes every listener and then loads SceneName, so later clicks do nothing, and a
 * null or empty SceneName loads nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AldeTra
{
    public class NavigateToScene : MonoBehaviour
    {

        public string SceneName;

        private Button _button;

        private void Awake()
        {
            
        }

        // Use this for initialization
        void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnGotoScene);
        }

        private void OnGotoScene()
        {
            _button.onClick.RemoveAllListeners();
            if (!string.IsNullOrEmpty(SceneName))
            {
                SceneManager.LoadScene(SceneName);
            }
        }

        void Update()
        {

        }
    }
}
