// Stand-in for Easy Save 3 (ES3): ES3File, a cached key/value save file, AES-encrypted, written on Sync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ES3File
{
    private const int IvSize = 16;

    public ES3Settings settings;

    // Each key holds a snapshot (JSON) of the value taken when it was saved.
    private readonly Dictionary<string, JToken> _cache = new Dictionary<string, JToken>();

    public ES3File(ES3Settings settings)
    {
        this.settings = settings;

        var path = settings.FullPath;
        if (!File.Exists(path))
            return;

        var json = Decrypt(File.ReadAllBytes(path), settings.encryptionPassword);
        using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
        foreach (var property in JObject.Load(reader).Properties())
            _cache[property.Name] = property.Value;
    }

    public void Save<T>(string key, T value)
    {
        _cache[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, ES3.Serializer);
    }

    public T Load<T>(string key)
    {
        if (!_cache.TryGetValue(key, out var token))
            throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{settings.path}\".");
        return token.ToObject<T>(ES3.Serializer);
    }

    public T Load<T>(string key, T defaultValue)
    {
        return _cache.TryGetValue(key, out var token) ? token.ToObject<T>(ES3.Serializer) : defaultValue;
    }

    public bool KeyExists(string key)
    {
        return _cache.ContainsKey(key);
    }

    public void DeleteKey(string key)
    {
        _cache.Remove(key);
    }

    public void Clear()
    {
        _cache.Clear();
    }

    public void Sync()
    {
        // Each key maps straight to its value's JSON, whereas Easy Save 3 wraps every saved value
        // with its __type, so these files don't match Easy Save's layout.
        var root = new JObject();
        foreach (var pair in _cache)
            root[pair.Key] = pair.Value.DeepClone();

        var path = settings.FullPath;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllBytes(path, Encrypt(root.ToString(settings.prettyPrint ? Formatting.Indented : Formatting.None), settings.encryptionPassword));
    }

    private static byte[] Encrypt(string text, string password)
    {
        using var aes = Aes.Create();
        var iv = RandomNumberGenerator.GetBytes(IvSize);
        aes.Key = DeriveKey(password, iv);
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);

        var data = new byte[IvSize + cipher.Length];
        iv.CopyTo(data, 0);
        cipher.CopyTo(data, IvSize);
        return data;
    }

    private static string Decrypt(byte[] data, string password)
    {
        if (data.Length < IvSize * 2)
            throw new CryptographicException("The save file is too short to hold encrypted data.");

        using var aes = Aes.Create();
        var iv = data.AsSpan(0, IvSize).ToArray();
        aes.Key = DeriveKey(password, iv);
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(IvSize), iv));
    }

    // The key comes from the password; the random IV serves as the salt.
    private static byte[] DeriveKey(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
    }
}
