/*
 * Sets the static initialized flag once Google Play sign-in succeeds and logs each loaded
 * achievement, skipping everything when MenuMgr.KindleFire is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayInit : MonoBehaviour {

	public static bool initialized = false;


	void Awake()
	{
		// Reset first, so the flag stays false on Kindle Fire or failed sign-in.
		initialized = false;
		if(MenuMgr.KindleFire){
			return;
		}

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			Debug.Log("Google Play Auth: " + success);
			if(success==true){
				initialized = true;
				PlayGamesPlatform.Instance.LoadAchievements((IAchievement[] achs) => {
					if(achs!=null){
						foreach(IAchievement ach in achs)
						{
							Debug.Log(ach.ToString());
						}
					}
				});
			}
		});
	}
}
