using UnityEngine;

/// <summary>
/// Fires this object's trigger when a collider on the SpecialObject layer enters.
/// </summary>
public class OnCollisionTrigger : MonoBehaviour {

    // Should this script disable itself after activating its trigger?
    public bool DisableMeToo;
    public bool DestroyMe;

    #region COLLISION / TRIGGER
    public LayerMask layer;
    private bool triggered;
    public bool once;

    void OnTriggerEnter2D(Collider2D other)
    {

        // check if the collider is assigned to the "SpecialObject"-layer
        if (other.gameObject.layer == LayerMask.NameToLayer("SpecialObject"))
        {
            // Do not do anything if the trigger isn't enabled
            if (!enabled) { return; }

            // With once, only the first entry fires. Without it, every entry fires.
            if (!triggered || !once)
            {
                triggered = true;
                gameObject.FireTrigger();
                // Deactivates the whole object, not only this component.
                if (DisableMeToo)
                {
                    gameObject.SetActive(false);
                }
                if (DestroyMe)
                {
                    GameObject.Destroy(gameObject);
                }
            }
        }
    }
    #endregion
}
