// Stand-in for Easy Save 3 (ES3): the static ES3 class (setup, encryption type, file deletion).
using System.IO;
using Newtonsoft.Json;

public static class ES3
{
    public enum EncryptionType
    {
        AES,
    }

    private static JsonSerializer _serializer;

    internal static JsonSerializer Serializer
    {
        get
        {
            Init();
            return _serializer;
        }
    }

    public static void Init()
    {
        if (_serializer != null)
            return;

        _serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new ES3FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });
    }

    public static void DeleteFile(ES3Settings settings)
    {
        var path = settings.FullPath;
        if (File.Exists(path))
            File.Delete(path);
    }
}
