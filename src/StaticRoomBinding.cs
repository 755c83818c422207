/*
 * Root whose children are floors, each holding room ActivationTriggers. ChangeFloor activates one
 * floor and caches its direct-child triggers. Each Update tests activateByObject against those
 * triggers, turns every room on or off, and compares the indices of active rooms with the previous
 * frame's. When they differ, RefreshConnections runs: it mirrors floor and room states onto the
 * dynamic environment, re-checks persistent items, rebuilds the active trigger and footstep lists,
 * regenerates pathfinding nodes and clears power use.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticRoomBinding : MonoBehaviour
{
    public Transform         dynamicEnvContainer;
    public IndependentActivatorMgr persistentItemsContainer;

    [System.NonSerialized]
    public List<ActivationTrigger> activeActivationTriggers = new List<ActivationTrigger>();
    [System.NonSerialized]
    public List<FootstepMaterialSys>  activeFootstepMats = new List<FootstepMaterialSys>();
    /// <summary>
    /// Triggers on the active floor; empty until ChangeFloor or RefreshActivationTriggers runs.
    /// </summary>
    private ActivationTrigger[] activeFloorTrigs = new ActivationTrigger[0];

    static StaticRoomBinding instance;

    string _curFloor = string.Empty;

    public Transform activateByObject;
    public float[] roomChange_fadeDuration;
    public float[] roomChange_stallDuration;
    /// <summary>
    /// Every ActivationTrigger found once, including inactive ones; newly created triggers are
    /// never added.
    /// </summary>
    ActivationTrigger[] roomBoundAr;

    bool hasLoaded = false;

    /// <summary>
    /// Indices into activeFloorTrigs that were inside on the previous Update.
    /// </summary>
    List<int> oldActiveRooms = new List<int>();
    List<int> newActiveRooms = new List<int>();

    void Awake()
    {
        instance = this;
    }

    public static StaticRoomBinding GetInstance()
    {
        if (instance == null)
        {
            // Lazy lookup for callers that run before Awake; FindObjectOfType only finds active
            // objects.
            instance = FindObjectOfType<StaticRoomBinding>();
        }

        return instance;
    }

    protected virtual void OnDestroy()
    {
        if(instance == this)
            instance = null;
    }

    //This one forces an update to the dynamic container's children visibility
    public void RefreshConnections()
    {
        Debug.Log("Refresh connections.");
        // Runs even when there is no dynamic container.
        Movement.GetInstance().RoomTransition();

        if(!dynamicEnvContainer)
            return;

        RefreshTriggerList();

        //get the dynamic environment
        GameObject dynamicEnvironment = null;

        // The first active child of the container is taken as the dynamic environment.
        for(int i = 0; i < dynamicEnvContainer.childCount; i++)
        {
            if(dynamicEnvContainer.GetChild(i).gameObject.activeInHierarchy)
            {
                dynamicEnvironment = dynamicEnvContainer.GetChild(i).gameObject;
                break;
            }
        }

        if(dynamicEnvironment == null)
            return;

        //execute the env children
        for(int i = 0; i < dynamicEnvironment.transform.childCount; i++)
        {
            Transform child = dynamicEnvironment.transform.GetChild(i);
            // Matched by name: an environment child "Floor1" follows the binding's "Floor1", and
            // its rooms follow the same-named rooms of that floor.
            Transform matchingFloor = transform.Find((child).name);

            if(matchingFloor)
            {
                child.gameObject.SetActive(matchingFloor.gameObject.activeSelf);

                if(child.gameObject.activeSelf)
                {
                    for(int j = 0; j < child.childCount; j++)
                    {
                        Transform matchingRoom = matchingFloor.Find((child).GetChild(j).name);

                        if(matchingRoom)
                        {
                            child.GetChild(j).gameObject.SetActive(matchingRoom.gameObject.activeSelf);
                        }
                    }
                }
            }

            // Runs once for each environment child, after that child has been synced.
            if(persistentItemsContainer)
            {
                persistentItemsContainer.RefreshItemStates();
            }
        }


        //collect the active room triggers
        activeActivationTriggers.Clear();

        // The call to RefreshTriggerList above guarantees that roomBoundAr is loaded here.
        for(int i = 0; i < roomBoundAr.Length; i++)
        {
            if(roomBoundAr[i].gameObject.activeInHierarchy)
                activeActivationTriggers.Add(roomBoundAr[i]);
        }

        // Sent only when at most three rooms are active, e.g. "SetupA >> RoomA, RoomB".
        if(GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics() && activeActivationTriggers.Count <= 3)
        {
            //format: room1[0], room2[1], room3[2]

            string reportStr = string.Empty;

            for(int i = 0; i < activeActivationTriggers.Count; i++)
            {
                if(i > 0)
                    reportStr += ", ";

                reportStr += activeActivationTriggers[i].gameObject.name;
            }

            UniversalAnalytics.LogScreenView(SetupManager.GetInstance().currentSetup + " >> " + reportStr);
        }

        activeFootstepMats.Clear();

        // FindObjectsOfType returns active objects only, so materials in hidden rooms are left
        // out.
        FootstepMaterialSys[] footstepMats = FindObjectsOfType<FootstepMaterialSys>();

        for(int i = 0; i < footstepMats.Length; i++)
            activeFootstepMats.Add(footstepMats[i]);

        if(PlayerPathfinder.GetInstance())
            PlayerPathfinder.GetInstance().GenerateNodes();

        //Refresh power matches
        Power_Base[] pows = FindObjectsOfType<Power_Base>();

        for(int i = 0; i < pows.Length; i++)
            pows[i].ClearPowerUse();
    }
    
    public string CurrentFloor
    {
        get { return _curFloor; }
        private set { _curFloor = value; }
    }


    public void SetCurrentFloor(string floorName)
    {
        CurrentFloor = floorName;
    }

    public void ChangeFloor(string name)
    {
        ChangeFloor(name, true, false);
    }

    /// <summary>
    /// With unique names, exactly one floor stays active. If no name matches, every floor is turned
    /// off and activeFloorTrigs keeps its old array, because it is only replaced for the active
    /// floor.
    /// </summary>
    public void ChangeFloor(string name, bool useFade, bool useLerp = false)
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            GameObject curFloor = transform.GetChild(i).gameObject;

            curFloor.SetActive(curFloor.name == name ? true : false);

            if(curFloor.activeSelf)
            {
                List<ActivationTrigger> actTrList = new List<ActivationTrigger>();

                for(int j = 0; j < curFloor.transform.childCount; j++)
                {
                    ActivationTrigger actTr = curFloor.transform.GetChild(j).GetComponent<ActivationTrigger>();

                    if(actTr)
                        actTrList.Add(actTr);
                }

                activeFloorTrigs = actTrList.ToArray();
            }
        }

        // Room indices of the old floor mean nothing on the new one, so the next Update refreshes.
        oldActiveRooms.Clear();
        // Runs before the camera reset and the fade.
        RefreshConnections();

        if(!useLerp)
        {
            CameraFollowing camFol = Camera.main.GetComponent<CameraFollowing>();

            if(camFol)
                camFol.SetToReset();
        }

        if(useFade && CameraFadeSys.GetInstance())
            CameraFadeSys.GetInstance().Fade(new CameraFadeSys.ParamData() { duration = 0.5f, direction = CameraFadeSys.ParamData.Direction.FromColor });

        // Set last, even when no child matched the name.
        CurrentFloor = name;
    }

    /// <summary>
    /// Caches the active floor's triggers like ChangeFloor, without changing which floor is active.
    /// </summary>
    public void RefreshActivationTriggers()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            GameObject curFloor = transform.GetChild(i).gameObject;

            if(curFloor.activeSelf)
            {
                List<ActivationTrigger> actTrList = new List<ActivationTrigger>();

                for(int j = 0; j < curFloor.transform.childCount; j++)
                {
                    ActivationTrigger actTr = curFloor.transform.GetChild(j).GetComponent<ActivationTrigger>();

                    if(actTr)
                        actTrList.Add(actTr);
                }

                activeFloorTrigs = actTrList.ToArray();
            }
        }
    }

    public ActivationTrigger[] rooms
    {
        get
        {
            return roomBoundAr;
        }
    }

    private void RefreshTriggerList()
    {
        // Loaded only once, on the first call from Start or RefreshConnections.
        if(!hasLoaded)
        {
            roomBoundAr = Resources.FindObjectsOfTypeAll<ActivationTrigger>();
            hasLoaded = true;
        }
    }

    void Start()
    {
        RefreshTriggerList();
        // Runs after the trigger list is loaded.
        TeddyFlag.CheckAllActivations();
    }

    public void HeavyRoomRefresh()
    {
        //find all triggers
        for(int j = 0; j < roomBoundAr.Length; j++)
        {
            if(roomBoundAr[j].transform.parent.gameObject.activeInHierarchy)
                roomBoundAr[j].gameObject.SetActive(roomBoundAr[j].CheckInside(activateByObject.position));

            if(roomBoundAr[j].gameObject.activeSelf)
                newActiveRooms.Add(j);
        }
    }

    public bool CheckIfVisible(Vector3 pos)
    {
        for(int j = 0; j < activeFloorTrigs.Length; j++)
        {
            if(activeFloorTrigs[j].gameObject.activeSelf && activeFloorTrigs[j].CheckInside(pos))
                return true;
        }

        return false;
    }

    public void ChangeRoomCameraEffect()
    {
        if(CameraFadeSys.GetInstance())
        {
            CameraFadeSys.ParamData pdata = new CameraFadeSys.ParamData();
            // RetroRoomTransition indexes both arrays, so each needs an entry for every value it
            // can take.
            pdata.duration = roomChange_fadeDuration[MenuMgr.GetInstance().RetroRoomTransition];
            CameraFadeSys.GetInstance().Fade(pdata);

            // IsChangeEffectPlaying reports true until this time.
            changeEffectEndTime = Time.time + roomChange_stallDuration[MenuMgr.GetInstance().RetroRoomTransition];
        }
    }

    private float changeEffectEndTime;

    public bool IsChangeEffectPlaying()
    {
        return Time.time < changeEffectEndTime;
    }

    void Update()
    {
        if(activateByObject)
        {
            newActiveRooms.Clear();

            for(int j = 0; j < activeFloorTrigs.Length; j++)
            {
                bool activeTest = activeFloorTrigs[j].CheckInside(activateByObject.position);

                // Each room on the floor is shown only while activateByObject is inside it.
                activeFloorTrigs[j].gameObject.SetActive(activeTest);

                if(activeTest)
                    newActiveRooms.Add(j);
            }

            // A change in count refreshes without the camera effect. The same count with different
            // indices adds the effect too. Example: old [0] with new [1] gives both; old [0] with
            // new [0,1] gives a refresh only.
            if(oldActiveRooms.Count != newActiveRooms.Count)
            {
                RefreshConnections();
            }
            else
            {
                for(int i = 0; i < oldActiveRooms.Count; i++)
                {
                    if(oldActiveRooms[i] != newActiveRooms[i])
                    {
                        RefreshConnections();
                        ChangeRoomCameraEffect();
                        break;
                    }
                }
            }

            // Copied element by element so the next frame compares against this frame's result.
            oldActiveRooms.Clear();

            for(int i = 0; i < newActiveRooms.Count; i++)
            {
                oldActiveRooms.Add(newActiveRooms[i]);
            }

        }
    }
}
