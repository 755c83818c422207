using UnityEngine;

public class Trigger_SetLayer : MonoBehaviour
{

    public GameObject target;
    public string layerName;


    public void OnTrigger()
    {
        var com = target;
        if (!com)
            com = gameObject;
        // NameToLayer returns -1 for an unknown name.
        com.layer = LayerMask.NameToLayer(layerName);

    }

}
