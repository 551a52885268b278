using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class AppInfo : MonoBehaviour
    {
        public bool UsesConfigPanel;
        public RectTransform ConfigsPanel;
        public Text Title;
        public Text SubTitle;
        [Header("Buttons")]
        public RectTransform ButtonsPanel;
        public Button ShutDownButton;
        public Button CloseButton;
        public Button SettingsButton;

        public float Delay = 3;

        private RectTransform _rectTrans;
        private float _startY;
        private bool _configsPanelIsOpen;
        private ApplicationDescription _data;

        [Header("Events")]
        public UnityEngine.Events.UnityEvent InfoHided = new UnityEngine.Events.UnityEvent();

        void Awake()
        {
            _data = Resources.Load("Descriptor") as ApplicationDescription;
        }

        public void Init()
        {
            _rectTrans = GetComponent<RectTransform>();
            _startY = _rectTrans.anchoredPosition.y;

            // Parks the button strip one width to the right of its anchor, so Show can slide it to
            // x 0 and Hide can slide it back to this same spot.
            ButtonsPanel.anchoredPosition = new Vector2(ButtonsPanel.sizeDelta.x, 0);
            ConfigsPanel.gameObject.SetActive(false);

            
            Title.text = _data.FullName;
            SubTitle.text = "version " + _data.Version + "\n" + _data.Copyright;

            ShutDownButton.onClick.AddListener(OnShutDown);
            CloseButton.onClick.AddListener(Hide);
            // Without this flag the settings button gets no listener.
            if (UsesConfigPanel)
                SettingsButton.onClick.AddListener(ShowSettings);
        }

        void ShowSettings() {
            // Toggle: the first call opens the panel and the second closes it. Hide relies on this
            // to close an open panel.
            _configsPanelIsOpen = !_configsPanelIsOpen;

            ConfigsPanel.gameObject.SetActive(_configsPanelIsOpen);
            
        }

        void OnShutDown() {
            Application.Quit();
        }

        public void Show(bool isForced)
        {
            LeanTween.move(_rectTrans, new Vector3(0, 0, 0), 1.2f).setEase(LeanTweenType.easeOutQuint);
            
            // Unforced shows hide themselves after Delay seconds (3 by default); forced shows stay
            // until Close is pressed.
            if (!isForced)
                Invoke("Hide", Delay);
            else {
                ButtonsPanel.gameObject.SetActive(true);
                LeanTween.move(ButtonsPanel, new Vector2(0, 0), 1.2f).setEase(LeanTweenType.easeOutQuint);
            }
        }

        

        public void Hide()
        {
            // OnHided runs only when this card tween finishes, so the scene change waits for the
            // slide out.
            LeanTween.move(_rectTrans, new Vector3(0, _startY, 0), 1.2f).setEase(LeanTweenType.easeOutQuint).setOnComplete(OnHided);
            LeanTween.move(ButtonsPanel, new Vector2(ButtonsPanel.sizeDelta.x, 0), 1.2f).setEase(LeanTweenType.easeOutQuint);
            if (_configsPanelIsOpen) {
                ShowSettings();
            }
        }

        void OnHided() {
            
            // LoadNextScene clears StartScene afterwards, so a later Hide finds it empty and only
            // deactivates the card.
            if (Core.Instance.StartScene.Length > 0) {
                LoadNextScene();
            }
            gameObject.SetActive(false);
        }

        void LoadNextScene()
        {
            if(Core.Instance.StartScene != string.Empty)
                UnityEngine.SceneManagement.SceneManager.LoadScene(Core.Instance.StartScene);
            Core.Instance.StartScene = string.Empty;
        }
    }
}
