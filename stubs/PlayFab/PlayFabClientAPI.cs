// Stand-in for PlayFab's PlayFabClientAPI: the client calls the game makes, answered from the title
// kept in memory (LocalTitle). Each call answers at once through its result or error callback.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (string.IsNullOrEmpty(request.CustomId)) { Fail(errorCallback, "CustomId is required"); return; }
			bool created = LocalTitle.Find(request.CustomId) == null;
			if (created && request.CreateAccount != true) { Fail(errorCallback, "User not found"); return; }
			LocalTitle.session = LocalTitle.FindOrCreate(request.CustomId);
			resultCallback(new LoginResult { PlayFabId = LocalTitle.session.PlayFabId });
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!LoggedIn(errorCallback)) { return; }
			// Every key of the account comes back. PlayFab's GetUserDataRequest can name Keys to
			// narrow the result, but this stub's request has no such field.
			Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
			foreach (KeyValuePair<string, string> pair in LocalTitle.session.Data)
			{
				data[pair.Key] = new UserDataRecord { Value = pair.Value };
			}
			resultCallback(new GetUserDataResult { Data = data });
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!LoggedIn(errorCallback)) { return; }
			resultCallback(new GetUserInventoryResult
			{
				Inventory = new List<ItemInstance>(LocalTitle.session.Inventory),
				VirtualCurrency = new Dictionary<string, int>(LocalTitle.session.VirtualCurrency)
			});
		}

		/// <summary>Buys one item from a catalog at its catalog price; fails when unpaid.</summary>
		public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!LoggedIn(errorCallback)) { return; }
			string currency;
			int price;
			if (!LocalTitle.TryGetPrice(request.CatalogVersion, request.ItemId, out currency, out price))
			{
				Fail(errorCallback, "Item " + request.ItemId + " not found in catalog " + request.CatalogVersion);
				return;
			}
			if (currency != request.VirtualCurrency || price != request.Price) { Fail(errorCallback, "Wrong price for " + request.ItemId); return; }
			int balance;
			LocalTitle.session.VirtualCurrency.TryGetValue(currency, out balance);
			if (balance < price) { Fail(errorCallback, "Insufficient funds"); return; }
			LocalTitle.session.VirtualCurrency[currency] = balance - price;
			ItemInstance item = new ItemInstance { ItemId = request.ItemId, CatalogVersion = request.CatalogVersion };
			LocalTitle.session.Inventory.Add(item);
			resultCallback(new PurchaseItemResult());
		}

		public static void GetAllUsersCharacters(ListUsersCharactersRequest request, Action<ListUsersCharactersResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!LoggedIn(errorCallback)) { return; }
			// This stub always gives an empty result, even after GrantCharacterToUser has added
			// characters to the session. PlayFab instead lists the player's characters.
			resultCallback(new ListUsersCharactersResult());
		}

		/// <summary>Spends an owned character token (the item) on a new character of that type.</summary>
		public static void GrantCharacterToUser(GrantCharacterToUserRequest request, Action<GrantCharacterToUserResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!LoggedIn(errorCallback)) { return; }
			ItemInstance token = LocalTitle.session.Inventory.Find(i => i.ItemId == request.ItemId && i.CatalogVersion == request.CatalogVersion);
			if (token == null) { Fail(errorCallback, "Item " + request.ItemId + " not owned"); return; }
			LocalTitle.session.Inventory.Remove(token);
			CharacterResult character = new CharacterResult { CharacterId = LocalTitle.NewId(), CharacterName = request.CharacterName };
			LocalTitle.session.Characters.Add(character);
			resultCallback(new GrantCharacterToUserResult { CharacterId = character.CharacterId });
		}

		static bool LoggedIn(Action<PlayFabError> errorCallback)
		{
			if (LocalTitle.session == null) { Fail(errorCallback, "Must be logged in to call this method"); }
			return LocalTitle.session != null;
		}

		static void Fail(Action<PlayFabError> errorCallback, string message)
		{
			if (errorCallback != null) { errorCallback(new PlayFabError { ErrorMessage = message }); }
		}
	}
}
