/*
 * Moves controller focus when this object is shown or hidden, but only while joypad navigation is
 * on. The target resolves to its first selectable child, or to the Toggle that is on when the
 * target has a grid layout or toggle group. It falls back on the target itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SetSelection : MonoBehaviour {

    public GameObject OnEnabeTarget;
    public GameObject OnDisableTarget;

    private GameObject GetTargetObject(GameObject target) {
        var selectable = target.GetComponentInChildren<Selectable>();
        var grid = target.GetComponent<GridLayoutGroup>();
        var toggleGroup = target.GetComponent<ToggleGroup>();

        Component comp = null;

        if (grid != null) {
            comp = grid;
        }

        if (toggleGroup != null) {
            comp = toggleGroup;
        }

        if (comp != null) {
            Debug.Log("GridLayoutGroup");

            // Only a Toggle that is on replaces the first selectable child. If none is on, the
            // first selectable stays.
            foreach (var tog in comp.GetComponentsInChildren<Toggle>()) {
                if (tog.isOn) {
                    selectable = tog;
                    break;
                }
            }
        }
        return selectable ? selectable.gameObject : target;
    }

    IEnumerator SetTarget(GameObject target) {
        yield return null;
        target = GetTargetObject(target);
        EventSystem.current.SetSelectedGameObject(target);
    }

    void OnEnable() {
        if (OnEnabeTarget && MenuMgr.joypadEnabled) {
            // Clears the selection now and picks the target one frame later.
            EventSystem.current.SetSelectedGameObject(null);
            StartCoroutine(SetTarget(OnEnabeTarget));
        }
    }

    void OnDisable() {
        
        if (OnDisableTarget && MenuMgr.joypadEnabled) {
            // On disable the target is selected at once, without waiting a frame.
            var target = GetTargetObject(OnDisableTarget);
            if (EventSystem.current) {
                EventSystem.current.SetSelectedGameObject(target);
            }
            
        }
    }
}
