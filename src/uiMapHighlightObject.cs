/*
 * Highlights a map marker for targetRoom when the player or the configured target is inside it.
 * ManageActivation decides which of the two is present, activates or deactivates the marker, tints
 * it and shows only the sub-zone containing that position. While active, Update alternates every
 * 0.25 s between a player phase and a target phase, so a marker holding both flashes between the
 * two colors and one holding only one blinks on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class uiMapHighlightObject : MonoBehaviour {

    public GameObject targetRoom;

    bool playerInRoom;
    bool enemyInRoom;

    Image[] images;

    void SetColor(Color c)
    {
        // Fetched on every call, inactive children included, so newly added images are tinted too.
        Image[] imgs = GetComponentsInChildren<Image>(true);
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].color = c;
        }
    }
    /// <summary>
    /// Only sections whose area contains pos stay active; sections without an area keep their
    /// current state.
    /// </summary>
    void SetSubzoneVisibility(Vector3 pos)
    {
        MapSectionContainer[] sections = GetComponentsInChildren<MapSectionContainer>(true);
        for (int i = 0; i < sections.Length; i++)
        {
            if (!sections[i].area)
            {
                continue;
            }
            if (sections[i].area.CheckInside(pos))
            {
                sections[i].gameObject.SetActive(true);
            }
            else
            {
                sections[i].gameObject.SetActive(false);
            }
        }
    }

    public void ManageActivation()
    {
        playerInRoom = enemyInRoom = false;

        if (!targetRoom)
        {
            gameObject.SetActive(false);
            return;
        }
        // The room counts as holding the player whenever it is active in the hierarchy.
        if (targetRoom.activeInHierarchy)
        {
            gameObject.SetActive(true);
            if (MapMgr.GetInstance())
            {
                SetColor(MapMgr.GetInstance().playerColor);
                SetSubzoneVisibility(Movement.GetInstance().transform.position);
                playerInRoom = true;
            }
        }
        ActivationTrigger at = targetRoom.GetComponent<ActivationTrigger>();
        if (at)
        {
            GameObject EnemyObject = null;
            SetupActivation_Configurator conf = FindObjectOfType<SetupActivation_Configurator>();

            if (conf && conf.victimObject)
            {
                EnemyObject = conf.victimObject.gameObject;
            }

            if (EnemyObject)
            {
                Route r = EnemyObject.GetComponent<Route>();
                if (r && r.currentFloor && MapMgr.GetInstance())
                {
                    bool activeFloor = false;

                    // The lobby trigger matches only when the target is on the floor named
                    // "Floor2"; other rooms match against the floor MapMgr shows.
                    if (MapMgr.GetInstance().lobbyActivation == at)
                    {
                        activeFloor = (r.currentFloor.gameObject.name == "Floor2");
                    }
                    else
                    {
                        activeFloor = (r.currentFloor.gameObject.name == MapMgr.GetInstance().VisibleFloor);
                    }

                    // Checked after the player case, so with both inside, the color and sub-zones
                    // end up set for the target.
                    if (activeFloor && at.CheckInside(EnemyObject.transform.position))
                    {
                        gameObject.SetActive(true);
                        if (MapMgr.GetInstance())
                        {
                            SetColor(MapMgr.GetInstance().targetColor);
                            SetSubzoneVisibility(EnemyObject.transform.position);
                            enemyInRoom = true;
                        }
                    }
                }
            }
        }

        // With neither present the marker is hidden, which also stops its Update.
        if (!playerInRoom && !enemyInRoom)
        {
            gameObject.SetActive(false);
        }
    }

    Image[] ImageComponents
    {
        get
        {
            // Re-fetched while empty so images added after an empty lookup are still found.
            if (images == null || images.Length == 0)
            {
                images = GetComponentsInChildren<Image>(true);
            }
            return images;
        }
    }

    public void SetVisible(bool vis)
    {
        for (int i = 0; i < ImageComponents.Length; i++)
        {
            if (!ImageComponents[i])
            {
                continue;
            }
            ImageComponents[i].enabled = vis;
        }
    }

    float timer = 0;
    bool playerPhase;
	void Update ()
    {
        timer -= Time.deltaTime;

        if (timer < 0)
        {
            timer = 0.25f;
            playerPhase = !playerPhase;

            // Each phase shows its own color when that party is in the room and hides all images
            // otherwise.
            if (playerPhase)
            {
                if (playerInRoom)
                {
                    SetColor(MapMgr.GetInstance().playerColor);
                    SetVisible(true);
                }
                else
                {
                    SetVisible(false);
                }
            }
            else
            {
                if (enemyInRoom)
                {
                    SetColor(MapMgr.GetInstance().targetColor);
                    SetVisible(true);
                }
                else
                {
                    SetVisible(false);
                }
            }
        }

	}
}
