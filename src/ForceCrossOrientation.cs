/*
 * Each frame pushes the configured upright state onto the linked cross, if one is assigned.
 */
using UnityEngine;

public class ForceCrossOrientation : MonoBehaviour
{
    public Trigger_RotateCross crossObject;
    public bool targetIsUpright = true;
    void Update()
    {
        if (crossObject)
        {
            crossObject.SetUpright(targetIsUpright);
        }
    }
}
