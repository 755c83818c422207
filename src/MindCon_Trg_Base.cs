using UnityEngine; // for all the Unity specific functions we need

/// <summary>
/// Base class for all mind control targets.
/// Provides the GetWeakMind() to dictate whether the mind can be controlled (in case their mind is technically weak but their
/// mind should be protected)
/// and the Interact(MindControl) for doing the action in MindControl that can only occur when they're mind controlled
/// and take effect.
/// </summary>
public abstract class MindCon_Trg_Base : PowerTarget_Base {

	/// <summary>
	/// Called only when the source is placed on its required destination object.
	/// </summary>
	public abstract void Interact(MindControl master); // dictates the code to run when the target is mind controlled and done properly
	
	/// <summary>
	/// Gets whether the currently scripts mind is weak or not. Used to determine if the mind can be controlled in major cases.
	/// Use some other condition if desired.
	/// </summary>
	/// <returns><c>true</c> if this instance weak mind can be mind controlled; otherwise, <c>false</c>.</returns>
	public virtual bool GetWeakMind() {
		// Default lets every target be controlled; subclasses override to protect some.
		return true;
	}
	
	// called every frame
	public virtual void Update() {
        
		if (mc == null) { // confirm/grab reference to MindControl object
			// The power is found once by a scene search and then cached.
			mc = Object.FindObjectOfType<MindControl>();
		} else {
            // The highlight shows on weak-minded targets only while the power is active and is
            // removed when it goes off.
            if (mc.powerActive && powerFX == null && GetWeakMind()) {
				powerFX = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.PowerMindControlTarget);
			}
            if (!mc.powerActive && powerFX != null) {
				Destroy(powerFX);
				powerFX = null;
			}
		}
	}

	public bool calculatedForStat = false; // prevents double stats on repeat mind control

    /// <summary>
    /// Left null, Confirm matches only a null destination.
    /// </summary>
    public GameObject requiredDestinationObject = null; // the required destination object that must be satisfied to interact with this object

    protected MindControl mc = null;
	protected GameObject powerFX;
}
