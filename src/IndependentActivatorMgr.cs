/*
 * Singleton that re-checks every IndependentActivator placed exactly three levels below it, as
 * floor, division and item. Each item receives the name of its top-level child as its floor. The
 * refresh runs shortly after each SavingManager load and whenever StaticRoomBinding refreshes its
 * connections.
 */
using UnityEngine;

public class IndependentActivatorMgr : MonoBehaviour
{
    //STATIC

    static IndependentActivatorMgr instance;


    //PUBLIC METHODS

    void Awake()
    {
        instance = this;
    }

    public static IndependentActivatorMgr GetInstance()
    {
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if(instance == this)
            instance = null;
    }

    void Start()
    {
        if(SavingManager.GetInstance())
            SavingManager.GetInstance().OnLoaded += () => { this.Invoke("RefreshItemStates", 0.01f); };
    }

    public void RefreshItemStates()
    {
        // Only objects exactly three levels down are checked. For example, Floor1/RoomA/Key is
        // re-evaluated with floor "Floor1", while deeper children are not.
        for(int fi = 0; fi < transform.childCount; fi++)
        {
            for(int di = 0; di < transform.GetChild(fi).childCount; di++)
            {
                for(int c = 0; c < transform.GetChild(fi).GetChild(di).childCount; c++)
                {
                    IndependentActivator inda = transform.GetChild(fi).GetChild(di).GetChild(c).GetComponent<IndependentActivator>();

                    if(inda)
                    {
                        inda.CheckActivationStatus(transform.GetChild(fi).name);
                    }
                } 
            }
        }
    }
}
