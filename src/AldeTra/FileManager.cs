/*
 * Loads the app's JSON text files, mostly by starting coroutines that fetch them by URL, and
 * caches each file's text under its file name. Init starts the core phase, which fetches only the
 * settings file. LoadJsonFiles then requests the twelve language and data files of the second
 * phase. Each getter returns the cached text if present; otherwise it starts a fetch and returns
 * an empty string, so content is only available after LoadedEvent fires. That event fires when the
 * current phase's loaded count reaches its target, and its second argument separates the core
 * phase from the full load. Init must run first, because it creates the cache. DownloadImage
 * separately fetches textures with BestHTTP.
 */
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;

namespace AldeTra
{
    /// <summary>
    /// Counts the listeners added and removed through this type. These methods hide UnityEvent's
    /// methods rather than override them, so calls made through a base UnityEvent reference bypass
    /// the count.
    /// </summary>
    public class LoadJsonEvent : UnityEvent<string, string>
    {
        int _listenerCount;

        public LoadJsonEvent()
        {
            _listenerCount = 0;
        }

        public int ListenerCount
        {
            get { return _listenerCount; }
        }

        public void AddListener(UnityAction<string, string> call)
        {
            base.AddListener(call);
            _listenerCount += 1;
        }
        public void RemoveListener(UnityAction<string, string> call)
        {
            base.RemoveListener(call);
            _listenerCount -= 1;
        }
    }

    public class FileManager
    {
        #region CLASS FIELDS
        /// <summary>
        /// File names also serve as cache keys, so two files with the same name in different
        /// folders share one entry.
        /// </summary>
        public const string FILE_NAME_KEEPER_DATA = "KeeperData.json";
        public const string FILE_NAME_APPSETTINGS = "appSettings.json";
        public const string FILE_NAME_SYSTEM_MESSAGES = "system_messages.json";
        public const string FILE_NAME_HELP = "help.json";
        public const string FILE_NAME_START_HELP = "starthelp.json";
        public const string FILE_NAME_LOCALIZATION = "localization.json";
        public const string FILE_NAME_ADDONS_HELP = "addons_help.json";
        public const string FILE_NAME_SHOES_HELP = "shoes_help.json";
        public const string FILE_NAME_KEEPERS_HELP = "keepers_help.json";
        public const string FILE_NAME_CREDITS = "credits.json";
        public const string FILE_NAME_TERMS = "terms.json";
        public const string FILE_NAME_SETTINGS = "settings.json";
        public const string FILE_NAME_ASSETS = "assets.json";
        public const string FILE_NAME_SPONSORS = "sponsors.json";
        public const string FILE_NAME_SENTENCES = "sentences.json";
        public const string FILE_NAME_DATA = "data.json";
        public const string FILE_NAME_COLORS = "colors.json";

        private string _remote_jsons_folder;
        private MonoBehaviour _behaviour;

        /// <summary>
        /// Invoked with (true, isCore) when every file of the current phase has been counted.
        /// </summary>
        public Action<bool, bool> LoadedEvent;
        private string _dataFolder = "data/";
        private Dictionary<string, string> _jsonsCache;
        /// <summary>
        /// _nToLoad is the target and _nLoaded the progress of the current phase. _nLoaded goes up
        /// with each finished coroutine and with each LoadResourceFile read.
        /// </summary>
        private int _nToLoad;
        private int _nLoaded;
        /// <summary>
        /// True during the core phase started by Init; LoadJsonFiles clears it, and so does firing
        /// the core event.
        /// </summary>
        private bool _coreLoad;
        #endregion

        public FileManager(MonoBehaviour behaviour)
        {
            _behaviour = behaviour;
        }

        public void Init(string lang)
        {
            // The core phase waits for one file, the settings file that CoreSettings requests.
            _nToLoad = 1;
            _nLoaded = 0;
            // Init replaces the cache, so every file is fetched again on its next request.
            _jsonsCache = new Dictionary<string, string>();
            _coreLoad = true;

            CoreSettings();
        }

        public void LoadJsonFiles(string lang, string remoteDataFolder)
        {
            _remote_jsons_folder = remoteDataFolder;

            _coreLoad = false;
            _nLoaded = 0;

            // Twelve matches the twelve requests below. A file that is already cached starts no
            // coroutine and is not counted.
            _nToLoad = 12;

            // Example: _dataFolder "data/" and lang "en" give "data/en/", which is appended to the
            // streaming path.
            string folder = string.Format("{0}{1}/", _dataFolder, lang);
            KeeperData(folder);
            SystemLocalizations(folder);
            HelpLocalizations(folder);
            TutorialHelp(folder);
            Localizations(folder);
            AddonsHelp(folder);
            ShoesHelp(folder);
            EquipmentHelp(folder);
            Terms(folder);
            Sentences(folder);

            // Data is fetched from remoteDataFolder plus "en/" for lang "en", not from under the
            // data folder.
            Data(lang + "/");

            // Colors and KeeperData read from the shared data folder, not the language folder.
            Colors();
        }

        public string StreamingFolder
        {
            get
            {
                // This is Unity's jar URL form for streaming assets inside an Android package; it
                // contains "://", so LoadJsonWeb accepts it.
                return "jar:file://" + Application.dataPath + "!/assets/";
            }
        }

        public string Colors()
        {
            return LoadStreamingFile(StreamingFolder + _dataFolder, FILE_NAME_COLORS);
        }

        public string KeeperData(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + _dataFolder, FILE_NAME_KEEPER_DATA);
        }

        public string Data(string langFolder = null)
        {
            return LoadStreamingFile(_remote_jsons_folder + langFolder, FILE_NAME_DATA, true);
        }

