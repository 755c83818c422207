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
			// Stores the season from before the change in returnCache, so firing that trigger
			// later restores it.
			returnCache.setSeason = env_systems[0].objectSeason;
		}
        for (int i = 0; i < env_systems.Length; i++)
        {
            env_systems[i].SetSeason(setSeason);
        }
    }


}
