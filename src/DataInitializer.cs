/*
 * Collects every non-meta file under Assets/Resources, searching subfolders recursively. It then
 * loads each file as a Unity resource, one at a time in a coroutine, and keeps the results by file
 * name. Awake builds the file index first and then starts the coroutine that reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DataInitializer : MonoBehaviour
{
    /// <summary>
    /// Tree node that mirrors one directory: its files other than .meta, plus one node per
    /// subfolder.
    /// </summary>
    class DirInfo
    {
        public List<DirInfo> subfolders;
        public List<FileInfo> files;

        public DirInfo()
        {
            subfolders = new List<DirInfo>();
            files = new List<FileInfo>();
        }
    }

    /// <summary>
    /// Keyed by bare file name, so if files in different folders share a name, only the last one
    /// scanned is kept.
    /// </summary>
    Dictionary<string, FileInfo> _files = new Dictionary<string, FileInfo>();
    Dictionary<string, object> _loadedAssets = new Dictionary<string, object>();

    private void Awake()
    {
        // A relative path, resolved against the process working directory.
        string dataPathDir = "Assets/Resources/";
        DirectoryInfo dataPathInfo = new DirectoryInfo(dataPathDir);
        LoadFilesList(dataPathInfo);

        StartCoroutine(LoadAllFiles());
    }

    IEnumerator LoadAllFiles()
    {
        foreach(string key in _files.Keys)
        {
            // Resources.LoadAsync takes the path inside the Resources folder, without extension.
            string path = Path.ChangeExtension(Path.GetRelativePath("Assets/Resources/", _files[key].FullName), null);
            // Example: ".../Assets/Resources/ui/icon.png" becomes "ui/icon". Backslashes from
            // Windows paths are turned into the forward slashes that Resources expects.
            ResourceRequest request = Resources.LoadAsync(path.Replace('\\', '/'));
            while (!request.isDone)
                yield return null;
            // Stored under the same file-name key; the value is null if no resource matched the
            // path.
            _loadedAssets[key] = request.asset;
        }
        yield return true;
    }

    DirInfo LoadFilesList(DirectoryInfo dirInfo)
    {
        DirInfo dir = new DirInfo();
        FileInfo[] files = dirInfo.GetFiles();

        for (int i = 0; i < files.Length; i++)
        {
            FileInfo file = files[i];
            //non-meta files
            if (!file.Extension.Equals(".meta"))
            {
                dir.files.Add(file);
                _files[file.Name] = file;
            }
        }

        DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
        for(int j = 0; j < dirInfos.Length; j++)
        {
            dir.subfolders.Add(LoadFilesList(dirInfos[j]));
        }
        return dir;
    }
}
