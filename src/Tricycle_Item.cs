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
		World_Item.ShowWhenUnlocked(gameObject, JournalMgr.GetInstance() && JournalMgr.GetInstance().hasTricycle, ref shown);
		if (shown && World_Item.UsedWhileTargeted(gameObject))
		{
			Movement.GetInstance().StartTricycle();
		}
	}
}
