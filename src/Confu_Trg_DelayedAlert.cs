using UnityEngine; // for all the Unity functions we need
using System;

/// <summary>
/// Represents a confusion target that triggers the other confusion targets when its alert button has been registered
/// </summary>
[RequireComponent(typeof(SavingInstance_DelayedAlertState))]
public class Confu_Trg_DelayedAlert : Confusion_Trg_Base {
	private static bool _healthBarActive = false; // whether or not the alert health bar is currently active

	public Texture2D alertIndicator; // the texture used to indicate an alert
	private Route rt;
	private Telekinesis _curTK; // the current players telekinesis power
	private GameObject _alertIndicatorGO; // the currently active alert indicator

	private float stunDuration = 2f; // how long to stun the enemy after an alert

	private float _afterStunTimer = -1; // the timer for how long the effects of a mind wipe should last

	private GameObject _afterStunIndicator; // the memory wiped indicator spawned when a memory wipe occurs

	/// <summary>
	/// Portion of the cameras time-to-bust left.
	/// 
	/// Used to update the healthbar activated by alert state.
	/// </summary>
	private static float _healthBarMinTime;

	/// <summary>
	/// Flag that indicates whether or not the memory erase power may be used on this target.
	/// </summary>
	public bool allowMemoryErase = true;

	/// <summary>
	/// Whether or not the memory wiped indicator is showing. Setting it to false removes the indicator.
	/// </summary>
	public bool IsConfused { get { return _afterStunIndicator; } set { if (!value && _afterStunIndicator) Destroy(_afterStunIndicator); } }

	/// <summary>
	/// Clears the alert. Terminates the countdown but keeps illustrator running (its still 
	/// detecting, just not BUST).
	/// </summary>
	public void ClearAlert () {
		_running = false;
		SetMinAlertTimeActive (false);
		SpotOnSight sos = GetComponent<SpotOnSight> ();
		if (sos)
		{
			// Same timer as a wipe, so the memory-wiped indicator times out on the same schedule.
			_afterStunTimer = sos.DetectGap - stunDuration;
		}
		if (CameraFollowing.GetInstance ())
		{
			CameraFollowing.GetInstance ().ResetTemporaryTarget ();
		}
	}
	
