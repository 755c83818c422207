using UnityEngine;

//This saving instance always activates the gameobject when starting to load.
public class SavingInstance_ActivateOnLoad : SavingInstance_Base
{	
	public override string Save ()
	{
		// Nothing to store, since Load ignores its data.
		return string.Empty;
	}
	
	public override void Load (string data)
	{
		gameObject.SetActive(true);
	}
}
