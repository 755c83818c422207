/*
 * After a trigger, plays a scripted list of dialog lines one by one. Each line is queued on the
 * dialog manager, logged in the journal and fires its own trigger object. In timed mode a line
 * advances once the previous line's duration has passed. In interrupt mode lines are indefinite,
 * each next line waits until the dialog box closes, and the camera follows the speaker. After the
 * last line the end trigger fires at once, after the last line's time, or, in interrupt mode, when
 * the box closes. Speakers' BumpSpeak wait times are set per line and reset at the end and on
 * load.
 */
using UnityEngine;

public class Trigger_MultiDialog : MonoBehaviour {
	[System.Serializable] public class DialogLine {
		public	string	charName;
		public	DialogMgr.CharacterName	charAvatar;
		public	GameObject	speakerHandle;
		public	GameObject	triggerOnThis;
		[LocalizationField]
		public	string	line;
	}
	
public	DialogLine[]	dialogs;

	/// <summary>
	/// Index of the next line to show; -1 or any value past the end means idle.
	/// </summary>
	int	currentLine	= -1;
	float	nextLineTime;
	
	public bool playWhileInMenu = true;
	
public	bool	disableSkipping;
public	GameObject	endTriggerObject;
public	bool	requireObjectActiveWhenTriggering;

public	bool	useInterrupt;
public	bool	endTriggerAfterLastDialog;

	/// <summary>
	/// Time of the last advance; interrupt mode waits 0.1 seconds past it before showing the next
	/// line.
	/// </summary>
	float	lastAdvance	= float.PositiveInfinity;
	
	bool	_cameraLock;

	bool	endTriggerPending;
	/// <summary>
	/// Earliest time the deferred end trigger may fire.
	/// </summary>
	float	pendMinTime	= -1;
	
	public bool IsPlaying () {
		// Still playing while lines remain or the last line's display time has not run out. An
		// interrupt line has no display time and plays until its box is closed.
		if (currentLine >= 0 && currentLine < dialogs.Length) return true;
		if (useInterrupt && float.IsPositiveInfinity(nextLineTime)) return DialogMgr.GetInstance().GetIsDialogOpen(null);
		return Time.time <= nextLineTime;
	}

	/// <summary>
	/// Restarts from the first line. A nextLineTime of 0 and a lastAdvance of negative infinity let
	/// Update show it on the next frame in either mode.
	/// </summary>
	public void OnTrigger () {
		if (requireObjectActiveWhenTriggering && !gameObject.activeInHierarchy) return;
		currentLine		= 0;
		nextLineTime	= 0;
		lastAdvance		= float.NegativeInfinity;
	}

	private void Start () {
		SavingManager.GetInstance().OnLoaded	+= ResetWaits;
	}

	void ResetWaits () {
		for (int i = 0; i < dialogs.Length; i++) if (dialogs[i].speakerHandle) {
			BumpSpeak	bspk	= dialogs[i].speakerHandle.GetComponent<BumpSpeak>();
			if (bspk) bspk.ResetExternalWaitTime();
		}
	}
	
	/// <summary>
	/// Stops playback when disabled and releases the camera if this dialog held it.
	/// </summary>
	private void OnDisable () {
		currentLine	= -1;
		if (_cameraLock) {
			CameraFollowing.GetInstance().ResetTemporaryTarget();
			_cameraLock	= false;
		}
	}
	
