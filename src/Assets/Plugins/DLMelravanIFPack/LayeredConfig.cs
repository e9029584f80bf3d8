/*
 * Reads key=value lines from a Resources text asset on first access to Instance, and answers
 * string lookups from the resulting dictionary. A missing asset leaves the dictionary empty, so
 * every lookup returns the caller's default. RequireParameterAttribute lets a class declare the
 * keys it expects, and it may be applied more than once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORLABEX.Config
{
	/// <summary>
	/// 分层配置：随包配置 Resources/Config/AppSettings（key=value）
	/// </summary>
	public class LayeredConfig
	{
		private const string SETTINGS_PATH = "Config/AppSettings";

		private static LayeredConfig _instance;
		public static LayeredConfig Instance => _instance ?? (_instance = new LayeredConfig());

		private readonly Dictionary<string, string> _shipped = new Dictionary<string, string>();

		private LayeredConfig()
		{
			var asset = Resources.Load<TextAsset>(SETTINGS_PATH);
			if (asset == null)
			{
				return;
			}

			foreach (var raw in asset.text.Split('\n'))
			{
				var line = raw.Trim();
				var sep = line.IndexOf('=');
				// Lines with no '=', or with an empty key (sep 0), are skipped, as are lines
				// starting with #. The split is at the first '=', so the value may itself contain
				// '='.
				if (sep > 0 && !line.StartsWith("#"))
				{
					// A later line with the same key overwrites an earlier one; " a = b " stores a
					// → b.
					_shipped[line.Substring(0, sep).Trim()] = line.Substring(sep + 1).Trim();
				}
			}
		}

		public string Get(string key)
		{
			return Get(key, null);
		}

		public string Get(string key, string defaultValue)
		{
			return _shipped.TryGetValue(key, out var value) ? value : defaultValue;
		}
	}

	/// <summary>
	/// 声明类需要的配置项
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireParameterAttribute : Attribute
	{
		public readonly string key;

		public RequireParameterAttribute(string key)
		{
			this.key = key;
		}
	}
}
