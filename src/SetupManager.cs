/*
 * Singleton whose children are setups. ActivateSetup leaves only the named child active, fires
 * OnSetupActivated on it and sets its music. It then refreshes room connections, chooses the day,
 * closes the inventory, raises the event, logs analytics and reclaims memory. Start adopts the
 * first active child and fires its activation once. Update runs an optional periodic collection
 * and a 5-minute analytics tick.
 */
using UnityEngine;

public class SetupManager : MonoBehaviour
{
    public delegate void SetupActivateCallback();
    public event SetupActivateCallback OnSetupActivated = null;

    public string   currentSetup;
    public StaticRoomBinding staticRoomBinding;

    [System.NonSerialized]
    public bool     initialSetupActivationDone = false;

    //STATIC

    static SetupManager instance;




    //PUBLIC METHODS

    public void ActivateSetup(string setupName)
    {
        // Broadcast is on by default.
        ActivateSetup(setupName, true);
    }

    public void ActivateSetup(string setupName, bool sendBroadcast)
    {
        currentSetup = setupName;

        // Every other setup is off before the new one is told, so its autosave holds it alone.
        for(int i = 0; i < transform.childCount; i++)
            if(transform.GetChild(i).name != setupName)
                transform.GetChild(i).gameObject.SetActive(false);

        for(int i = 0; i < transform.childCount; i++)
        {
            GameObject curSetup = transform.GetChild(i).gameObject;

            // If no child matches, all setups end up off while currentSetup still holds the
            // requested name.
            curSetup.SetActive(curSetup.name == setupName ? true : false);

            // activeInHierarchy means nothing is fired while the manager itself is inactive.
            if(curSetup.activeInHierarchy && sendBroadcast)
                TriggerHandler.FireTrigger(curSetup, "OnSetupActivated");

            if(curSetup.activeSelf)
            {
                SetupActivation_Configurator configure = curSetup.GetComponent<SetupActivation_Configurator>();

                // Sets the music directly, whether or not the broadcast was sent.
                if(configure && InGameMusicSys.GetInstance())
                    InGameMusicSys.GetInstance().SetDefaultMusic(configure.defaultMusicClip, true);
            }
        }

        // Runs after the switch so that connections reflect the new set of active setups.
        if(staticRoomBinding)
            staticRoomBinding.RefreshConnections();

        if(DaynightMgr.GetInstance() != null)
            DaynightMgr.GetInstance().ChooseDay(currentSetup);

        if(Inventory.GetInstance())
            Inventory.GetInstance().invActive = false;

        if(OnSetupActivated != null)
            OnSetupActivated();

        if(GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
            UniversalAnalytics.LogEvent("level_swap", setupName, 0);

        // Runs after the old setups are deactivated so their unused assets can be released, then a
        // collection is forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Awake()
    {
        instance = this;
    }

    public static SetupManager GetInstance()
    {
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if(instance == this)
            instance = null;

        OnSetupActivated = null;
    }

    void Start()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).gameObject.activeSelf)
            {
                currentSetup = transform.GetChild(i).gameObject.name;

                // The flag is NonSerialized, so it starts false on each load and the initial
                // activation fires once per instance.
                if(!initialSetupActivationDone)
                {
                    TriggerHandler.FireTrigger(transform.GetChild(i).gameObject, "OnSetupActivated");
                    initialSetupActivationDone = true;
                }

                break;
            }
        }

        if(DaynightMgr.GetInstance() != null)
        {
            DaynightMgr.GetInstance().ChooseDay(currentSetup);
        }
        else
        {
            // Only logs; the event below is still raised.
            Debug.LogError("Missing Daynight");
        }

        //call OnSetupActivated here!
        if(OnSetupActivated != null)
            OnSetupActivated();
    }

    /////////////////////////////////////////////////////////////////
    //analytics
    private float timeToReport;

    void Update()
    {
        // The interval is 0, so the periodic collection stays off unless the value is changed.
        if(gcTimerInterval > 0)
        {
            gcTimer -= Time.unscaledDeltaTime;

            if(gcTimer < 0)
            {
                gcTimer = gcTimerInterval;
                System.GC.Collect();
            }
        }

        // timeToReport starts at 0, so the first tick is sent on the first frame, then every 300 s
        // of scaled time. A timeScale of 0 pauses the ticks.
        timeToReport -= Time.deltaTime;

        if(timeToReport < 0f)
        {
            timeToReport = reportDelay;

            if(GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
                UniversalAnalytics.LogEvent("tick", GetInstance().currentSetup, 0);
        }
    }

    /// <summary>
    /// 300 seconds.
    /// </summary>
    float reportDelay = 60 * 5f;

    private float gcTimer;
    private float gcTimerInterval = 0f;
}
