using UnityEngine;
using UnityEngine.UI;


public class CameraBackgroundColorMgr : MonoBehaviour {

	public Image[] backgroundImages;
	public SpriteRenderer[] inWorldImages;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Color col = Camera.main.backgroundColor;
		// Forced to 1 so the copies stay opaque whatever the background alpha.
		col.a = 1f;
		for(int i = 0 ; i < backgroundImages.Length; i++)
		{
			backgroundImages[i].color = col;
		}
		for(int i = 0 ; i < inWorldImages.Length; i++)
		{
			inWorldImages[i].color = col;
		}
	}
}
