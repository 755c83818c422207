/*
 * Runs the startup loading screen. Start creates a PlayFabManager and a JumpPlugin, and the
 * PlayFab login starts only when the plugin raises Initialized, because the login needs the
 * plugin's userId. A coroutine then polls the static ready flags on PlayFabManager every 0.2 s. It
 * buys one LuciusToken when currency is above zero, grants a character named Lucius when that
 * token is in the inventory, and then opens the next scene. Each frame, Update animates msgString
 * in the errorMsg text, and a PlayFab error text replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Runtime.CloudNative.Jump;
using PlayFab.Json;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayFab.ClientModels;


public class Jump : MonoBehaviour
{
    public static JumpPlugin jumpPlugin = null;
    public static PlayFabManager pfManager;

    public Text debugMsg;
    public Text errorMsg;
    private AsyncOperation loader;
    public static volatile bool luciusToken;
    public static volatile bool luciusCharacter;
    public float startTime;
    /// <summary>
    /// Update animates this text with dots; setting it to null stops the animation and leaves the
    /// label as last written.
    /// </summary>
    public string msgString = "Waiting for Jump";

    // Start is called before the first frame update
    void Start()
    {
        // Both statics are cleared and recreated, so each Start replaces any instances left over
        // from an earlier run.
        jumpPlugin = null;
        pfManager = null;
        pfManager = new GameObject("PlayFabManager").AddComponent<PlayFabManager>();
        jumpPlugin = gameObject.AddComponent<JumpPlugin>();
        jumpPlugin.Initialized += JumpPlugin_Initialized;
        StartCoroutine(ErrorCoroutine());
    }

    IEnumerator ErrorCoroutine()
    {
        // Shows the message label after two seconds, whether or not the plugin has initialized by
        // then.
        yield return new WaitForSeconds(2);
        if (errorMsg != null)
        {
            errorMsg.gameObject.SetActive(true);
        }
    }

    private void JumpPlugin_Initialized(object sender, EventArgs e)
    {
        StartCoroutine(Playfab_Initialiation());

        if (errorMsg != null)
        {
            msgString = "Loading Cloud Configuration";
            errorMsg.gameObject.SetActive(true);
       }
    }

    IEnumerator Playfab_Initialiation()
    {
        startTime = Time.time;
        pfManager.LoginToPlayFab(jumpPlugin.userId);
        // Moves on only when the data, inventory and character flags are all true.
        while (!PlayFabManager.dataReady || !PlayFabManager.inventoryReady || !PlayFabManager.characterReady)
        {
            yield return new WaitForSeconds(.2f);
        }
        msgString = null;
        if (errorMsg != null)
        {
            errorMsg.text = "Loaded";
        }

        // At zero or negative currency nothing is bought, so the token check below relies on what
        // the inventory already holds.
        if (pfManager.currency > 0)
        {
            msgString = "Preparing Profile";
            pfManager.PurchaseItem("LuciusToken", 1);
        }
        while (!PlayFabManager.inventoryReady)
        {
            yield return new WaitForSeconds(.2f);
        }

        // A null result skips the grant, and the final wait then depends on the character flag as
        // already loaded.
        ItemInstance luciusToken = pfManager.GetItem("LuciusToken");
        if (luciusToken != null)
        {
            msgString = "Finalizing Profile";
            GrantCharacterToUserRequest request = new GrantCharacterToUserRequest()
            {
                CatalogVersion = "main",
                ItemId = "LuciusToken",
                CharacterName = "Lucius"
            };
            // Cleared before the request, so the final wait holds until the characters are fetched
            // again after the grant.
            PlayFabManager.characterReady = false;
            PlayFabClientAPI.GrantCharacterToUser(request,
                result =>
                {
                    Debug.Log("Created new character: " + result.CharacterId);
                    pfManager.getPlayerCharacters();
                },
                error =>
                {
                    // The error shows as the other PlayFab errors do; the flag stays false, so the
                    // screen waits with it as after a failed purchase.
                    Debug.Log("Error creating character: " + error.ErrorMessage);
                    PlayFabManager.errorMsg = error.ErrorMessage;
                }
            );
        }
        while (!PlayFabManager.characterReady)
        {
            yield return new WaitForSeconds(.2f);
        }

        // Dropping the label reference makes Update skip both of its text writes from here on.
        errorMsg = null;
        // Activate the loaded scene
        if (loader != null) 
        {
            loader.allowSceneActivation = true;
        }
        else
        {
            // With no held load operation, the next scene in build order loads directly.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (msgString != null && errorMsg != null)
        {
            // Hidden dots use a fully transparent color, so the text keeps the same width as the
            // dots appear.
            string dots = "<color=#00000000>...</color>";
            // dotf is the fractional part of the time, so the pattern repeats every second; at
            // Time.time 12.6, dotf is 0.6 and two dots show.
            float dotf = Time.time - (float)Math.Truncate(Time.time);
            if (dotf > 0.25f) dots = ".<color=#00000000>..</color>";
            if (dotf > 0.50f) dots = "..<color=#00000000>.</color>";
            if (dotf > 0.75f) dots = "...";
            errorMsg.text = msgString + dots;
        }
        // Checked after the animation, so a PlayFab error overwrites the animated text in the same
        // frame.
        if (PlayFabManager.errorMsg != null && errorMsg != null)
        {
            errorMsg.text = PlayFabManager.errorMsg;
        }
    }
}
