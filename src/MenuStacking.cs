using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows which menus are open and in which order they opened. Menus do not register, so every
/// active Menu_Base is asked whether it is open.
/// </summary>
public class MenuStacking : MonoBehaviour
{
	[System.Flags]
	public enum MenuMask
	{
		MainMenu = 1,
		FMV = 2,
		Journal = 4,
		Inventory = 8,
		GameOver = 16
	}

	/// <summary>
	/// Menus that stop the world. The journal and the inventory leave it running.
	/// </summary>
	public static MenuMask mask_WorldFreeze = MenuMask.MainMenu | MenuMask.FMV | MenuMask.GameOver;

	static MenuStacking instance;

	List<Menu_Base> stack = new List<Menu_Base>();
	float lastOpenTime = -1f;

	void Awake()
	{
		instance = this;
	}

	public static MenuStacking GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void LateUpdate()
	{
		Refresh();
	}

	/// <summary>
	/// Drops the menus that closed and puts the newly opened ones on top, in the order found.
	/// </summary>
	void Refresh()
	{
		Menu_Base[] menus = FindObjectsOfType<Menu_Base>();
		stack.RemoveAll(m => !m || !m.IsMenuOpen());
		for (int i = 0; i < menus.Length; i++)
			if (menus[i] && !stack.Contains(menus[i]) && menus[i].IsMenuOpen())
				stack.Add(menus[i]);
		if (stack.Count > 0)
			lastOpenTime = Time.time;
	}

	static MenuMask GetMask(Menu_Base m)
	{
		if (m is MenuMgr) return MenuMask.MainMenu;
		if (m is FullMotionVideo) return MenuMask.FMV;
		if (m is JournalMgr) return MenuMask.Journal;
		if (m is Inventory) return MenuMask.Inventory;
		if (m is GameOverMgr) return MenuMask.GameOver;
		return 0;
	}

	/// <summary>
	/// True when a menu is open above the given one: for a menu that is not open (or none), when
	/// any menu is open.
	/// </summary>
	public bool IsMenuOpen(Menu_Base below = null)
	{
		Refresh();
		int i = below ? stack.IndexOf(below) : -1;
		return i < 0 ? stack.Count > 0 : i < stack.Count - 1;
	}

	public bool IsMenuOpen(MenuMask mask)
	{
		Refresh();
		for (int i = 0; i < stack.Count; i++)
			if ((GetMask(stack[i]) & mask) != 0)
				return true;
		return false;
	}

	/// <summary>
	/// True while a menu is open or was open less than 0.1 s ago, so an action that closed a menu
	/// is not taken for one made in the world.
	/// </summary>
	public bool GetWasMenuOpenJustNow()
	{
		Refresh();
		return stack.Count > 0 || (lastOpenTime >= 0f && Time.time - lastOpenTime <= 0.1f);
	}

	public void CloseAllMenus()
	{
		Refresh();
		for (int i = stack.Count - 1; i >= 0; i--)
			if (stack[i])
				stack[i].CloseMenu();
		stack.Clear();
	}

	public List<string> OpenMenusList
	{
		get
		{
			Refresh();
			return stack.ConvertAll(m => m.name + " (" + m.GetType().Name + ")");
		}
	}
}
