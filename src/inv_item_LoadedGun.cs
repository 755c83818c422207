/*
 * A loaded gun item whose use can shoot the current target and always ends the game when it fires.
 */
using UnityEngine;

public class inv_item_LoadedGun : Inventory_Item
{
	public inv_item_LoadedGun(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1144");
	}
	
	public override string GetIcon()
	{
		return "revolver_loaded.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0715");
	}

	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);

		// Fires only under manual targeting, on a current target that has a Route component;
		// otherwise only GenericUse runs.
		if(TargetingMgr.GetInstance().targetingIsManual)
		{
			GameObject currTarget = TargetingMgr.GetInstance().GetCurrentTarget();
			if(currTarget)
			{
				Route route = currTarget.GetComponent<Route>();
				if(route)
				{
					RaycastHit2D hit;
	                bool ownerColliderState = ownerObj.GetComponent<Collider2D>().enabled;
	                // Turns off the owner's own collider for the linecast so the ray cannot stop
	                // on the shooter, and restores the earlier state afterwards.
	                ownerObj.GetComponent<Collider2D>().enabled = false;

	                hit = Physics2D.Linecast(ownerObj.transform.position, route.transform.position);
	              	
	              	// It counts as a hit only when the first collider on the line belongs to the
	              	// target; any other collider in between blocks it.
	              	if(hit && hit.collider.gameObject == currTarget)
	              	{
	              		Debug.Log(currTarget.name + " was shot!");
			            if(AchievementsMgr.GetInstance())
	                	{
	                  		AchievementsMgr.GetInstance().AdvanceAchievement("Oops!");
	                	}
	              	}

					// The collider is restored, and the statistic, gunshot sound and game-over
					// flag follow, whether or not the shot hit.
					ownerObj.GetComponent<Collider2D>().enabled = ownerColliderState;
	              	if(JournalMgr.GetInstance())
	              	{
	              		JournalMgr.GetInstance().stats.AddShooting();
	              	}
	              	if(AudioMgr.GetInstance())
	              	{
	              		AudioMgr.GetInstance().PlaySound("Gunshot",false);
	              	}
	              	if(GameOverMgr.GetInstance())
	              	{
	              		GameOverMgr.GetInstance().gameOverTriggered = true;
	              	}
				}
			}
		}
	}
}
