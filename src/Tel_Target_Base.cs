/*
 * Base for telekinesis targets. Update finds the Telekinesis power lazily, returning on the frame
 * it is found. After that it spawns a HUD marker on the target while the power is active and
 * destroys the marker when the power goes off. Subclasses implement Interact and may override
 * Cancel.
 */
using UnityEngine;

public abstract class Tel_Target_Base : PowerTarget_Base
{
	protected Telekinesis tk;

	public abstract void Interact( Telekinesis master );

	protected GameObject powerFX;

	public virtual void Cancel()
	{
	}

	public virtual void Update()
	{
		if( tk == null )
		{
			tk = FindObjectOfType<Telekinesis>();
			return;
		}

		if( tk.powerActive && powerFX == null )
		{
			powerFX = hudIconSpawner.GetInstance().Spawn( transform, hudIconSpawner.SpawnType.PowerTelekinesisTarget );
		}

		if( !tk.powerActive && powerFX != null )
		{
			Destroy( powerFX );
			powerFX = null;
		}
	}
}