	/// <summary>
	/// Interact with specified master (confusion power). This is what gets called by the confusion power when its triggered on its
	/// target
	/// </summary>
	/// <param name="master">The confusion power</param>
	public override void Interact(Confusion master) {
		if (!allowMemoryErase) return; // ignore if the memory erase is not allowed
        AudioMgr.GetInstance().HaltSound("detect"); // force the S.P.O.T.T.E.D sound effect off
		InGameMusicSys.GetInstance().isMuted = false; // cancel music mute
		// Clearing the running flag directly, rather than through alert, skips the spotting stat
		// and the detect sound.
		_running = false; // stop the chase
		SetMinAlertTimeActive(false); // remove the visual alert for global BUST

        if (_afterStunIndicator) Destroy(_afterStunIndicator); // remove any existing after stun indicator

		_afterStunIndicator = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.MindWipedIndicator); // spawn a memory wiped indicator
		SpotOnSight sos = GetComponent<SpotOnSight>(); // get our spotted script
		if (sos) {
			// The stun lasts the detect gap less the two-second stun duration; when the gap is
			// under two seconds this is negative and the indicator is not timed out by Update.
			_afterStunTimer = sos.DetectGap - stunDuration; // set our after stun timer to how long the gap time is so they cant get detected
			sos.IsAlertBasedMusicMute = false; // unmute the in game music (just in case its muted and GameOverMgr.GetInstance().gameOverTriggered somehow stays false)
		}
		Route r = GetComponent<Route>(); // grab the route script
		if (r) {
			r.AddStun(_afterStunTimer); // add the stun
		}
		if (CameraFollowing.GetInstance()) {
			CameraFollowing.GetInstance().ResetTemporaryTarget(); // reset temporary target if present
		}
	}

	/*
	 * This scripts secondary functionality is the Confu_Trg_DelayedAlert. It handles coordinating
	 * confusion trigger indicators in reaction to double-spotted alerts.
	 * 
	 * Usage: Confusion-type triggers (animals, for example) can make the holding entity register a double-spot, resulting
	 * in the illustrator immediately going to alert, and the double-spot parent calling the PrimeAlert() function upon itself
	 * entering its own alert state. The prime sets up the each holder for a full alert-post-double spot status which will then
	 * trigger the confusion actions (start indicators, start alert count, attack player when count reaches zero).
	 */
	public void PrimeAlert(DialogOverTime dot, string detectionLine=""){ // called by the chaser to set up this illustrator for active indication
		// After game over no new alert may start, or the countdown would run again.
		if(GameOverMgr.GetInstance().gameOverTriggered) return; // ignore if game over is past
		InGameMusicSys.GetInstance().isMuted = true; // kill music while waiting for post-double spot alert
		alert = true; // activate alert flag
		if(dot && detectionLine.Length > 0){ // ensure all the parts are there
			// use an invoke delay to give a chance to see the guard approaching with his legs going fast
			_def_dot = dot;
			_def_detLine = detectionLine;
			// Deferred so the line shows a second after the alert begins; the dialog and line are
			// kept in fields for the invoked method.
			Invoke("deferred_AlertDialog", 1f); // call the quote with a small delay to simulate a character saying something after they notice something
		}else{
			Debug.Log("Couldn't prime detection line dialog since DialogOverTime or detection line wasn't given."); // warn and ignore emptiness otherwise
		}
	}

	[NonSerialized]
	public float _start; // the time since the start of the alert
	[NonSerialized]
	public bool _running; // whether or not the script is in confusion mode

	private DialogOverTime _def_dot = null;
	private string _def_detLine = "";

	public bool alert {
		get {
			return _running;
		}
		set {
			// Only a false-to-true change restarts the countdown and counts a spotting, so setting
			// alert again while running neither resets the clock nor adds to the stat.
			if (!_running && value) {
				_start = CameraFollowing.DefaultAlertBustTime;
				if (JournalMgr.GetInstance()) JournalMgr.GetInstance().stats.AddSpotting();
				if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("detect", false, 1f);
			}
			_running = value;
		}
	}

	void deferred_AlertDialog(){ // called after invoking the dialog over time a few seconds later
		_def_dot.Arm(_def_detLine);
	}

	//called when the script is first enabled
	void Start(){
		rt = GetComponent<Route>();
		// After loading a save the shared health bar is hidden, since no alert carries over.
		if (SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded += delegate() {
			SetMinAlertTimeActive(false);
		};
	}

	/// <summary>
	/// Gets the current Telekinesis component on the player
	/// </summary>
	/// <value>Telekinesis instance</value>
	private Telekinesis CurrentTK {
		get {
			if (!_curTK && Movement.GetInstance()) {
				_curTK = Movement.GetInstance().GetComponent<Telekinesis>();
			}
			return _curTK;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (alert && MessageMgr.GetInstance() && MessageMgr.GetInstance().msgHostFullscreenIcon) {
			MessageMgr.GetInstance().msgHostFullscreenIcon.gameObject.SetActive(false);
		}
		if (_afterStunTimer > 0) {
			_afterStunTimer -= Time.deltaTime;
			// The indicator goes once the timer crosses below zero; a timer that starts at or
			// below zero never enters this branch.
			if (_afterStunTimer < 0) {
				if (_afterStunIndicator) { Destroy(_afterStunIndicator); }
				_afterStunIndicator = null;
			}
		}

		//stop alert when game over
		if (GameOverMgr.GetInstance() && GameOverMgr.GetInstance().gameOverTriggered) { _running = false; }

		// if its running
		if (_running) {
			SetMinAlertTimeActive(true);
			// The shared bar keeps the smallest remaining time, so with several guards alerted it
			// shows the one closest to game over.
			MinimumAlertTime = _start;
			// Resetting the telekinesis timer every frame keeps that power from timing out during
			// the chase.
			if (CurrentTK) CurrentTK.ResetTimer(); // keep the telekinsis on for longer than usual while we're chasing
			if (!CameraFollowing.GetInstance().HasTemporaryTarget) CameraFollowing.GetInstance().SetTargetFor(this.transform, CameraFollowing.DefaultAlertBustTime);
			// The guard is stunned again each frame while the countdown runs.
			if (rt) rt.AddStun(stunDuration);
			
			// if the detected indicator hasn't been created, create it
			if (!_alertIndicatorGO) {
				if (PlayerConfusionPower.allowed && !MenuMgr.AndroidTV) {
					_alertIndicatorGO = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.AndroidAlertIndicator); // the player can erase memories and isn't on an Android TV
				} else {
					// otherwise spawn the just plain indicator
					_alertIndicatorGO = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.AlertIndicator);
				}
			}
			
			// The countdown pauses while a menu is open; with no menu stack present it never
			// counts down.
			if (MenuStacking.GetInstance() && !MenuStacking.GetInstance().IsMenuOpen()) {
				// keep the timer running
				_start -= Time.deltaTime;
			}
			// Reaching zero ends the game; the alert is then stopped so this runs only once.
			if (_start <= 0) {
				if (GameOverMgr.GetInstance()) GameOverMgr.GetInstance().gameOverTriggered = true;
				SpotOnSight sos = GetComponent<SpotOnSight>(); // unmute music at game over (odd bug with tutorial screen only)
				if (sos) { sos.IsAlertBasedMusicMute = false; InGameMusicSys.GetInstance().isMuted = false; }
				SetMinAlertTimeActive(false); // kill healthbar on game over

				// stop the alert now that the game is over
				_running = false;
			}
		}
		
		// destroy the detected indicator when no longer running
		if (!_running && _alertIndicatorGO) {
			Destroy(_alertIndicatorGO);
		}
	}

	#region health bar stuff

	/// <summary>
	/// Indicates the closest BUST the player has waited for. This is tracked per alert so that as the player closes
	/// in on BUST, the healthbar rockets up to reflect charging amount.
	/// </summary>
	private static float MinimumAlertTime {
		get { return _healthBarMinTime; }
		set{
			// Min against the stored value makes the bar only fall during an alert; activation
			// resets it to infinity so the first value is taken as is.
			_healthBarMinTime = Mathf.Min(_healthBarMinTime, value);
			if(_healthBarActive && HealthBarSys.GetInstance()){
				// normalize to healthbar's domain [0, maxHealth]
				HealthBarSys.GetInstance().Health = _healthBarMinTime / CameraFollowing.DefaultAlertBustTime
					* HealthBarSys.GetInstance().maxHealth;
			}
		}
	}

	/// <summary>
	/// Returns the Confusion script on the player. Used to determine when to allow the BUST healthbar to appear.
	/// BUST healthbar can't appear unless the player has mind wipe unlocked.
	/// </summary>
	private static Confusion PlayerConfusionPower {
		get {
			if(!_confu)
				_confu = Movement.GetInstance().GetComponent<Confusion>();
			return _confu;
		}
	}

	private static Confusion _confu;

	/// <summary>
	/// Sets the minimum alert time active.
	/// </summary>
	/// <param name="activ">Whether or not to make healthbar visible and current time += to its puddle</param>
	private static void SetMinAlertTimeActive(bool activ){
		// Without the memory erase power allowed, the alert bar never shows.
		if (!PlayerConfusionPower.allowed) activ = false;
		// Repeat calls with the same state do nothing, which keeps the every-frame call in Update
		// from resetting the minimum.
		if(_healthBarActive == activ) return; // allow repeat calls
		_healthBarActive = activ;
		_healthBarMinTime = float.PositiveInfinity;
		if(HealthBarSys.GetInstance()) {
			HealthBarSys.GetInstance().SetVisible(activ);
			if(activ)
				HealthBarSys.GetInstance().SetBarType(HealthBarSys.BarType.Purple);
			else
				HealthBarSys.GetInstance().SetBarType(HealthBarSys.BarType.Normal);
       	}
    }
    /// <summary>
	/// Are any of the active alerted.
	/// </summary>
    public static bool AreAnyAlerted() {
        // Scans the whole scene on each call, so it is costly to run every frame.
        Confu_Trg_DelayedAlert[] trgs = UnityEngine.Object.FindObjectsOfType<Confu_Trg_DelayedAlert>();
        for (int i = 0; i < trgs.Length; i++) {
            if (trgs[i].alert) {
                return true;
            }
        }
        return false;
    }
    #endregion
}
