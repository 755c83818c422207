using UnityEngine;

/// <summary>
/// The in-game map, a menu. Opening it shows the plan of the floor the player is on and has every
/// room marker (uiMapHighlightObject) light up the rooms that hold the player and the victim.
/// </summary>
public class MapMgr : Menu_Base
{
	[System.Serializable]
	public class FloorPlan
	{
		public string floorName;
		public GameObject plan;
	}

	public GameObject mapUI;
	public FloorPlan[] floorPlans = new FloorPlan[0];

	public Color playerColor = Color.green;
	public Color targetColor = Color.red;
	// The lobby spans the floors; the victim counts there only on Floor2.
	public ActivationTrigger lobbyActivation;

	bool isOpen;
	string visibleFloor = string.Empty;

	static MapMgr instance;

	public static MapMgr GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	protected virtual void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	/// <summary>
	/// Name of the floor whose plan is shown.
	/// </summary>
	public string VisibleFloor
	{
		get { return visibleFloor; }
	}

	public void OpenMap()
	{
		visibleFloor = StaticRoomBinding.GetInstance() ? StaticRoomBinding.GetInstance().CurrentFloor : string.Empty;
		isOpen = true;
		mapUI.SetActive(true);
		for(int i = 0; i < floorPlans.Length; i++)
			floorPlans[i].plan.SetActive(floorPlans[i].floorName == visibleFloor);

		uiMapHighlightObject[] markers = mapUI.GetComponentsInChildren<uiMapHighlightObject>(true);
		for(int i = 0; i < markers.Length; i++)
			markers[i].ManageActivation();
	}

	public override void CloseMenu()
	{
		isOpen = false;
		mapUI.SetActive(false);
	}

	public override bool IsMenuOpen()
	{
		return isOpen;
	}

	void Update()
	{
		if(isOpen && InputManager.GetInstance() && InputManager.GetInstance().GetEscKeyDown(true))
			CloseMenu();
	}
}
