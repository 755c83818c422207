using UnityEngine; // for all the Unity specific functions we need

/// <summary>
/// The base class for all confusion targets. Provides the neccessary pieces to
/// make them work and call their confuse function (Interact(Confusion master)) when appropriate.
/// </summary>
public abstract class Confusion_Trg_Base : PowerTarget_Base {
	/// <summary>
	/// Whether GameObject can be targeted by the player. This is a generic, simple way for
	/// outside scripts to turn on/off whether a target can be selected by the player.
	/// 
	/// You can make this a more complicated boolean method to test for dynamic availability, such
	/// as is-the-player-broke, etc.
	/// </summary>
	public bool nonTargetable;

	public abstract void Interact(Confusion master); // the master will be the confusion power on the player
	
}
