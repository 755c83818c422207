/*
 * Per-setup settings applied when its setup is activated. OnSetupActivated respawns every item and
 * switches to the initial floor without a fade. It then runs its own 3 s fade from black, places
 * the player and resets the camera. Next it fills the journal, applies the access flags, music and
 * season, and saves the game. Finally it plays the initial cutscene with the title splash as its
 * callback, or shows the splash directly.
 */
using UnityEngine;

public class SetupActivation_Configurator : MonoBehaviour
{
    /// <summary>
    /// Name of a floor child under StaticRoomBinding, passed to ChangeFloor.
    /// </summary>
    public string initialFloor = "Floor1";
    public Transform playerObject;
    /// <summary>
    /// Local offset, turned into a world position with TransformPoint.
    /// </summary>
    public Vector3 playerSpawn;
    public Transform victimObject;

    [LocalizationField]
    public string setupGraphicalName = "<No name>";
    [LocalizationField]
    public string setupDateString = string.Empty;
    public int setupChapterIndex;

    public EnvironmentSeasonSys.Season setupSeason;

    public AudioClip defaultMusicClip;

    /// <summary>
    /// When empty, GetCurrentSetupSavename falls back to setupGraphicalName.
    /// </summary>
    public string saveFileName = string.Empty;

    public bool allowInventoryAccess = true;
    public bool allowJournalAccess = true;

    public bool allowTelekinesis = true;
    public bool allowMindControl = true;
    public bool allowMindErase = true;
    public bool allowCombustion = true;
    public bool allowMovement = true;

    /// <summary>
    /// When empty, no cutscene plays and the splash, if enabled, is shown at once.
    /// </summary>
    public string initialCutscene = string.Empty;
    public bool displayTitleSplash = true;


    void OnDrawGizmos()
    {
        //draw player spawn point in Editor!
        Gizmos.color = Color.cyan;
        // Draws a cross centred on the spawn point, with two rays each 2 units long.
        Vector3 targ = transform.TransformPoint(playerSpawn);
        Gizmos.DrawRay(targ - Vector3.right, Vector3.right * 2);
        Gizmos.DrawRay(targ - Vector3.up, Vector3.up * 2);
    }

    public void SetSetupSeason(EnvironmentSeasonSys.Season season)
    {
        // FindObjectsOfTypeAll also returns inactive instances, so season systems that are
        // currently hidden get the season too.
        EnvironmentSeasonSys[] seasonSystems = Resources.FindObjectsOfTypeAll<EnvironmentSeasonSys>();

        for(int i = 0; i < seasonSystems.Length; i++)
        {
            seasonSystems[i].SetSeason(season);
        }
    }


    public void OnSetupActivated()
    {
        //respawn all in-world items

        ObjectRespawn[] items = Resources.FindObjectsOfTypeAll<ObjectRespawn>();

        for(int i = 0; i < items.Length; i++)
            items[i].Respawn();

        // No fade is requested here because a longer fade from black follows.
        StaticRoomBinding.GetInstance().ChangeFloor(initialFloor, false, false);

        if(CameraFadeSys.GetInstance())
            CameraFadeSys.GetInstance().Fade(new CameraFadeSys.ParamData() { duration = 3, direction = CameraFadeSys.ParamData.Direction.FromColor, color = Color.black });

        if(playerObject)
            playerObject.position = transform.TransformPoint(playerSpawn);

        // Camera.main must exist at this point.
        CameraFollowing camFol = Camera.main.GetComponent<CameraFollowing>();

        if(camFol)
            camFol.SetToReset();

        if(JournalMgr.GetInstance())
        {
            JournalMgr.GetInstance().currentMission = setupGraphicalName;
            JournalMgr.GetInstance().currentDate = setupDateString;
            JournalMgr.GetInstance().currentChapter = setupChapterIndex;
		}

        if(Inventory.GetInstance())
            Inventory.GetInstance().allowed = allowInventoryAccess;

        if(JournalMgr.GetInstance())
            JournalMgr.GetInstance().allowed = allowJournalAccess;

        if(Movement.GetInstance())
            Movement.GetInstance().allowed = allowMovement;

        Telekinesis tel = FindObjectOfType<Telekinesis>();
        if(tel)
            tel.allowed = allowTelekinesis;

        MindControl mindControl = FindObjectOfType<MindControl>();
        if(mindControl)
            mindControl.allowed = allowMindControl;

        Confusion confusion = FindObjectOfType<Confusion>();
        if(confusion)
            confusion.allowed = allowMindErase;

        Combustion combustion = FindObjectOfType<Combustion>();

        if(combustion)
            combustion.allowed = allowCombustion;

        if(InGameMusicSys.GetInstance())
            InGameMusicSys.GetInstance().SetDefaultMusic(defaultMusicClip, true);

        SetSetupSeason(setupSeason);

        //save game.
        if(SavingManager.GetInstance())
            SavingManager.GetInstance().SaveGame(true, this, false);

        //check and play cutscenes
        if(initialCutscene != string.Empty)
        {
            if(FullMotionVideo.GetInstance())
            {
                // Splash is passed as the cutscene's completion callback. Without FullMotionVideo,
                // neither the cutscene nor the splash is shown.
                if(displayTitleSplash)
                    FullMotionVideo.GetInstance().PlaySequence(initialCutscene, DisplayTitleSplash);
                else
                    FullMotionVideo.GetInstance().PlaySequence(initialCutscene, null);
            }
        }
        else if(displayTitleSplash)
        {
            DisplayTitleSplash();
        }
    }

    public string GetCurrentSetupSavename()
    {
        string setupSaveName = saveFileName;

        // Example: an empty saveFileName with the graphical name "Eat Healthy Day" becomes "Eat
        // Healthy Day 2" when the inventory holds inv_item_Ratpoison, otherwise "Eat Healthy Day
        // 1".
        if(setupSaveName == string.Empty)
            setupSaveName = setupGraphicalName;

        if(setupSaveName == "Eat Healthy Day" && Inventory.GetInstance())
            setupSaveName += Inventory.GetInstance().HasItem("inv_item_Ratpoison") ? " 2" : " 1";

        return setupSaveName;
    }

    public void DisplayTitleSplash()
    {
        // Nothing is shown when there is no fullscreen message host.
        if(!MessageMgr.GetInstance().msgHostFullscreen)
            return;

        //cutscene is over, display title splash

        string title = LocalizationSys.GetWithKey(setupGraphicalName) + "\n\n" + LocalizationSys.GetWithKey(setupDateString);

        MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(title, MessageMgr.MessageType.Fullscreen, Color.white, 5, true, false, false));
        // Turns on the host's Image component along with the message.
        MessageMgr.GetInstance().msgHostFullscreen.GetComponent<UnityEngine.UI.Image>().enabled = true;
    }
}
