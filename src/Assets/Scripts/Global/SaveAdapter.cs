/*
 * Wraps one ES3File opened with AES encryption and a password; reads and writes stay in that
 * in-memory file until Flush syncs it to storage. A file that fails to open is deleted and
 * recreated empty. The suppressTypeError flag decides whether load failures other than a missing
 * key are rethrown or turned into a fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace DORLABEX.Saving
{
	// 存档适配器。
	public class SaveAdapter
	{
		private static bool _typesInited;

		private static void InitTypes()
		{
			// ES3.Init runs once per process and is shared by all adapters.
			if (_typesInited) return;
            
			ES3.Init();
            
			_typesInited = true;
		}

		private ES3File _esFile;
		private bool _deleted;
		private bool _suppressTypeError;

		public SaveAdapter(string path, string password, bool suppressTypeError)
		{
			InitTypes();
			
			_suppressTypeError = suppressTypeError;
			
			ES3.EncryptionType encryptionType = ES3.EncryptionType.AES;
			ES3Settings settings = new ES3Settings(path, encryptionType, password);
			settings.prettyPrint = false;
			
			try
			{
				// If opening throws, the old file is deleted and an empty one created, so its
				// stored data is lost rather than reported to the caller.
				_esFile = new ES3File(settings);
			}
			catch
			{
				Debug.LogWarningFormat("Load sav failed.");
				
				// 文件加载出现异常，直接删了重建
				ES3.DeleteFile(settings);
				
				_esFile = new ES3File(settings);
			}
		}

		public void Flush()
		{
			if (!_deleted)
				_esFile.Sync();
		}

		public void Set<T>(string key, T value)
		{
			_esFile.Save(key, value);
		}

		public T Get<T>(string key, T fallback)
		{
			try
			{
				return _esFile.Load(key, fallback);
			}
			catch(Exception e)
			{
				if (!_suppressTypeError)
					throw e;
				else
					return fallback;
			}
		}
		
		public bool TryGet<T>(string key, out T value)
		{
			try
			{
				value = _esFile.Load<T>(key);
				return true;
			}
			catch(KeyNotFoundException)
			{
				// 这个异常单独捕获，不视为错误
			}
			catch(Exception e)
			{
				if (!_suppressTypeError)
					throw e;
			}

			value = default;
			return false;
		}

		public T Get<T>(string key)
		{
			try
			{
				return _esFile.Load<T>(key);
			}
			catch(KeyNotFoundException )
			{
				// A missing key always throws here, even when type errors are suppressed.
				throw;
			}
			catch(Exception e)
			{
				if (!_suppressTypeError)
					throw e;
				else
					return default;
			}
		}

		public void Remove(string key)
		{
			_esFile.DeleteKey(key);
		}
	
		/// <summary>
		/// Integer keys become their decimal text, so HasKey(5) and HasKey("5") address the same
		/// entry. Enums, other value types and non-string reference types throw.
		/// </summary>
		private string GetInternalKey<T>(T key)
		{
			var keyType = typeof(T);

			if (keyType.IsValueType)
			{
				if (keyType.IsEnum)
					throw new Exception(string.Format("Enum key not support! [{0}]", keyType));

				var typeCode = Type.GetTypeCode(keyType);
				switch (typeCode)
				{
					case TypeCode.Int16:   case TypeCode.Int32:   case TypeCode.Int64:
					case TypeCode.UInt16:  case TypeCode.UInt32:  case TypeCode.UInt64:
						return key.ToString();
				}
				
				throw new Exception(string.Format("Invalid key type! [{0}]", keyType));
			}

			if (keyType == typeof(string)) return key as string;

			throw new Exception(string.Format("Unsupport key type! [{0}]", keyType));
		}

		public void Remove<T>(T key)
		{
			Remove(GetInternalKey(key));
		}

		public bool HasKey(string key)
		{
			return _esFile.KeyExists(key);
		}
		public bool HasKey<T>(T key)
		{
			return HasKey(GetInternalKey(key));
		}

		public void Clear()
		{
			_esFile.Clear();
		}

		public void DeleteFile()
		{
			// Set first so that a later Flush does not write the cleared file back.
			_deleted = true;
			_esFile.Clear();
			ES3.DeleteFile(_esFile.settings);
		}
	}
}
