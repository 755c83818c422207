using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Keeps the signed-in player's PlayFab data, inventory and currency for the game, and loads its
/// characters. Each load sets its flag when the answer comes; an error goes to errorMsg.
/// </summary>
public class PlayFabManager : MonoBehaviour
{
    public const string CATALOG = "main";
    /// <summary>The virtual currency that currency counts and purchases spend.</summary>
    public const string CURRENCY = "TK";

    public static volatile bool dataReady;
    public static volatile bool inventoryReady;
    public static volatile bool characterReady;
    public static string errorMsg;

    public int currency;
    Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
    List<ItemInstance> inventory = new List<ItemInstance>();

    void Awake()
    {
        // Kept across scenes so that MenuMgr's pfGet* helpers can read the data later.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Logs in with the sign-in's user id (making the account on first use), then loads data,
    /// inventory and characters.
    /// </summary>
    public void LoginToPlayFab(string userId)
    {
        dataReady = inventoryReady = characterReady = false;
        errorMsg = null;
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = userId, CreateAccount = true },
            result =>
            {
                Debug.Log("PlayFab login: " + result.PlayFabId);
                GetUserData();
                GetInventory();
                getPlayerCharacters();
            }, OnError);
    }

    void GetUserData()
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result =>
        {
            data = result.Data;
            dataReady = true;
        }, OnError);
    }

    void GetInventory()
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), result =>
        {
            inventory = result.Inventory;
            result.VirtualCurrency.TryGetValue(CURRENCY, out currency);
            inventoryReady = true;
        }, OnError);
    }

    public void getPlayerCharacters()
    {
        PlayFabClientAPI.GetAllUsersCharacters(new ListUsersCharactersRequest(), result => characterReady = true, OnError);
    }

    /// <summary>
    /// Buys one item from the catalog for amount of the currency, then reloads the inventory.
    /// </summary>
    public void PurchaseItem(string itemId, int amount)
    {
        inventoryReady = false;
        PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { CatalogVersion = CATALOG, ItemId = itemId, Price = amount, VirtualCurrency = CURRENCY },
            result => GetInventory(), OnError);
    }

    /// <summary>The owned instance of the item, or null when the player has none.</summary>
    public ItemInstance GetItem(string itemId)
    {
        return inventory.Find(i => i.ItemId == itemId);
    }

    /// <summary>The stored value, or "None" when the key has none.</summary>
    public string GetDataValueForKey(string key)
    {
        UserDataRecord record;
        return data.TryGetValue(key, out record) ? record.Value : "None";
    }

    void OnError(PlayFabError error)
    {
        errorMsg = error.ErrorMessage;
        Debug.Log("PlayFab error: " + error.ErrorMessage);
    }
}
