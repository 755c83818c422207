// Stand-in for PlayFab's PlayFab.ClientModels: the requests the game sends and the results it reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class ItemInstance
	{
		public string ItemId;
		public string CatalogVersion;
	}

	public class CharacterResult
	{
		public string CharacterId;
		public string CharacterName;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult
	{
		public string PlayFabId;
	}

	public class GetUserDataRequest { }

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class GetUserInventoryRequest { }

	public class GetUserInventoryResult
	{
		public List<ItemInstance> Inventory;
		public Dictionary<string, int> VirtualCurrency;
	}

	public class PurchaseItemRequest
	{
		public string CatalogVersion;
		public string ItemId;
		public int Price;
		public string VirtualCurrency;
	}

	public class PurchaseItemResult { }

	public class ListUsersCharactersRequest { }

	/// <summary>
	/// This stub's result carries no Characters list, unlike PlayFab's ListUsersCharactersResult,
	/// which lists the player's characters.
	/// </summary>
	public class ListUsersCharactersResult { }

	public class GrantCharacterToUserRequest
	{
		public string CatalogVersion;
		public string ItemId;
		public string CharacterName;
	}

	public class GrantCharacterToUserResult
	{
		public string CharacterId;
	}
}
