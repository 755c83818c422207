using UnityEngine;

/// <summary>
/// On a teddy bear: its glow and its level switch follow the teddy bear option of the menu.
/// </summary>
public class TeddyFlag : MonoBehaviour
{
	public GameObject glow;
	public GameObject levelSwitch;

	/// <summary>
	/// Applies the option as MenuMgr keeps it; on without a MenuMgr.
	/// </summary>
	public static void CheckAllActivations()
	{
		CheckAllActivations(MenuMgr.GetInstance() ? MenuMgr.GetInstance().TeddyBears : true);
	}

	/// <summary>
	/// Inactive teddy bears are switched too.
	/// </summary>
	public static void CheckAllActivations(bool teddysEnabled)
	{
		TeddyFlag[] all = Resources.FindObjectsOfTypeAll<TeddyFlag>();
		for(int i = 0; i < all.Length; i++)
		{
			if(all[i].glow)
				all[i].glow.SetActive(teddysEnabled);
			if(all[i].levelSwitch)
				all[i].levelSwitch.SetActive(teddysEnabled);
		}
	}
}
