using UnityEngine;

/// <summary>
/// The music box, the second chore reward. It shows once the journal unlocks it and is picked up
/// like any world item, as the inventory's music box.
/// </summary>
public class Musicbox_Item : World_Item
{
	bool shown = true;

	void Awake()
	{
		itemToAdd = typeof(inv_item_Musicbox).ToString();
	}

	protected override void Update()
	{
		bool unlocked = JournalMgr.GetInstance() && JournalMgr.GetInstance().hasMusicBox;
		// Changed only when the unlock changes, so the journal's showcase may blink the sprite.
		if (unlocked != shown)
		{
			shown = unlocked;
			GetComponent<SpriteRenderer>().enabled = shown;
		}
		if (shown)
		{
			base.Update();
		}
	}
}
