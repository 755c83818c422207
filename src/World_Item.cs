using UnityEngine;

/// <summary>
/// An item lying in the world. Use while it is the current target puts itemToAdd into the
/// inventory and hides the object, marked collected so that its activator keeps it hidden until
/// ObjectRespawn puts it back.
/// </summary>
public class World_Item : MonoBehaviour
{
	[ItemTypeField]
	public string itemToAdd = string.Empty;

	protected virtual void Update()
	{
		if (UsedWhileTargeted(gameObject))
		{
			PickUp();
		}
	}

	void PickUp()
	{
		Inventory.GetInstance().AddItem(itemToAdd);
		IndependentActivator ia = GetComponent<IndependentActivator>();
		if (ia)
		{
			ia.isCollected = true;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// For the chore rewards, hidden until the journal unlocks them: switches go's sprite only when
	/// unlocked changes, so that the journal's showcase may blink it.
	/// </summary>
	public static void ShowWhenUnlocked(GameObject go, bool unlocked, ref bool shown)
	{
		if (unlocked != shown)
		{
			shown = unlocked;
			go.GetComponent<SpriteRenderer>().enabled = shown;
		}
	}

	/// <summary>
	/// True on the frame Use is pressed while go is the current target, no menu was open just now
	/// and no dialog takes the press. Farther than 2 units the press only plays the invalid sound.
	/// </summary>
	public static bool UsedWhileTargeted(GameObject go)
	{
		if (TargetingMgr.GetInstance().GetCurrentTarget() != go || !InputManager.GetInstance().GetButtonDown("Use"))
		{
			return false;
		}
		if (MenuStacking.GetInstance().GetWasMenuOpenJustNow() || (DialogMgr.GetInstance() && DialogMgr.GetInstance().IsActiveOrJustSkipped))
		{
			return false;
		}
		if (Vector3.Distance(Movement.GetInstance().transform.position, go.transform.position) > 2)
		{
			if (AudioMgr.GetInstance())
			{
				AudioMgr.GetInstance().PlaySound("invalid_action");
			}
			return false;
		}
		return true;
	}
}
