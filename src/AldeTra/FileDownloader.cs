/*
 * Coroutine that fetches one file with WWW, polls until it is done, writes the bytes to the save
 * path, and reports the file name on success or an error text on failure.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace AldeTra
{
    public class FileDownloader
    {
        [Header("Events")]
        public FileDownloadEvents onFileComplete = new FileDownloadEvents();
        public FileDownloadEvents onFileError = new FileDownloadEvents();

        public IEnumerator downloadFile(DownloadVO file)
        {
            WWW www = new WWW(file.DownloadPath);
            
            // Yields once per frame until the transfer ends.
            while (!www.isDone)
                yield return null;

            if (www.error == null)
            {
                try
                {
                    // Overwrites any existing file; the folder is created by DownloadVO.
                    File.WriteAllBytes(file.SavePath, www.bytes);
                    // Reports FileName, the server-side name, not SavePath.
                    onFileComplete.Invoke(file.FileName);
                }
                catch (IOException exception)
                {
                    Log.doLog(exception.Message);
                    onFileError.Invoke("Error: "+exception.Message);
                }
            }
            else
            {
                onFileError.Invoke("Server Error: "+file.DownloadPath);
            }
        }
        
        [System.Serializable]
        public class FileDownloadEvents : UnityEvent<string>
        {
        }
    }
}
