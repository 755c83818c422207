using UnityEngine;

public class Button_OpenMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OpenMenu()
	{
		// Does nothing when no MenuMgr instance exists.
		if(MenuMgr.GetInstance())
			MenuMgr.GetInstance().OpenMenu();
	}
}
