/*
 * Contract for fireball targets; FireballSys calls Interact with the scene's Combustion on impact.
 */
using UnityEngine;

public abstract class Combustion_Trg_Base : PowerTarget_Base
{
	public abstract void Interact(Combustion master);
}
