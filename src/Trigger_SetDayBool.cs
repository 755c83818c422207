using UnityEngine;

public class Trigger_SetDayBool : MonoBehaviour
{
    public bool isFirstDay = true;

    public void OnTrigger()
    {
        // FindObjectsOfTypeAll also reaches inactive objects, so swaps in disabled areas are
        // updated too.
        var env_systems = Resources.FindObjectsOfTypeAll<ch5_ObjectSwap>();
        for (int i = 0; i < env_systems.Length; i++)
        {
            env_systems[i].isFirstDay = isFirstDay;
        }
    }
}
