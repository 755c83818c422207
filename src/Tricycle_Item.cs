using UnityEngine;

/// <summary>
/// The tricycle, the third chore reward. It shows once the journal unlocks it; Use while it is
/// targeted mounts it, and Movement hides it until the player gets off.
/// </summary>
public class Tricycle_Item : MonoBehaviour
{
	bool shown = true;

	void Update()
	{
		bool unlocked = JournalMgr.GetInstance() && JournalMgr.GetInstance().hasTricycle;
		// Changed only when the unlock changes, so the journal's showcase may blink the sprite.
		if (unlocked != shown)
		{
			shown = unlocked;
			GetComponent<SpriteRenderer>().enabled = shown;
		}
		if (shown && World_Item.UsedWhileTargeted(gameObject))
		{
			Movement.GetInstance().StartTricycle();
		}
	}
}