        public string Sentences(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_SENTENCES);
        }

        public string AppSettings(string langFolder = null)
        {
            // The only getter that reads at once: it loads a TextAsset from the Resources "common"
            // folder and returns its text directly.
            return LoadResourceFile("common", FILE_NAME_APPSETTINGS);
        }

        public string SystemLocalizations(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_SYSTEM_MESSAGES);
        }

        public string HelpLocalizations(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_HELP);
        }

        public string TutorialHelp(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_START_HELP);
        }

        public string Localizations(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_LOCALIZATION);
        }

        public string AddonsHelp(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_ADDONS_HELP);
        }

        public string ShoesHelp(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_SHOES_HELP);
        }

        public string EquipmentHelp(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_KEEPERS_HELP);
        }

        public string Terms(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder + langFolder, FILE_NAME_TERMS);
        }

        public string CoreSettings(string langFolder = null)
        {
            // The settings and assets files sit in the streaming root, with no data or language
            // folder.
            return LoadStreamingFile(StreamingFolder, FILE_NAME_SETTINGS);
        }

        public string Assets(string langFolder = null)
        {
            return LoadStreamingFile(StreamingFolder, FILE_NAME_ASSETS);
        }

        public string URLAntiCacheRandomizer(string url)
        {
            string rand = string.Empty;
            // The int form of Range excludes 8000000, so each part has seven digits. Two parts are
            // joined, e.g. 1234567 and 7654321 give url + "?p=12345677654321".
            rand += UnityEngine.Random.Range(1000000, 8000000);
            rand += UnityEngine.Random.Range(1000000, 8000000);
            return url + "?p=" + rand;
        }

        public System.Collections.IEnumerator LoadJsonWeb(string fileFolder, string fileName)
        {
            string fileText = string.Empty;
            // Only URL-style paths are fetched. Any other path is logged and stored as empty text,
            // and it still counts toward the phase.
            if (fileFolder.Contains("://"))
            {
                WWW www = new WWW(fileFolder + fileName);
                if (string.IsNullOrEmpty(www.error))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                }
                else
                {
                    Log.doLog("download error: " + www.error);
                }
                fileText = www.text;
            }
            else
            {
                Log.doLog("FileManager: " + fileFolder + fileName + " is not a valid URL");
            }
            if (LoadedEvent == null)
            {
                Log.doLog("FileManager: Warning! Async loading requires callback on constructor");
            }

            // The text is stored even when empty, so later getter calls return that empty text
            // from the cache.
            _jsonsCache[fileName] = fileText;
            _nLoaded++;

            // Example: after LoadJsonFiles sets the target to 12, the twelfth finished coroutine
            // fires LoadedEvent(true, false). In the core phase, the first finished coroutine
            // fires (true, true) and then clears the flag.
            if (_nLoaded >= _nToLoad)
            {
                if (_coreLoad)
                {
                    LoadedEvent.SafeInvoke(true, _coreLoad);
                    _coreLoad = false;
                }
                else
                {
                    LoadedEvent.SafeInvoke(true, _coreLoad);
                }
            }
        }

        string LoadResourceFile(string fileFolder, string filename)
        {
            if (_jsonsCache.ContainsKey(filename))
            {
                return _jsonsCache[filename];
            }

            // Resources.Load takes a path without extension, so "appSettings.json" in "common"
            // becomes "common/appSettings".
            string noExt = filename.Replace(".json", string.Empty);

            string path = Path.Combine(fileFolder, noExt);
            TextAsset file = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            _jsonsCache[filename] = file.text;
            // Counts toward the current phase even though no coroutine is involved.
            _nLoaded++;

            return file.text;
        }

        string LoadStreamingFile(string fileFolder, string filename, bool forceWebDownload = false)
        {
            if (_jsonsCache.ContainsKey(filename))
            {
                return _jsonsCache[filename];
            }

            // Whether or not forceWebDownload is set, the text arrives later through the
            // coroutine, and the caller gets an empty string until the file is cached.
            if (forceWebDownload)
            {
                _behaviour.StartCoroutine(LoadJsonWeb(fileFolder, filename));
                return string.Empty;
            }

            _behaviour.StartCoroutine(LoadJsonWeb(fileFolder, filename));
            return string.Empty;
        }

        public void DownloadImage(string url, OnDownloadProgressDelegate onProgress, UnityAction<string, Texture2D> callback)
        {
            // The callback runs when the request ends. Its first argument is the request Tag,
            // which is set to the url below, except on Error, where an empty string is passed.
            HTTPRequest request = new HTTPRequest(new System.Uri(url), (req, resp) =>
            {
                switch (req.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        if (resp.IsSuccess)
                        {
                            // 100x150 is only a starting size; LoadImage resizes the texture to
                            // match the decoded image.
                            Texture2D tex = new Texture2D(100, 150);
                            tex.LoadImage(resp.Data);
                            callback(req.Tag as string, tex);
                        }
                        else
                        {
                            Log.doLogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                            resp.StatusCode,
                                                            resp.Message,
                                                            resp.DataAsText));
                            callback(req.Tag as string, null);
                        }
                        break;

                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        Log.doLogWarning("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                        callback(string.Empty, null);
                        break;

                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        Log.doLogWarning("Request Aborted!");
                        callback(req.Tag as string, null);
                        break;

                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        Log.doLogError("Connection Timed Out!");
                        callback(req.Tag as string, null);
                        break;

                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        Log.doLogError("Processing the request Timed Out!");
                        callback(req.Tag as string, null);
                        break;
                }
            });
            request.Tag = url;
            // Tag and the progress handler are attached before Send starts the request.
            request.OnProgress += onProgress;
            request.Send();
        }
    }
}
