/*
 * Plays one footstep sound per call of Audio_Footstep. The call is skipped while the Movement
 * singleton is disabled, when CancelNext is pending (that skip consumes it), or when the Route
 * reports the object hidden. In mono mode customName is played as is. Otherwise the name joins
 * customName, the material under the object and an alternating leg.
 */
using UnityEngine;

public class FootstepSys : MonoBehaviour {
	// Use this for initialization
	void Start () {
        rt = gameObject.GetComponent<Route>();
	}

    private bool curLeg = false;

    public string customName = string.Empty;
    public bool monoFootstep = false;

    public bool CancelNext { get; set; }

	public bool atomic;

    private Route rt = null;

	public void Audio_Footstep() 
	{
        if (Movement.GetInstance() && !Movement.GetInstance().enabled)
            return;

        if(CancelNext)
        {
            CancelNext = false;
            return;
        }

        if (rt && !rt.GetVisible())
            return;

        if(monoFootstep)
        {
            if (AudioMgr.GetInstance())
                AudioMgr.GetInstance().PlaySound(customName, atomic);
            return;
        }

        // Toggled before the name is built, so the first call gives left. For example, customName
        // boots and material M give boots_M_left, then boots_M_right.
        curLeg = !curLeg;

        string final_sound = customName + (customName.Length > 0 ? "_" : string.Empty) +  FootstepMaterialSys.GetCurrentMaterialAtPosition(transform.position) + "_" + (curLeg ? "left" : "right");
        if (AudioMgr.GetInstance())
            AudioMgr.GetInstance().PlaySound(final_sound, atomic);
    }
}
