/*
 * Records an object's starting position and floor once, and Respawn puts it back there. A world
 * item's collected flag is cleared and its item is removed from the inventory; for a tricycle, the
 * ride is stopped. The first setup happens in Start or in the first Respawn, whichever runs first.
 */
using UnityEngine;

public class ObjectRespawn : MonoBehaviour
{
    [System.NonSerialized]
    public Vector3 origPos;          //information written at game start
    [System.NonSerialized]
    public bool hasSetup = false;
    [System.NonSerialized]
    public string curFloor;

    void Start()
    {
        CacheFloor();
    }

    void CacheFloor()
    {
        // The guard keeps the first recorded position even if Respawn ran before Start.
        if(!hasSetup)
        {
            origPos = transform.position;
            hasSetup = true;


            FloorIndependentActivator independentItem = GetComponent<FloorIndependentActivator>();

            if(independentItem)
            {
                curFloor = independentItem.currentFloor.name;
            }
        }
    }

    public void Respawn()
    {
        FloorIndependentActivator independentItem = GetComponent<FloorIndependentActivator>();

        // Covers objects whose Start has not run, such as inactive ones found by
        // FindObjectsOfTypeAll. The first call only records and returns without moving anything.
        if(!hasSetup)
        {
            origPos = transform.position;

            if(independentItem)
            {
                curFloor = independentItem.currentFloor.name;
            }

            hasSetup = true;

            return;
        }

        IndependentActivator ind = GetComponent<IndependentActivator>();
        Tricycle_Item tricycle = GetComponent<Tricycle_Item>();
        World_Item worldItem = GetComponent<World_Item>();

        if(independentItem)
        {
            // The floor is restored by name. If no child with that name exists, currentFloor keeps
            // its present value.
            Transform floorTr = StaticRoomBinding.GetInstance().transform.Find(curFloor);

            if(floorTr)
                independentItem.currentFloor = floorTr.gameObject;
        }

        // A World_Item takes precedence, so the tricycle branch is skipped on objects that have
        // both components.
        if(worldItem)
        {
            //It is assumed to be at WorldMap at all times, no check.
            //This piece cannot be owned
            if(ind)
            {
                // The item is taken out of the inventory only when it is both collected and
                // actually held; otherwise isCollected stays as it is.
                if(ind.isCollected && Inventory.GetInstance() && Inventory.GetInstance().HasItem(worldItem.itemToAdd))
                {
                    Inventory.GetInstance().RemoveItemNow(worldItem.itemToAdd);
                    ind.isCollected = false;
                }

                // The position is reset only when an IndependentActivator is also present.
                transform.position = origPos;
            }
        }
        else if(tricycle)
        {
            if(ind)
            {
                if(ind.isCollected)
                {
                    ind.isCollected = false;
                    Movement.GetInstance().StopTricycle();
                }

                transform.position = origPos;
            }
        }

        // Every respawned object is made active, whatever components it has.
        gameObject.SetActive(true);
    }
}
