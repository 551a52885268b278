/*
 * MonoBehaviour that relays a plain FileDownloader's events to its own UnityEvents and runs the
 * downloader's coroutine, since only a MonoBehaviour can start one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AldeTra
{
    public class FileControllerBase : MonoBehaviour
    {
        [Header("Events")]
        public FileDownloadEvents onFileComplete = new FileDownloadEvents();
        public FileDownloadEvents onListComplete = new FileDownloadEvents();
        public FileDownloadEvents onFileError = new FileDownloadEvents();

        private FileDownloader _fileDownloader = new FileDownloader();
        /// <summary>
        /// Must be called before dowloadFile, otherwise results from the downloader reach no
        /// listener here.
        /// </summary>
        public void init(){
            Log.doLog("Init!");
            _fileDownloader.onFileComplete.AddListener(OnFileComplete);
            _fileDownloader.onFileError.AddListener(OnFileError);
        }

        private void OnFileComplete(string response)
        {
            Log.doLog(response);
            onFileComplete.Invoke(response);
        }
        
        private void OnFileError(string response)
        {
            // Subscribers hear of the error before the notification is shown.
            onFileError.Invoke(response);
            Core.notify.Show(NotifyType.Error,"Downloader Error",response);
        }

        public void dowloadFile(DownloadVO fileItem)
        {
            StartCoroutine(_fileDownloader.downloadFile(fileItem));
        }
        
        /// <summary>
        /// A concrete subclass of the generic UnityEvent, so it can be serialized and shown in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class FileDownloadEvents : UnityEvent<string>
        {
        }
    }
}
