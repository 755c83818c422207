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
		ShowWhenUnlocked(gameObject, JournalMgr.GetInstance() && JournalMgr.GetInstance().hasMusicBox, ref shown);
		if (shown)
		{
			base.Update();
		}
	}
}
