// Stand-in for a PlayFab title's back end (not a PlayFab SDK type): the players' accounts (data,
// inventory, virtual currency, characters) and the catalogs, kept in memory. Nothing is paid here:
// every balance starts at 0 and only a test's own call to AddVirtualCurrency raises it.
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class LocalTitle
	{
		public class Account
		{
			public string PlayFabId;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public List<ItemInstance> Inventory = new List<ItemInstance>();
			public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
			public List<CharacterResult> Characters = new List<CharacterResult>();
		}

		class CatalogItem
		{
			public string currency;
			public int price;
		}

		static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		static readonly Dictionary<string, CatalogItem> catalog = new Dictionary<string, CatalogItem>();
		static int lastId;

		/// <summary>The account that the client is logged in to, null before a login.</summary>
		internal static Account session;

		/// <summary>Forgets every account, the catalogs and the client's login.</summary>
		public static void Reset()
		{
			accounts.Clear();
			catalog.Clear();
			session = null;
		}

		/// <summary>The account logged in to with this custom id, or null.</summary>
		public static Account Find(string customId)
		{
			Account account;
			return accounts.TryGetValue(customId, out account) ? account : null;
		}

		/// <summary>Test hook: gives the player (by custom id) some virtual currency.</summary>
		public static void AddVirtualCurrency(string customId, string currency, int amount)
		{
			Account account = FindOrCreate(customId);
			int balance;
			account.VirtualCurrency.TryGetValue(currency, out balance);
			account.VirtualCurrency[currency] = balance + amount;
		}

		/// <summary>Test hook: puts an item in a catalog, sold for a price in one virtual currency.</summary>
		public static void SetCatalogItem(string catalogVersion, string itemId, string currency, int price)
		{
			catalog[catalogVersion + "/" + itemId] = new CatalogItem { currency = currency, price = price };
		}

		/// <summary>Test hook: sets one key of the player's data (by custom id).</summary>
		public static void SetUserData(string customId, string key, string value)
		{
			FindOrCreate(customId).Data[key] = value;
		}

		internal static Account FindOrCreate(string customId)
		{
			Account account = Find(customId);
			if (account == null)
			{
				account = new Account { PlayFabId = NewId() };
				accounts[customId] = account;
			}
			return account;
		}

		internal static bool TryGetPrice(string catalogVersion, string itemId, out string currency, out int price)
		{
			CatalogItem item;
			bool found = catalog.TryGetValue(catalogVersion + "/" + itemId, out item);
			currency = found ? item.currency : null;
			price = found ? item.price : 0;
			return found;
		}

		internal static string NewId()
		{
			return (++lastId).ToString("X16");
		}
	}
}
