using UnityEngine;

public class AlertClearingSys : MonoBehaviour
{

    public Confu_Trg_DelayedAlert alertSys;

    // Update is called once per frame
    void Update()
    {
        // While this is enabled, any raised alert is cleared within a frame.
        if (alertSys)
        {
            if (alertSys.alert)
            {
                alertSys.ClearAlert();
            }
        }
    }
}
