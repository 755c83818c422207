/*
 * Decides whether this object should be shown: it is hidden first, stays hidden once collected,
 * and needs either includeInAllSetups or an active setup from its list. After that it also needs
 * the floor to be active under StaticRoomBinding, and its position must pass CheckInside of an
 * active ActivationTrigger on that floor. The string overload stores the floor for the
 * parameterless check. The two-string overload checks a named room on the floor instead of the
 * position. ActivationPostProcessor subscribers run only at the end of the parameterless check.
 */
using UnityEngine;

public class IndependentActivator : MonoBehaviour
{
    public delegate void ActivationPP(IndependentActivator inda);
    /// <summary>
    /// Raised after the parameterless check, whether the object ended up active or not. It is not
    /// raised on the collected early return or by the two-string overload.
    /// </summary>
    public event ActivationPP ActivationPostProcessor = null;

    public GameObject[] setupsThatThisBelongsTo;
    public bool includeInAllSetups = false;
    public bool isCollected = false;
    /// <summary>
    /// Floor name from the last CheckActivationStatus(string) call; the parameterless overload
    /// reuses it as it stands.
    /// </summary>
    string floor;

    void OnDestroy()
    {
        // Drops all subscribers, so handlers added by other objects are not held after this
        // component is gone.
        ActivationPostProcessor = null;
    }

    public void CheckActivationStatus(string newFloor)
    {
        floor = newFloor;
        CheckActivationStatus();
    }

    public virtual void CheckActivationStatus()
    {
        // Hiding first means any path that never reaches SetActive(true) leaves the object
        // inactive.
        gameObject.SetActive(false);

        // Collected objects stay hidden, and the post-processor is skipped for them.
        if(isCollected)
        {
            return;
        }

        bool activateTest = false;

        if(includeInAllSetups)
            activateTest = true;
        else
        {
            // One active setup is enough. activeSelf reads only the setup's own flag, not the
            // state of its parents.
            for(int i = 0; i < setupsThatThisBelongsTo.Length; i++)
            {
                if(setupsThatThisBelongsTo[i].activeSelf)
                {
                    activateTest = true;
                    break;
                }
            }
        }

        if(activateTest)
        {
            //find main room binding script to find floors
            StaticRoomBinding roomBinding;

            // While playing, the cached singleton is used; outside play mode the scene is searched
            // directly.
            if(Application.isPlaying)
                roomBinding = StaticRoomBinding.GetInstance();
            else
                roomBinding = FindObjectOfType<StaticRoomBinding>();

            // Transform.Find with a plain name matches a direct child, so each floor is a child of
            // the room binding named like the floor.
            Transform floorTr = roomBinding.transform.Find(floor);

            if(floorTr && floorTr.gameObject.activeInHierarchy)
            {
                bool activated = false;

                // GetComponentsInChildren without includeInactive skips triggers on inactive
                // rooms, so only rooms currently shown can activate the object.
                ActivationTrigger[] aTrs = floorTr.GetComponentsInChildren<ActivationTrigger>();

                for(int i = 0; i < aTrs.Length; i++)
                {
                    if(aTrs[i].CheckInside(transform.position))
                    {
                        activated = true;
                        break;
                    }
                }

                if(activated)
                {
                    //it doesn't matter if the division got activated or not
                    //finally activate this object
                    gameObject.SetActive(true);
                }
            }
        }

        // Runs for both outcomes so subscribers can react to the final active state.
        if(ActivationPostProcessor != null)
            ActivationPostProcessor(this);
    }

    //relies on seeing whether or not the floor and divisions are active
    public void CheckActivationStatus(string floor, string room)
    {
        // Unlike the overloads above, no position test is done here, the floor is not cached and
        // no post-processor is raised. The object is shown when the floor and its room child are
        // both active in the hierarchy.
        gameObject.SetActive(false);

        if(isCollected)
        {
            return;
        }

        bool activateTest = false;

        if(includeInAllSetups)
            activateTest = true;
        else
        {
            // There is no break here, but the result is the same: true if any listed setup is
            // active.
            for(int i = 0; i < setupsThatThisBelongsTo.Length; i++)
            {
                if(setupsThatThisBelongsTo[i].activeSelf)
                    activateTest = true;
            }
        }

        if(activateTest)
        {
            //find main room binding script to find floors + divisions
            StaticRoomBinding roomBinding = StaticRoomBinding.GetInstance();

            Transform floorTr = roomBinding.transform.Find(floor);

            if(floorTr && floorTr.gameObject.activeInHierarchy)
            {
                // The room must be a direct child of the floor with exactly this name.
                Transform divTr = floorTr.Find(room);

                if(divTr && divTr.gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }
            }
        }
    }
}
