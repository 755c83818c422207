/*
 * Keeps a trigger list; CheckFor returns false for any trigger.
 */
using UnityEngine;

[SelectionBase]
public class ActivationConnector : MonoBehaviour {
    public ActivationTrigger[] connections;

    public bool CheckFor(ActivationTrigger tr) {
        return false;
    }
}
