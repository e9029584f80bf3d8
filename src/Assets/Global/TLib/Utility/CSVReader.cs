/*
 * Turns CSV text into objects of a caller-chosen type by matching header names to that type's
 * instance fields and properties through reflection. LoadToArray and LoadToMap both read the
 * header row with NReco's CsvReader and skip ahead to the first data row. They look up the
 * matching members once with GetScriptCsvMembers, then create one object per remaining row and
 * fill each mapped column through ParseValue. ParseValue handles the built-in numeric types and
 * strings first, then parsers registered in the static Parsers table, then enums, arrays and
 * List<T>, whose cells are split on commas and parsed element by element. The parser table is
 * static, so a registration affects every later load in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NReco.Csv;
using UnityEngine;

namespace DORLABEX.Util
{
    /// <summary>
    /// Every reference to this class raises an obsolete warning at build time.
    /// </summary>
    [Obsolete("性能较差，即将被新插件取代")]
    public class CSVReader
    {
        public class ReaderOptions
        {
            /// <summary>
            /// Zero-based index of the row whose cells name the members; it must be below
            /// firstDataRow or the header is never captured.
            /// </summary>
            public int fieldRow;
            /// <summary>
            /// Zero-based index of the first row turned into an object, and rows between fieldRow
            /// and this one are skipped. With fieldRow 0 and firstDataRow 2, row 1 is read and
            /// discarded.
            /// </summary>
            public int firstDataRow = 1;

            /// <summary>
            /// Renames header cells before they are matched to member names; names missing from the
            /// map are used as written.
            /// </summary>
            public Dictionary<string, string>   fieldMapping;
            public Func<string, string>         funcFieldMapping;

            public int                          keywordColumn;
            /// <summary>
            /// Header name, after mapping, of the column whose parsed value becomes the dictionary
            /// key in LoadToMap; compared with string.Equals, so case matters.
            /// </summary>
            public string                       keywordFieldName;
            
            public string[]                     excludeFields;
            public Dictionary<string, FieldOptions> fieldOptions;
        }

        public class FieldOptions
        {
            public object valueFallback;
            public bool stripStringValue;
            public Func<object,object> valueConverter;
            public bool enumIgnoreCase;
        }

        private static ReaderOptions     defaultOptions;
        /// <summary>
        /// Used whenever null options are passed: header in row 0, data from row 2, key column
        /// "id". Built on first use and reused afterwards.
        /// </summary>
        private static ReaderOptions DefaultOptions
        {
            get
            {
                if (defaultOptions == null)
                {
                    defaultOptions = new ReaderOptions
                    {
                        fieldRow                = 0,
                        firstDataRow            = 2,
                        fieldMapping            = null,
                        keywordColumn           = 0,
                        keywordFieldName        = "id",
                    };
                }

                return defaultOptions;
            }
        }

        /// <summary>
        /// Custom cell parsers keyed by exact target type; stays null until the first AddParser
        /// call, which is why every reader checks for null.
        /// </summary>
        static Dictionary<Type, Func<string, object>> Parsers;

        static void LayzyInitParsers()
        {
            if (Parsers == null)
            {
                Parsers = new Dictionary<Type, Func<string, object>>();
            }
        }

        /// <summary>
        /// A null parser is ignored, and registering again for the same type replaces the earlier
        /// parser. It is consulted only for types ParseValue does not already handle, so a parser
        /// for int, string or another built-in numeric type never runs.
        /// </summary>
        public static void AddParser<T>(Func<string, object> parser)
        {
            if (parser == null)
                return;
            
            LayzyInitParsers();
            Parsers[typeof(T)] = parser;
        }

        public static void RemoveParser<T>()
        {
            RemoveParser(typeof(T));
        }
        
        /// <summary>
        /// Does nothing if the type was never registered or no parser was ever added.
        /// </summary>
        public static void RemoveParser(Type type)
        {
            Parsers?.Remove(type);
        }

        /// <summary>
        /// Returns null both when no parser is registered and when the parser itself returns null;
        /// ParseValue treats either case as "try the next rule".
        /// </summary>
        private static object Parse(Type valueType, string s)
        {
            if (Parsers != null && Parsers.TryGetValue(valueType, out Func<string, object> parser))
                return parser(s);

            return null;
        }

        private static Func<string, object> GetParser(Type type)
        {
            if (Parsers != null && Parsers.TryGetValue(type, out Func<string,object> prser))
                return prser;

            return null;
        }

        /// <summary>
        /// Positional overload whose firstDataRow defaults to 1, so data starts right after a
        /// header in row 0. Passing null options to the other overload starts data at row 2
        /// instead.
        /// </summary>
        public static List<T> LoadToArray<T>(string content, int filedRow = 0, int firstDataRow = 1, Dictionary<string, string> fieldMapping = null)
        {
            var option = new ReaderOptions
            {
                fieldRow        = filedRow,
                firstDataRow    = firstDataRow,
                fieldMapping    = fieldMapping,
            };
            
            return LoadToArray<T>(content, option);
        }
        
        /// <summary>
        /// Returns one element per data row, in file order. T needs a public parameterless
        /// constructor or must be a struct, because rows are built with Activator.CreateInstance.
        /// </summary>
        public static List<T> LoadToArray<T>(string content, ReaderOptions options)
        {
            if (options == null)
                options = DefaultOptions;

            var objType = typeof(T);

            var fieldToColumn           = new Dictionary<string, int>();
            var fieldByColumn           = new Dictionary<int, string>();
            // The string is encoded to UTF-8 and decoded back by StreamReader so that CsvReader
            // can read it as a stream.
            var stream                  = new MemoryStream(Encoding.UTF8.GetBytes(content));
            var reader                  = new StreamReader(stream);
            var csvReader               = new CsvReader(reader, ",");
            int row                     = 0;

            // Header pass that consumes rows up to, but not including, firstDataRow and stops only
            // through the break. If firstDataRow is 0 or beyond the last row, every row is
            // consumed here and the result is empty.
            while (csvReader.Read())
            {
                if (row == options.fieldRow)
                {
                    for (int i = 0, cnt = csvReader.FieldsCount; i < cnt; i++)
                    {
                        string field = csvReader[i];
                        if (options.fieldMapping != null)
                        {
                            if (options.fieldMapping.TryGetValue(field, out var newName))
                                field = newName;
                        }
                        else
                        {
                            // 暂未实现
                        }

                        // For a duplicated header name, fieldToColumn keeps the last column but
                        // fieldByColumn keeps both. Both columns are then written in turn, and the
                        // later one's value is what remains.
                        fieldToColumn[field]    = i;
                        fieldByColumn[i]        = field;
                    }
                }
                
                row++;

                if (row == options.firstDataRow)
                    break;
            }

            // Members are matched once per load, not once per row.
            GetScriptCsvMembers(objType, fieldToColumn, out var fields, out var properties);

            var arrays = new List<T>();
            var fillers = new List<T>();

            while (csvReader.Read())
            {
                // One new instance per row; members whose column is absent from the header keep
                // the values the constructor gives them.
                var obj = Activator.CreateInstance(objType);
                
                // Cells past the header width are ignored, and a short row leaves its trailing
                // members untouched. For example, a 5-name header and a 3-cell row fill only
                // columns 0 to 2.
                for (int i = 0, cnt = System.Math.Min(csvReader.FieldsCount, fieldByColumn.Count); i < cnt; i++)
                {
                    var field       = fieldByColumn[i];
                    var rawValue    = csvReader[i];

                    FieldOptions opts = null;
                    if (options.fieldOptions != null && options.fieldOptions.TryGetValue(field, out opts))
                    {
                        opts = null;
                    }

                    // A field wins over a property of the same name; header names that match
                    // neither are skipped.
                    if (fields.TryGetValue(field, out var fieldInfo))
                    {
                        fieldInfo.SetValue(obj, ParseValue(rawValue, fieldInfo.FieldType, opts));
                    }
                    else if (properties.TryGetValue(field, out var prop))
                    {
                        prop.SetValue(obj, ParseValue(rawValue, prop.PropertyType, opts));
                    }
                }

                arrays.Add((T)obj);
            }

            return arrays;
        }
        
        /// <summary>
        /// Positional overload for maps whose firstDataRow defaults to 2, unlike LoadToArray's 1,
        /// so one row after the header is skipped.
        /// </summary>
        public static Dictionary<K, T> LoadToMap<K,T>(string content, string keywordFieldName, int filedRow = 0, int firstDataRow = 2, Dictionary<string,string> fieldMapping = null)
        {
            var option = new ReaderOptions
            {
                fieldRow                = filedRow,
                firstDataRow            = firstDataRow,
                fieldMapping            = fieldMapping,
                keywordFieldName        = keywordFieldName,
            };
            
            return LoadToMap<K, T>(content, option);
        }
        
        /// <summary>
        /// Builds a dictionary keyed by the value of the keywordFieldName column. Rows are read and
        /// filled exactly as in LoadToArray; the only difference is when a row enters the map.
        /// </summary>
        public static Dictionary<K, T> LoadToMap<K,T>(string content, ReaderOptions options)
        {
            if (options == null)
                options = DefaultOptions;

            var objType = typeof(T);

            var fieldToColumn = new Dictionary<string, int>();
            var fieldByColumn = new Dictionary<int, string>();
            var stream      = new MemoryStream(Encoding.UTF8.GetBytes(content));
            var reader      = new StreamReader(stream);
            var csvReader   = new CsvReader(reader, ",");
            int row         = 0;

            while (csvReader.Read())
            {
                if (row == options.fieldRow)
                {
                    for (int i = 0, cnt = csvReader.FieldsCount; i < cnt; i++)
                    {
                        string field = csvReader[i];
                        if (options.fieldMapping != null)
                        {
                            if (options.fieldMapping.TryGetValue(field, out var newName))
                                field = newName;
                        }
                        else
                        {
                            // 暂未实现
                        }

                        fieldToColumn[field]    = i;
                        fieldByColumn[i]        = field;
                    }
                }
                
                row++;

                if (row == options.firstDataRow)
                    break;
            }

            GetScriptCsvMembers(objType, fieldToColumn, out var fields, out var properties);

            var maps = new Dictionary<K, T>();
            var fillers = new List<T>();
            var keyword = options.keywordFieldName;

            while (csvReader.Read())
            {
                var obj = Activator.CreateInstance(objType);
                
                for (int i = 0, cnt = System.Math.Min(csvReader.FieldsCount, fieldByColumn.Count); i < cnt; i++)
                {
                    var field       = fieldByColumn[i];
                    var rawValue    = csvReader[i];

                    FieldOptions opts = null;
                    if (options.fieldOptions != null && options.fieldOptions.TryGetValue(field, out opts))
                    {
                        opts = null;
                    }

                    if (fields.TryGetValue(field, out var fieldInfo))
                    {
                        fieldInfo.SetValue(obj, ParseValue(rawValue, fieldInfo.FieldType, opts));
                        // The row is added as soon as its key column is set. For a class T the map
                        // holds the same object, so columns after the key still reach it.
                        if (keyword.Equals(field))
                        {
                            var key = fieldInfo.GetValue(obj);
                            try
                            {
                                // Add throws on a repeated or null key, or when the value does not
                                // cast to K, and the row is then dropped while the first row with
                                // that key stays. The cast is an unboxing, so K must be exactly
                                // the member's type: an int member with K of long fails for every
                                // row.
                                maps.Add((K)key, (T)obj);
                            }
                            catch (Exception)
                            {
                                // 这里不抛出异常，仅仅不添加到任何地方，当后续访问不到之后回导致一些逻辑被影响
                            }
                            
                        }
                        
                    }
                    else if (properties.TryGetValue(field, out var prop))
                    {
                        prop.SetValue(obj, ParseValue(rawValue, prop.PropertyType, opts));
                        if (keyword.Equals(field))
                        {
                            var key = prop.GetValue(obj);
                            try
                            {
                                maps.Add((K)key, (T)obj);
                            }
                            catch (Exception)
                            {
                                // 这里不抛出异常，仅仅不添加到任何地方，当后续访问不到之后回导致一些逻辑被影响
                            }
                        }
                    }
                }
            }

            return maps;
        }
        
        /// <summary>
        /// Picks a conversion by target type in a fixed order: the nine built-ins, then registered
        /// parsers, then enums, arrays and List&lt;T&gt;. Any other type gets null.
        /// </summary>
        static object ParseValue(string rawValue, Type valueType, FieldOptions options)
        {
            if (valueType.Equals(typeof(int)))
            {
                return rawValue.ToInt(0);
            }
            
            if (valueType.Equals(typeof(uint)))
            {
                return rawValue.ToUInt(0U);
            }
            
            if (valueType.Equals(typeof(string)))
            {
                // Only strings are trimmed at this level, and null stays null.
                return rawValue?.Trim();
            }
            
            if (valueType.Equals(typeof(long)))
            {
                return rawValue.ToLong(0L);
            }
            
            if (valueType.Equals(typeof(ulong)))
            {
                return rawValue.ToULong(0UL);
            }
            
            if (valueType.Equals(typeof(float)))
            {
                return rawValue.ToFloat(0F);
            }
            
            if (valueType.Equals(typeof(double)))
            {
                return rawValue.ToDouble(0D);
            }
            
            if (valueType.Equals(typeof(short)))
            {
                return rawValue.ToInt16();
            }
            
            if (valueType.Equals(typeof(ushort)))
            {
                return rawValue.ToUInt16();
            }

            // Registered parsers run before the enum, array and list rules, so a parser can take
            // over how those types are read.
            var result = Parse(valueType, rawValue);
            if (result != null)
                return result;

            if (valueType.IsEnum)
            {
                // 尽量转换成相同的类型，否则UnityEvent无法直接调用
                try
                {
                    // Enum.Parse is case-sensitive and also accepts numeric text. An empty or
                    // unknown cell throws and is caught; since an enum is neither an array nor a
                    // list, the method then returns null.
                    return Enum.Parse(valueType, string.IsNullOrEmpty(rawValue)? "": rawValue.Trim());
                }
                catch
                {
                }
            }

            // Elements are split from the same cell, so an array column relies on CSV quoting to
            // hold commas. For example, a quoted "1,2,3" gives int[] {1,2,3}.
            if (valueType.IsArray)
            {
                var subType = valueType.GetElementType();

                return ParseArray(rawValue, subType);
            }

            // Only List<T> itself qualifies; other generic collections fall through to null.
            if (valueType.IsGenericType && typeof(List<>).Equals(valueType.GetGenericTypeDefinition()))
            {
                var subType = valueType.GetGenericArguments()[0];

                return ParseList(rawValue, subType);
            }

            return null;
        }

        /// <summary>
        /// Returns null for an empty cell or when no parser is registered for the element type,
        /// which lets ParseList go on to its enum rule. The list is built through reflection
        /// because the element type is known only at run time.
        /// </summary>
        static object ParseCustomTypeList(string rawValue, Type valueType, string delimiter = ",")
        {
            if (string.IsNullOrEmpty(rawValue))
                return null;

            var parser = GetParser(valueType);
            if (parser == null)
                return null;
                             
            var split = rawValue.Split(new[] {delimiter}, StringSplitOptions.None);
            var listType = typeof(List<>).MakeGenericType(valueType);
            var list = Activator.CreateInstance(listType);
            var cnt = split.Length;
            MethodInfo add = list.GetType().GetMethod("Add");
            
            for (int i = 0; i < cnt; i++)
            {
                add.Invoke(list, new[] { parser(split[i].Trim()) });
            }

            return list;
        }
        
        /// <summary>
        /// Empty pieces are kept: "1,,2" yields three elements, the middle one parsed from "".
        /// Every piece is trimmed before parsing, and a null or empty cell gives null rather than
        /// an empty list.
        /// </summary>
        static List<T> ParseList<T>(string rawValue, Func<string, T> eleParser, string delimiter = ",")
        {
            if (string.IsNullOrEmpty(rawValue))
                return null;
            
            var split = rawValue.Split(new[] {delimiter}, StringSplitOptions.None);
            var list = new List<T>();
            var cnt = split.Length;
            for (int i = 0; i < cnt; i++)
            {
                list.Add(eleParser(split[i].Trim()));
            }

            return list;
        }
        
        
        /// <summary>
        /// Tries element types in the same order as ParseValue and returns null for any element
        /// type that none of the rules handles.
        /// </summary>
        static object ParseList(string rawValue, Type elementType, string delimiter = ",")
        {
            if (elementType.Equals(typeof(int)))
            {
                return ParseList<int>(rawValue, s => s.ToInt(), ",");
                
            }
            
            if (elementType.Equals(typeof(uint)))
            {
                return ParseList<uint>(rawValue, s => s.ToUInt(), ",");
            }
            
            if (elementType.Equals(typeof(string)))
            {
                return ParseList<string>(rawValue, s => s?.Trim(), ",");
            }
            
            if (elementType.Equals(typeof(long)))
            {
                return ParseList<long>(rawValue, s => s.ToLong(), ",");
            }
            
            if (elementType.Equals(typeof(ulong)))
            {
                return ParseList<ulong>(rawValue, s => s.ToULong(), ",");
            }
            
            if (elementType.Equals(typeof(float)))
            {
                return ParseList<float>(rawValue, s => s.ToFloat(), ",");
            }
            
            if (elementType.Equals(typeof(double)))
            {
                return ParseList<double>(rawValue, s => s.ToDouble(), ",");
            }
            
            if (elementType.Equals(typeof(short)))
            {
                return ParseList<short>(rawValue, s => s.ToInt16(), ",");
            }
            
            if (elementType.Equals(typeof(ushort)))
            {
                return ParseList<ushort>(rawValue, s => s.ToUInt16(), ",");
            }
            
            var customList = ParseCustomTypeList(rawValue, elementType);
            if (customList != null)
                return customList;

            if (elementType.IsEnum)
            {
                // 尽量转换成相同的类型，否则UnityEvent无法直接调用
                var enumList = ParseList<object>(rawValue, s => {
                    try
                    {
                        return Enum.Parse(elementType, s.Trim());
                    }
                    catch {}
                    // An unparsable piece falls back to the first entry of Enum.GetValues, which
                    // is ordered by underlying value, so "A,?,B" still yields three elements.
                    return Enum.GetValues(elementType).GetValue(0);
                });
                if (enumList == null)
                    return null;
                
                // The parsed values sit in a List<object>, which cannot be stored in a List<TEnum>
                // member, so they are copied into a list of the real enum type.
                var listType = typeof(List<>).MakeGenericType(elementType);
                var list = Activator.CreateInstance(listType);
                MethodInfo add = list.GetType().GetMethod("Add");

                foreach (var item in enumList)
                {
                    add.Invoke(list, new []{Convert.ChangeType(item, elementType)});
                }
                return list;
            }

            return null;
        }

        /// <summary>
        /// Same splitting and trimming as ParseList&lt;T&gt;, but the array is sized up front from
        /// the piece count.
        /// </summary>
        static T[] ParseArray<T>(string rawValue, Func<string, T> eleParser, string delimiter = ",")
        {
            if (string.IsNullOrEmpty(rawValue))
                return null;
            
            var split = rawValue.Split(new[] {delimiter}, StringSplitOptions.None);
            var array = new T[split.Length];
            var cnt = split.Length;
            for (int i = 0; i < cnt; i++)
            {
                array[i] = eleParser(split[i].Trim());
            }

            return array;
        }

        /// <summary>
        /// Unlike ParseCustomTypeList, this passes pieces to the parser untrimmed, with surrounding
        /// spaces included.
        /// </summary>
        static object ParseCustomTypeArray(string rawValue, Type valueType, string delimiter = ",")
        {
            if (string.IsNullOrEmpty(rawValue))
                return null;

            var parser = GetParser(valueType);
            if (parser == null)
                return null;
            
            var split = rawValue.Split(new[] {delimiter}, StringSplitOptions.None);
            var cnt = split.Length;
            
            var array = Array.CreateInstance(valueType, cnt);
            for (int i = 0; i < cnt; i++)
            {
                array.SetValue(parser(split[i]), i);
            }
            
            return array;
        }
        
        static object ParseArray(string rawValue, Type elementType, string delimiter = ",")
        {
            if (elementType.Equals(typeof(int)))
            {
                return ParseArray<int>(rawValue, s => s.ToInt(), ",");
                
            }
            
            if (elementType.Equals(typeof(uint)))
            {
                return ParseArray<uint>(rawValue, s => s.ToUInt(), ",");
            }
            
            if (elementType.Equals(typeof(string)))
            {
                return ParseArray<string>(rawValue, s => s?.Trim(), ",");
            }
            
            if (elementType.Equals(typeof(long)))
            {
                return ParseArray<long>(rawValue, s => s.ToLong(), ",");
            }
            
            if (elementType.Equals(typeof(ulong)))
            {
                return ParseArray<ulong>(rawValue, s => s.ToULong(), ",");
            }
            
            if (elementType.Equals(typeof(float)))
            {
                return ParseArray<float>(rawValue, s => s.ToFloat(), ",");
            }
            
            if (elementType.Equals(typeof(double)))
            {
                return ParseArray<double>(rawValue, s => s.ToDouble(), ",");
            }
            
            if (elementType.Equals(typeof(short)))
            {
                return ParseArray<short>(rawValue, s => s.ToInt16(), ",");
            }
            
            if (elementType.Equals(typeof(ushort)))
            {
                return ParseArray<ushort>(rawValue, s => s.ToUInt16(), ",");
            }

            var customList = ParseCustomTypeArray(rawValue, elementType);
            if (customList != null)
                return customList;

            if (elementType.IsEnum)
            {
                // 尽量转换成相同的类型，否则UnityEvent无法直接调用
                var enumList = ParseArray<object>(rawValue, s => {
                    try
                    {
                        return Enum.Parse(elementType, s.Trim());
                    }
                    catch{}
                    return Enum.GetValues(elementType).GetValue(0);
                });
                if (enumList == null)
                    return null;

                // Copies the values into an array typed by the enum, for the same reason as the
                // list path.
                var array = Array.CreateInstance(elementType, enumList.Length);
                var cnt = enumList.Length;
                for (int i = 0; i < cnt; i++)
                {
                    array.SetValue(Convert.ChangeType(enumList[i], elementType), i);
                }
                return array;
            }
            return null;
        }

        /// <summary>
        /// Collects public and non-public instance fields and properties whose exact,
        /// case-sensitive name appears among the header names. Members without a column are left
        /// out, so the row loops never touch them.
        /// </summary>
        static void GetScriptCsvMembers(Type objType, Dictionary<string,int> fieldToColumn, out Dictionary<string,FieldInfo> fields, out Dictionary<string,PropertyInfo> properties)
        {
            fields = new Dictionary<string, FieldInfo>();

            FieldInfo[] infos = objType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (infos != null)
            {
                foreach (var info in infos)
                {
                    if (fieldToColumn.ContainsKey(info.Name))
                    {
                        fields[info.Name] = info;
                    }
                }
            }

            properties = new Dictionary<string, PropertyInfo>();
            PropertyInfo[] props = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (props != null)
            {
                foreach (var info in props)
                {
                    if (fieldToColumn.ContainsKey(info.Name))
                    {
                        properties[info.Name] = info;
                    }
                }
            }
        }

        /// <summary>
        /// Logs the object and then each collected member's current value through Unity's Debug
        /// log.
        /// </summary>
        static void PrintObject(object obj, Dictionary<string, FieldInfo>.ValueCollection fields, Dictionary<string, PropertyInfo>.ValueCollection properties)
        {
            Debug.LogFormat("Object: {0}", obj);
            foreach (var field in fields)
            {
                Debug.LogFormat("      {0}: {1}", field.Name, field.GetValue(obj));
            }
			
            foreach (var prop in properties)
            {
                Debug.LogFormat("      {0}: {1}", prop.Name, prop.GetValue(obj));
            }
        }
    }
}
