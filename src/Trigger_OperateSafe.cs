/*
 * Runs a combination safe screen. A trigger opens it, which freezes movement, starts safe music
 * and shows the UI. Update reads the wheel number and, on Use or a handle pull, compares it with
 * the next piece of correctCode, advancing on a match or resetting to the first piece. Entering
 * all pieces gives the contained item, marks the activator collected and closes the safe half a
 * second later. The screen also closes on Move Down, escape, game over, the main menu or a load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Trigger_OperateSafe : MonoBehaviour {
	
	bool	_isOperating;
	
public	Image[]	progressImgs;

public	AudioClip	safeMusic;

public	string	containedItem	= "inv_item_Gun";


/// <summary>
/// Pieces are separated by dashes or spaces and parsed in Start, so "12-5-30" gives {12, 5, 30};
/// every piece must be an integer, or Convert.ToInt32 throws.
/// </summary>
public string	correctCode	= string.Empty;
int[]	codePieces;
/// <summary>
/// Index of the next piece to match, which equals the number of pieces entered correctly so far.
/// </summary>
int		currentIndex;

public	GameObject	ui_root;
public	RectTransform	wheelObj;
public	Image		outerRing;
public	Image		innerRing;
public	Sprite[]	outerRingSprites;
public	Sprite[]	innerRingSprites;
public	Text			selectedNumberObj;
public	GameObject		progressContainer;
bool			handlePull;
float			_cantUseTime	= -1;
bool	touchInput;
float	angle;
		int visnum;
bool	menusClosed;
bool	changedHandle;
		
public	GameObject		openedHandle;
public	SafeWheel			androidSafeWheel;
public	Image				androidHandle;
public	Sprite		openHandle;
public	Sprite		closedHandle;
		
		

/// <summary>
/// A change of state resets progress, wheel and angle, hides the opened handle when opening and
/// switches the music. Every set, changed or not, reapplies the movement lock.
/// </summary>
public bool isOperating {
	get {
		return _isOperating;
	}
	set {
		if (_isOperating != value) {
			currentIndex		= 0;
			angle				= 0;
			androidSafeWheel.reset();
			if (value && openedHandle) openedHandle.SetActive(false);
			SetMusic(value);
		}
		_isOperating	= value;
		if (Movement.GetInstance()) Movement.GetInstance().enabled	= !value;
	}
}

static Trigger_OperateSafe	_safe;

/// <summary>
/// On first call, caches the first instance found, including inactive ones; with no safe in the
/// scene it returns false.
/// </summary>
public static bool IsSafeScreenOpen () {
	if (!_safe) {
		Trigger_OperateSafe[]	safes	= Resources.FindObjectsOfTypeAll<Trigger_OperateSafe>();
		if (safes.Length > 0) _safe	= safes[0];
	}
	if (_safe) return _safe.isOperating;
	return false;
}

private void Start () {
	if (SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded	+= DeferredClose;

	string[]	pieces	= correctCode.Split(new char[] {'-', ' '});
	codePieces	= new int[pieces.Length];
	for (int i = 0; i < codePieces.Length; i++) codePieces[i]	= System.Convert.ToInt32(pieces[i]);
}

// A destroyed safe no longer hears the loads.
private void OnDestroy () {
	if (SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded	-= DeferredClose;
}


public void OnTrigger () {
	if (Inventory.GetInstance().InventoryLocked >= Time.time) return;
	isOperating	= true;
}

/// <summary>
/// Also subscribed to loads, so loading a game hides the safe and closes its screen.
/// </summary>
void DeferredClose () {
	gameObject.SetActive(false);
	ui_root.SetActive(false);
	isOperating	= false;
}

void GiveItem () {
	if (Inventory.GetInstance()) {
		Inventory.GetInstance().AddItem(containedItem, true);
	}
	
	GetComponent<IndependentActivator>().isCollected	= true;
	if (openedHandle) openedHandle.SetActive(true);
	
	// Closes the safe half a second later, after the opened handle has been shown.
	Invoke("DeferredClose", 0.5f);
	
	// The achievement advances only if the safe was opened without holding the combination item.
	if (Inventory.GetInstance() && !Inventory.GetInstance().HasItem("inv_item_SafeCombination")) {
		if (AchievementsMgr.GetInstance()) AchievementsMgr.GetInstance().AdvanceAchievement("Sherlock", 1);
	}
	Invoke("deferred_JournalUpdate", 0.6f);
	if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("lock_open", false, 1);
}

void deferred_JournalUpdate () {
	// The journal advances two steps only if it is still at this chapter.
	int	chapter	= 11;
	if (chapter == JournalMgr.GetInstance().currentChapter) JournalMgr.GetInstance().AdvanceJournal(chapter, 2);
}

void SetMusic (bool play) {
	if (play) InGameMusicSys.GetInstance().RegisterEvent(safeMusic, true);
	else InGameMusicSys.GetInstance().ClearEvent();
}

public void PullHandle () {
	handlePull	= true;
}

public void CloseSafeUI () {
	isOperating	= false;
	if (MenuMgr.GetInstance()) MenuMgr.GetInstance().CloseMenu();
}

void Update () {
	if (GameOverMgr.GetInstance() && GameOverMgr.GetInstance().gameOverTriggered) {
		isOperating	= false;
	}
	// The main menu forces the screen closed; other menus only pause input further below.
	if (MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.MainMenu)) {
		isOperating	= false;
	}
	ui_root.SetActive(isOperating);
	
	// Closes the inventory, journal and map once per opening; menusClosed is cleared when the
	// screen is closed.
	if (isOperating && !menusClosed) {
		if (Inventory.GetInstance()) Inventory.GetInstance().CloseMenu();
		if (JournalMgr.GetInstance()) JournalMgr.GetInstance().CloseMenu();
		if (MapMgr.GetInstance()) MapMgr.GetInstance().CloseMenu();
		menusClosed	= true;
	}
	
	// Any open menu stops input handling for this frame, including the progress image updates.
	if (MenuStacking.GetInstance().IsMenuOpen(null)) return;
	
	if (!isOperating) {
		menusClosed	= false;
		return;
	}
	
	if (InputManager.GetInstance().GetButtonDown("Move Down")) isOperating	= false;
	if (InputManager.GetInstance().GetEscKeyDown(true)) {
		isOperating	= false;
		if (MenuMgr.GetInstance()) MenuMgr.GetInstance().CloseMenu();
	}
	
	visnum		= androidSafeWheel.number;
	
	// A handle pull from the touch UI and the Use button both submit the current wheel number.
	if (InputManager.GetInstance().GetButtonDown("Use") || handlePull) {

		if (currentIndex < codePieces.Length) {
			// Keyboard Use also sends pointer enter and down events to the on-screen handle, so it
			// reacts as to a touch; the up and exit events follow when the button is released.
			if (InputManager.GetInstance().GetButtonDown("Use")) {
				PointerEventData ped = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(androidHandle.gameObject,
										ped,
										ExecuteEvents.pointerEnterHandler);
				ExecuteEvents.Execute(androidHandle.gameObject,
				                      ped,
				                      ExecuteEvents.pointerDownHandler);
				changedHandle = true;
			}

			handlePull	= false;
			
		// A wrong number restarts the code: with code 12-5-30, entering 12, 5 and then 7 resets
		// currentIndex from 2 to 0.
		if (visnum == codePieces[currentIndex]) {
			currentIndex++;
			if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("button", false, 1);
		} else {
			currentIndex = 0;
			if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1);
		}

		
		// After a full match currentIndex stays at the piece count, so further presses are ignored
		// until a state change resets it.
		if (currentIndex >= codePieces.Length) {
			GiveItem();
			if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("button", false, 1);
		}
		}
	}
	
	if (changedHandle && InputManager.GetInstance().GetButtonUp("Use"))
	{
		Debug.Log("UP HANDLER");
		PointerEventData	ped2	= new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(androidHandle.gameObject,
							  ped2,
							  ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(androidHandle.gameObject,
		                      ped2,
		                      ExecuteEvents.pointerExitHandler);
		changedHandle	= false;
	}
	
	// Colors the first currentIndex progress images green and the rest yellow.
	for (int i = 0; i < progressImgs.Length; i++) {
		Color	col	= i < currentIndex ? new Color(64.0f/255, 224.0f/255, 64.0f/255) : new Color(225.0f/255, 225.0f/255, 64.0f/255);
		progressImgs[i].color	= col;
	}
}
}
