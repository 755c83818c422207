using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ouija board, the first chore reward. It shows once the journal unlocks it; Use while it is
/// targeted spells out the current chapter's riddle.
/// </summary>
public class Ouija_Item : MonoBehaviour
{
	bool shown = true;

	void Update()
	{
		JournalMgr jm = JournalMgr.GetInstance();
		World_Item.ShowWhenUnlocked(gameObject, jm && jm.hasOuija, ref shown);
		if (shown && World_Item.UsedWhileTargeted(gameObject))
		{
			MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey(jm.killPages[jm.currentChapter].riddle), MessageMgr.MessageType.Fullscreen, Color.white, 5f));
			MessageMgr.GetInstance().msgHostFullscreen.GetComponent<Image>().enabled = true;
		}
	}
}
