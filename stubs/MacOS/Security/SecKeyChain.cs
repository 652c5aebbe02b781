// Stand-in for Security (macOS host, not available here): the keychain, kept as a JSON file in the user's application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Foundation;

namespace Security
{
	public static class SecKeyChain
	{
		static readonly object _lock = new object();
		static List<SecRecord> _items;

		static string FilePath => Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
			NSBundle.MainBundle.BundleIdentifier, "Keychain.json");

		sealed class Item
		{
			public SecKind Kind { get; set; }
			public string Service { get; set; }
			public string Account { get; set; }
			public string Label { get; set; }
			public string AccessGroup { get; set; }
			public SecAccessible Accessible { get; set; }
			public string Generic { get; set; }
			public string ValueData { get; set; }
		}

		static List<SecRecord> Items
		{
			get
			{
				if (_items == null)
				{
					var stored = File.Exists(FilePath) ? JsonSerializer.Deserialize<List<Item>>(File.ReadAllText(FilePath)) : new List<Item>();
					_items = stored.Select(i => new SecRecord(i.Kind)
					{
						Service = i.Service, Account = i.Account, Label = i.Label, AccessGroup = i.AccessGroup, Accessible = i.Accessible,
						Generic = i.Generic == null ? null : NSData.FromArray(Convert.FromBase64String(i.Generic)),
						ValueData = i.ValueData == null ? null : NSData.FromArray(Convert.FromBase64String(i.ValueData)),
					}).ToList();
				}
				return _items;
			}
		}

		static void Save()
		{
			var items = Items.Select(r => new Item
			{
				Kind = r.Kind, Service = r.Service, Account = r.Account, Label = r.Label, AccessGroup = r.AccessGroup, Accessible = r.Accessible,
				Generic = r.Generic == null ? null : Convert.ToBase64String(r.Generic.ToArray()),
				ValueData = r.ValueData == null ? null : Convert.ToBase64String(r.ValueData.ToArray()),
			}).ToList();
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(items));
		}

		static SecRecord Copy(SecRecord r) => new SecRecord(r.Kind)
		{
			Service = r.Service, Account = r.Account, Label = r.Label, Description = r.Description, AccessGroup = r.AccessGroup,
			Accessible = r.Accessible, Generic = r.Generic, ValueData = r.ValueData,
		};

		public static SecStatusCode Add(SecRecord record)
		{
			lock (_lock)
			{
				if (Items.Any(i => i.Kind == record.Kind && i.Service == record.Service && i.Account == record.Account))
					return SecStatusCode.DuplicateItem;
				Items.Add(Copy(record));
				Save();
				return SecStatusCode.Success;
			}
		}

		public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
		{
			lock (_lock)
			{
				var found = Items.FirstOrDefault(query.Matches);
				result = found == null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
				return found == null ? null : Copy(found);
			}
		}

		public static NSData QueryAsData(SecRecord query, bool wantPersistentReference, out SecStatusCode status) =>
			QueryAsRecord(query, out status)?.ValueData;

		public static NSData QueryAsData(SecRecord query) => QueryAsData(query, false, out _);

		public static SecStatusCode Update(SecRecord query, SecRecord attributesToUpdate)
		{
			lock (_lock)
			{
				var found = Items.Where(query.Matches).ToList();
				if (found.Count == 0)
					return SecStatusCode.ItemNotFound;
				foreach (var i in found)
				{
					i.Label = attributesToUpdate.Label ?? i.Label;
					i.Generic = attributesToUpdate.Generic ?? i.Generic;
					i.ValueData = attributesToUpdate.ValueData ?? i.ValueData;
				}
				Save();
				return SecStatusCode.Success;
			}
		}

		public static SecStatusCode Remove(SecRecord record)
		{
			lock (_lock)
			{
				var removed = Items.RemoveAll(record.Matches);
				if (removed == 0)
					return SecStatusCode.ItemNotFound;
				Save();
				return SecStatusCode.Success;
			}
		}
	}
}
