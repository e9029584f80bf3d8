// Stand-in for Easy Save 3 (ES3): ES3Settings, the file path and encryption of a save file.
using System.IO;
using UnityEngine;

public class ES3Settings
{
    internal readonly string path;
    internal readonly string encryptionPassword;

    public bool prettyPrint = true;

    public ES3Settings(string path, ES3.EncryptionType encryptionType, string encryptionPassword)
    {
        this.path = path;
        this.encryptionPassword = encryptionPassword;
    }

    // A relative path lies under persistentDataPath.
    internal string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
}
