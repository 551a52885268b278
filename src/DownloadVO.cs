/*
 * Describes one download as a server folder plus file name and a local folder plus saved name,
 * creating the local folder when the object is built.
 */
using System.IO;

public class DownloadVO
{
    public string ServerPath;
    public string DestinationPath;
    public string FileName;
    public string DestinationName;

    // PATHS MUST ENDS WITH "/"

    public DownloadVO(string serverPath, string destinationPath, string fileName)
    {
        ServerPath = serverPath;
        DestinationPath = destinationPath;
        
        // Creating the folder here means the later File.WriteAllBytes has a directory to write
        // into.
        if (!Directory.Exists(DestinationPath))
        {
            Directory.CreateDirectory(DestinationPath);
        } 
        
        FileName = fileName;
        // Without a separate name, the file keeps its server name.
        DestinationName = FileName;
    }
    
    public DownloadVO(string serverPath, string destinationPath, string fileName, string destinationName)
    {
        ServerPath = serverPath;
        DestinationPath = destinationPath;
        
        if (!Directory.Exists(DestinationPath))
        {
            Directory.CreateDirectory(DestinationPath);
        }
        
        FileName = fileName;
        DestinationName = destinationName;
    }


    public string DownloadPath
    {
        // Plain concatenation, so "files/" + "a.png" gives "files/a.png"; without the slash it
        // would be "filesa.png".
        get { return ServerPath + FileName; }
    }

    public string SavePath
    {
        get { return DestinationPath + DestinationName; }
    }
}
