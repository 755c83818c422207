/*
 * Menu operations count as disabled while any enabled instance exists; each instance registers
 * itself under its instance id while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableMenuOps : MonoBehaviour
{
    static Dictionary<int, DisableMenuOps> activeList = new Dictionary<int, DisableMenuOps>();
    public static bool AreMenuOpsDisabled()
    {
        return activeList.Count > 0;
    }
	void OnEnable()
	{
        activeList.Add(GetInstanceID(), this);
	}
    void OnDisable()
    {
        activeList.Remove(GetInstanceID());
    }
}
