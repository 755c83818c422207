/*
 * Decides whether this object is shown each time CheckActivationStatus runs. It is hidden first
 * and re-enabled only if it is not collected, belongs to an active setup or to all setups, and its
 * position falls inside a trigger box under currentFloor, which must be active in the hierarchy.
 */
using UnityEngine;

public class FloorIndependentActivator : IndependentActivator {

    public GameObject currentFloor;

    public override void CheckActivationStatus() {
        // Hiding first means every early return below leaves the object inactive.
        gameObject.SetActive(false);

        if (isCollected)
            return;

        bool setupCriteriaMet = false;
        if (includeInAllSetups) {
            setupCriteriaMet = true;
        }
        else {
            for (int i = 0; i < setupsThatThisBelongsTo.Length; i++) {
                // Destroyed or empty entries are skipped, and one active setup is enough.
                if (!setupsThatThisBelongsTo[i]) continue;
                if (setupsThatThisBelongsTo[i].activeSelf) {
                    setupCriteriaMet = true;
                    break;
                }
            }
        }

        if (setupCriteriaMet) {
            if (!currentFloor)
                return;

            Transform floor = currentFloor.transform;

            if (floor) {
                if (floor.gameObject.activeInHierarchy) {
                    bool criteriaMet = false;

                    var allTriggers = floor.GetComponentsInChildren<ActivationTrigger>();
                    
                    for (int i = 0; i < allTriggers.Length; i++) {
                        if (allTriggers[i].CheckInside(transform.position)) {
                            criteriaMet = true;
                            break;
                        }
                    }

                    // A floor with no triggers accepts every position.
                    if (allTriggers.Length == 0) {
                        criteriaMet = true;
                    }

                    if (criteriaMet) {
                        gameObject.SetActive(true);
                    }
                }
            }
            
        }
    }
}
