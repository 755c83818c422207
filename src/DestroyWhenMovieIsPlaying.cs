using UnityEngine;

/// <summary>
/// Removes this object as soon as a full-motion video menu is open.
/// </summary>
public class DestroyWhenMovieIsPlaying : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
		if(MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV))
			Destroy(gameObject);
	}
}
