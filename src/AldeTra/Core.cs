/*
 * Boots the app as one persistent singleton. It builds the file, locale and asset managers, loads
 * core settings and JSON data through load events, and checks a server status URL. On success it
 * starts the main controller and loads the start scene. Settings come from PlayerPrefs when saved
 * there, otherwise from the core settings file. The static properties are filled by StartCore and
 * OnLoadEvent, so other code should read them only once IsSet is true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
public sealed class ClientCredentialsProvider { }

namespace AldeTra
{
    public class Core : MonoBehaviour
    {

        protected static Core _instance = null;
        public GameObject Background;
        public GameObject preloaderAnim;
        public string forcedLanguage;
        public GameObject maintenancePanel;
        public bool PlayerPrefsSettings;

        private static bool _isSet;
        protected static bool _forceReload;

        protected string _language;
        private VersionText[] _versionTextes;
        public bool tryAutoLogin = true;

        [Header("Start Scene")]
        public string StartScene = "Intro";

        public static Core Instance { get { return _instance; } }
        public static FileManager file { get; private set; }
        public static CoreSettings settings { get; private set; }
        public static AppData appData { get; private set; }
        public static LocalizationSettings locale { get; private set; }
        public static Assets assets { get; private set; }
        public static MainController main { get; private set; }
        public static NotifyController notify { get; private set; }
        public static PreloaderController preloader { get; private set; }

        public static bool IsSet
        {
            get { return _isSet; }
        }

        public static string Language
        {
            get { return _instance._language; }
        }

        void Awake()
        {
            // The first Core survives scene loads. A later one is destroyed, unless a restart was
            // requested, in which case it replaces the old instance and boots again.
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
                StartCore();
            }
            else
            {
                if (_forceReload)
                {
                    DestroyImmediate(_instance.gameObject);
                    _instance = this;
                    DontDestroyOnLoad(gameObject);
                    StartCore();
                }
                else
                    DestroyImmediate(gameObject);                
            }
        }

        void StartCore()
        {

            assets = new Assets();

            LeanTween.init();

            _versionTextes = FindObjectsOfType<VersionText>();

            main = GetComponentInChildren<MainController>();
            notify = GetComponentInChildren<NotifyController>(true);

            // An inspector forcedLanguage overrides the saved choice; with neither, "en" is used.
            if (string.IsNullOrEmpty(forcedLanguage))
                _language = PlayerPrefs.GetString("Language", "en");
            else
                _language = forcedLanguage;

            file = new FileManager(this);
            locale = new LocalizationSettings(file);

            // The locale handler is added first, so it runs before OnLoadEvent for each load
            // event.
            file.LoadedEvent += locale.OnCoreLoaded;
            file.LoadedEvent += OnLoadEvent;

            file.Init(_language);
        }

        void OnLoadEvent(bool success, bool coreLoad)
        {
            if (success) {
                Log.doLog("OnLoadEvent : " + success + " coreLoad: " + coreLoad);

                // Setup runs in two phases. The core load picks the settings source, then asks for
                // the JSON files in settings.JsonsFolder. A later event with coreLoad false
                // finishes setup. Failed loads are not handled here.
                if (coreLoad)
                {
                    if (PlayerPrefs.HasKey("Settings"))
                    {
                        Log.doLog("Load Setting from Player Prefs");
                        settings = JsonUtility.FromJson<CoreSettings>(PlayerPrefs.GetString("Settings"));
                        PlayerPrefsSettings = true;
                    }
                    else
                    {
                        settings = JsonUtility.FromJson<CoreSettings>(file.CoreSettings());
                        Log.doLog("Load Setting from File" + settings.Api);
                    }
                    file.LoadJsonFiles(_language, settings.JsonsFolder);
                    
                }                    
                else
                {                    
                    Log.doLog("Main init!");

                    PlayerPrefs.SetString("Language", _language);
                    Application.targetFrameRate = settings.FrameRate;
                    


                    // From here CoreChecker and the panels treat the core as ready.
                    _isSet = true;

                    //Check moss status
                    StartCoroutine(StartMoss());


                }

                //Update VersionText
                for (int i = 0; i < _versionTextes.Length; i++)
                {
                    _versionTextes[i].UpdateVersion(settings.Debug);
                }
            }
        }

        IEnumerator StartMoss() {
            // Uses DebugIP only when both Debug and DebugLocal are set, otherwise ServerIP. The
            // URL passes through the anti cache helper before the request.
            string url = file.URLAntiCacheRandomizer(settings.UrlScheme() + ((settings.Debug && settings.DebugLocal) ? settings.DebugIP : settings.ServerIP) + "/status");
            WWW www = new WWW(url);
            Log.doLog("WWW checking server status at - " + www.url);
            yield return www;
            
            // Any request error shows the maintenance panel. A reply starting with "1" starts the
            // main controller, and any other non-empty reply shows maintenance. An empty reply
            // without an error does nothing.
            if (!string.IsNullOrEmpty(www.error))
                maintenancePanel.SetActive(true);

            else if(!string.IsNullOrEmpty(www.text))
                if (www.text.Substring(0,1).Equals("1")) {
                    main.InitializedEvent += OnMainControllerInitialized;
                    main.Init();
                }
                else
                {
                    maintenancePanel.SetActive(true);
                }
        }

        private void OnMainControllerInitialized() {
            Cursor.visible = settings.MouseVisibility;
            // Unsubscribes, so a later InitializedEvent does not schedule another scene load.
            main.InitializedEvent -= OnMainControllerInitialized;
            Background.GetComponent<TransitionOut>().PlayAndDeactivate();
            // Loads the first scene 1.7 s later, after the background transition has started
            // playing.
            Invoke("LoadFirstScene",1.7f);
            
        }

        public static void UpdateLanguageAndRestart(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                _instance._language = language;
                PlayerPrefs.SetString("Language", language);
                // The new Core created by the CoreSetup scene sees this flag in Awake and replaces
                // the current instance. An empty language does nothing.
                _forceReload = true;
                SceneManager.LoadScene("CoreSetup");
            }
        }

        void LoadFirstScene()
        {
            preloaderAnim.SetActive(false);
            if (!string.IsNullOrEmpty(StartScene))
            {
                SceneManager.LoadScene(StartScene);
            }
        }

        [ContextMenu("ClearPlayerPrefs")]
        void ClearPlayerPrefs()
        {
            // Editor context menu action. With the key gone, the next core load reads settings
            // from the file again.
            PlayerPrefs.DeleteKey("Settings");
        }

    }
}
