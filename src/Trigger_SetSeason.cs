using UnityEngine;

public class Trigger_SetSeason : MonoBehaviour
{
    public EnvironmentSeasonSys.Season setSeason;
	public Trigger_SetSeason returnCache = null;
    public void OnTrigger()
    {
        // FindObjectsOfTypeAll also includes inactive season systems.
        var env_systems = Resources.FindObjectsOfTypeAll<EnvironmentSeasonSys>(); 
		if(returnCache)
		if(env_systems.Length>0)
		{
			// Stores the season shown before the change (an active one's) in returnCache, so
			// firing that trigger later restores it.
			for (int i = 0; i < env_systems.Length; i++)
				if (env_systems[i].gameObject.activeSelf)
					returnCache.setSeason = env_systems[i].objectSeason;
		}
        for (int i = 0; i < env_systems.Length; i++)
        {
            env_systems[i].SetSeason(setSeason);
        }
    }


}
