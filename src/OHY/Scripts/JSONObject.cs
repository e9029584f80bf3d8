/*
 * String-to-string map that serializes to a flat JSON object with System.Text.Json. Reading a
 * missing key yields null instead of throwing. Assigning null stores the key, which then
 * serializes as JSON null.
 */
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DORLABEX.SimpleJSON
{
    /// <summary>
    /// 简单的JSON对象（字符串键值），ToString 输出JSON文本
    /// </summary>
    public class JSONObject
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public string this[string key]
        {
            get { return _fields.TryGetValue(key, out var value) ? value : null; }
            set { _fields[key] = value; }
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(_fields, _options);
        }
    }
}
