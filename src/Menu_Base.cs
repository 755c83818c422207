using UnityEngine;

/// <summary>
/// Base of every full-screen menu. MenuStacking finds the menus by this type and asks each whether
/// it is open.
/// </summary>
public abstract class Menu_Base : MonoBehaviour
{
	public abstract bool IsMenuOpen();

	public abstract void CloseMenu();
}
