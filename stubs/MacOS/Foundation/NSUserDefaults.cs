// Stand-in for Foundation (macOS host, not available here): user defaults kept in a plain JSON settings file.
// Values are read from the user's file (application data folder/<bundle id>/UserDefaults.json), falling back to
// the registered defaults and to the app's own UserDefaults.json beside the executable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Foundation
{
	public class NSUserDefaults : NSObject
	{
		public const string FileName = "UserDefaults.json";

		static NSUserDefaults _standard;

		readonly object _lock = new object();
		readonly string _path;
		readonly Dictionary<string, string> _values;
		readonly Dictionary<string, string> _registered = new Dictionary<string, string>();

		public NSUserDefaults(string path)
		{
			_path = path;
			_values = Read(path);
			// Registered defaults are preloaded from a bundled UserDefaults.json, while on macOS
			// they come only from RegisterDefaults calls.
			foreach (var kv in Read(NSBundle.MainBundle.PathForResource("UserDefaults", "json")))
				_registered[kv.Key] = kv.Value;
		}

		public static NSUserDefaults StandardUserDefaults => _standard ??= new NSUserDefaults(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
			NSBundle.MainBundle.BundleIdentifier, FileName));

		static Dictionary<string, string> Read(string path)
		{
			var values = new Dictionary<string, string>();
			if (path == null || !File.Exists(path))
				return values;
			using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (var p in doc.RootElement.EnumerateObject())
					values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			}
			return values;
		}

		string Get(string key)
		{
			lock (_lock)
				return _values.TryGetValue(key, out var v) ? v : _registered.TryGetValue(key, out var r) ? r : null;
		}

		/// <summary>
		/// Every change rewrites the whole JSON file at once, where macOS keeps a property list and
		/// saves it later.
		/// </summary>
		void Set(string key, string value)
		{
			lock (_lock)
			{
				if (value == null)
					_values.Remove(key);
				else
					_values[key] = value;
				Directory.CreateDirectory(Path.GetDirectoryName(_path));
				File.WriteAllText(_path, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
			}
		}

		public string StringForKey(string defaultName) => Get(defaultName);

		public NSObject this[string key] => Get(key) is string s ? new NSString(s) : null;

		public void SetString(string value, string defaultName) => Set(defaultName, value);
	}
}