	private void Update () {
		
		// While a menu is open and playWhileInMenu is off, pushes both deadlines forward by the
		// frame time so the paused span does not count.
		if (!playWhileInMenu && MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(null)) {
			nextLineTime	+= Time.deltaTime;
			pendMinTime		+= Time.deltaTime;
			return;
		}
		
		// Idle branch: runs the end handling once the lines are done, then stops.
		if (currentLine < 0 || currentLine >= dialogs.Length) {
			if (_cameraLock && !DialogMgr.GetInstance().GetIsDialogOpen(null)) {
				CameraFollowing.GetInstance().ResetTemporaryTarget();
				_cameraLock	= false;
				// Interrupt mode fires the end trigger here, once the last box has closed and the
				// camera is released.
				if (useInterrupt && endTriggerObject) TriggerHandler.FireTrigger(endTriggerObject, "OnTrigger", true, true);
			}
			// Deferred end trigger for timed mode: waits until the last line's time has passed and
			// no dialog is open.
			if (endTriggerPending && Time.time > pendMinTime && !DialogMgr.GetInstance().GetIsDialogOpen(null)) {
				if (!useInterrupt && endTriggerObject) TriggerHandler.FireTrigger(endTriggerObject, "OnTrigger", true, true);
				endTriggerPending	= false;
				pendMinTime	= -1;
			}
			return;
		}
		
		if (useInterrupt) {
			if (DialogMgr.GetInstance().GetIsDialogOpen(null)) return;
			if (Time.time < lastAdvance + 0.1f) return;
		} else if (Time.time < nextLineTime) return;
		
		string	charName	= string.Empty;
		
		// An empty charName shows no speaker prefix; otherwise it becomes "Name: ".
		if (dialogs[currentLine].charName != string.Empty) charName	= dialogs[currentLine].charName + ": ";
		
		if (dialogs[currentLine].triggerOnThis) TriggerHandler.FireTrigger(dialogs[currentLine].triggerOnThis, "OnTrigger", true, true);
		
		
		if (DialogMgr.GetInstance()) {
			string	textLine	= dialogs[currentLine].line;
			string	code		= string.Empty;
			JournalMgr.GetInstance().RegisterLine(charName, textLine, code);
			DialogMgr.DialogData	dat	= new DialogMgr.DialogData(dialogs[currentLine].charAvatar, charName, textLine, code, dialogs[currentLine].speakerHandle, true);
			dat.disableSkipping	= disableSkipping;
			if (useInterrupt) dat.isIndefinite	= true;
			DialogMgr.GetInstance().AddToQueue(dat, false);
			// In interrupt mode the finite duration is replaced by infinity, which IsPlaying reads
			// as waiting for the box to close.
			nextLineTime	= Time.time + dat.GetDuration(true);
			if (useInterrupt) nextLineTime	= float.PositiveInfinity;
		}

		
		if (dialogs[currentLine].speakerHandle) {
			BumpSpeak	bspk	= dialogs[currentLine].speakerHandle.GetComponent<BumpSpeak>();
			// Holds the speaker's BumpSpeak until this line's end time.
			if (bspk) bspk.ExternalWaitTime	= nextLineTime;
		}
		
		// In interrupt mode the previous speaker's wait is cleared, since its box has already
		// closed.
		if (currentLine > 0 && useInterrupt) {
			GameObject speakerHandle	= dialogs[currentLine-1].speakerHandle;
			if (speakerHandle) {
				BumpSpeak	bspk2	= speakerHandle.GetComponent<BumpSpeak>();
				if (bspk2) bspk2.ResetExternalWaitTime();
			}
		}
		
		if (useInterrupt && dialogs[currentLine].speakerHandle) {
			// Points the camera at the current speaker for 60 seconds. It is released in the idle
			// branch once the box closes after the last line, or in OnDisable.
			CameraFollowing.GetInstance().SetTargetFor(dialogs[currentLine].speakerHandle.transform, 60f);
			_cameraLock	= true;
		}
		
		currentLine++;
		lastAdvance	= Time.time;
		
		// With three lines, currentLine reaches 3 here. Timed mode then fires the end trigger now
		// or defers it to pendMinTime; interrupt mode leaves it to the idle branch.
		if (currentLine >= dialogs.Length) {
			if (endTriggerObject && !useInterrupt) {
				if (endTriggerAfterLastDialog) {
					endTriggerPending	= true;
					pendMinTime	= nextLineTime;
				} else {
					if (endTriggerObject) TriggerHandler.FireTrigger(endTriggerObject, "OnTrigger", true, true);
				}
			}
			ResetWaits();
		}
		
	}
}
