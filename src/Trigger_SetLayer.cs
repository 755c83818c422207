/*
 * Moves the target, or this object when none is set, onto the layer looked up by name.
 */
using UnityEngine;

public class Trigger_SetLayer : MonoBehaviour
{

    public GameObject target;
    public string layerName;


    public void OnTrigger()
    {
        var obj = target;
        if (!obj)
            obj = gameObject;
        obj.layer = LayerMask.NameToLayer(layerName);

    }

}
