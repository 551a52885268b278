/*
 * Downloads a list of files one after another. Each completion or error advances a counter that
 * doubles as the index of the next file. When the counter reaches the list length, the list event
 * fires and the listeners are removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AldeTra
{
    public class FileController : FileControllerBase
    {
        private List<DownloadVO> _list;
        private int _filesCount;
        private void Start()
        {
            Log.doLog("InitDownloader");
            init();
        }

        public void downloadFileList(List<DownloadVO> list)
        {
            _list = list;
            // Reset so a new list starts at index 0.
            _filesCount = 0;
            // An empty list completes at once without adding listeners.
            if (_list.Count == 0)
            {
                onListComplete.Invoke("All Files Downloaded");
                return;
            }
            onFileComplete.AddListener(onFileCompleteForList);
            // A failed file counts as done too, so the rest of the list is still fetched.
            onFileError.AddListener(onFileCompleteForList);
            downloadNext();
        }
        
        public void onFileCompleteForList(string response)
        {
            _filesCount ++;
            
            // With three files, the third signal makes the count 3 and ends the list; the earlier
            // signals fetch index 1 and then 2.
            if (_filesCount == _list.Count)
            {
                Core.notify.Show(NotifyType.Info,"Downloader","List completed",2f);
                onListComplete.Invoke("All Files Downloaded");
                onFileComplete.RemoveListener(onFileCompleteForList);
                onFileError.RemoveListener(onFileCompleteForList);
            }
            else
            {
                downloadNext();
            }
        }

        private void downloadNext()
        {
            dowloadFile(_list[_filesCount]);
        }
    }
}
