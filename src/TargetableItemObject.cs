/*
 * Lets the player interact with this object while it is the current target and Use is pressed
 * within 2 units of it. Depending on the required item and whether the object was already used, it
 * is either used, which fires a trigger, plays a sound and posts a system message, or its
 * localized name and description are shown as a fullscreen message.
 */
using UnityEngine;

public class TargetableItemObject : MonoBehaviour
{
	public GameObject SendTriggerToThisObject;
	
	[ItemTypeField]
	public string UsableWithThisItem = "NONE";

	[LocalizationField]
	public string targetName = "Targetable item";
	[LocalizationField]
	public string targetDescription = "Targetable item description";
	[LocalizationField]
	public string usedDescription = "Targetable item description";
	
	/// <summary>
	/// Set by Use and never cleared in this class; once it is true, every further Use press shows
	/// usedDescription.
	/// </summary>
	public bool used;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(TargetingMgr.GetInstance().GetCurrentTarget() == this.gameObject)
		{
			if(InputManager.GetInstance().GetButtonDown("Use"))
			{
                // When the player is farther than 2 units away, the press only plays an error
                // sound and nothing else happens.
                if(Vector3.Distance(Movement.GetInstance().transform.position, this.transform.position) > 2)
                {
                    if (AudioMgr.GetInstance())
                    {
                        AudioMgr.GetInstance().PlaySound("invalid_action");
                    }
                    return;
                }

				// If unused and an item is required, the right item uses it and anything else
				// shows the description. If unused with no requirement (empty or "NONE"), it is
				// used. Once used, the used text is shown.
				if(!used && UsableWithThisItem.Length > 0 && UsableWithThisItem != "NONE")
				{
					// The selected item's full runtime type name must equal UsableWithThisItem
					// exactly; any other item, or none selected, shows the description instead.
					if(Inventory.GetInstance().GetSelectedItem() != null && Inventory.GetInstance().GetSelectedItem().GetType().ToString() == UsableWithThisItem)
					{
						Use();
					}
					else
					{
						ShowDescription();
					}
				}
				else if(!used)
				{
					Use();
				}
				else
				{
					ShowDescription();
				}
			}
		}
	}
	
	void Use()
	{
		Debug.Log("Item used correctly");
		used = true;

		if(SendTriggerToThisObject)
		{
			TriggerHandler.FireTrigger(SendTriggerToThisObject, "OnTrigger", true, true);
		}

        if (AudioMgr.GetInstance())
        {
            AudioMgr.GetInstance().PlaySound("use");
        }
		
		if(MessageMgr.GetInstance())
		{
            MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID0668"), MessageMgr.MessageType.System));
		}
	}
	
	void ShowDescription()
	{
        if (AudioMgr.GetInstance())
        {
            AudioMgr.GetInstance().PlaySound("inspect");
        }

		Debug.Log("Show description");

		string msg = string.Empty;
		// targetName and the description fields are localization keys, looked up when the message
		// is built and joined with a blank line between them.
		if(used)
            msg = LocalizationSys.GetWithKey(targetName) + "\n\n" + LocalizationSys.GetWithKey(usedDescription);
        else
            msg = LocalizationSys.GetWithKey(targetName) + "\n\n" + LocalizationSys.GetWithKey(targetDescription);
		
		MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(msg, MessageMgr.MessageType.Fullscreen, Color.white, 5));
		MessageMgr.GetInstance().msgHostFullscreen.GetComponent<UnityEngine.UI.Image>().enabled = true;
	}
}
