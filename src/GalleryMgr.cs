using UnityEngine;
using UnityEngine.SceneManagement;


public class GalleryMgr : MonoBehaviour {
	#region Data
	public string returnLevel;

	[System.Serializable]
	public struct Panels
	{
		public string achname;
		public string apiname;
		public GameObject [] items;
	}

	public Panels [] panels;
	#endregion


	public void CloseGallery()
	{
		SceneManager.LoadScene(returnLevel);
	}


	void Start ()
	{
		// imax is the highest panel index whose achievement flag is set in PlayerPrefs. It stays 0
		// when none are set, so panel 0 always shows and panels must not be empty.
		int imax = 0;
		for(int i=0;i<panels.Length;i++)
		{
			// We cannot even check if the achievements have been unlocked yet, as they may not have been loaded yet!
			if(PlayerPrefs.GetInt("achievement_" + panels[i].achname,0) > 0)
			{
				imax = i;
			}
		}
		Debug.Log("Max kill: " + imax);
		// Panels are treated as ordered by progress, so every panel up to imax is shown even if
		// its own flag is unset.
		for(int i=0;i<=imax;i++)
		{
			foreach(GameObject go in panels[i].items)
			{
				go.SetActive(true);
			}
		}
		for(int i=imax+1;i<panels.Length;i++)
		{
			foreach(GameObject go in panels[i].items)
			{
				go.SetActive(false);
			}
		}
	}
}
