/*
 * String-keyed bag of object values; Set adds or replaces the value for a key, so the last write
 * wins.
 */
using System.Collections.Generic;

namespace DORLABEX.Util
{
    /// <summary>
    /// 键值参数包(界面打开/关闭参数)
    /// </summary>
    public class DynamicObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Set(string key, object value)
        {
            _values[key] = value;
        }
    }
}
