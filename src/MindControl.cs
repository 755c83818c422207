using UnityEngine; // for all the Unity specific functions we need
using Rewired; // for handling mouse events

/// <summary>
/// Represents the mind control power done by the player. Implements its own mouse event functions that allow the player
/// to drag and drop certain things.
/// </summary>
public class MindControl : Power_Base {
	
	private GameObject destination = null;
	private MindCon_Trg_Base potential = null;
	private MindCon_Trg_Base source = null;
	
	private float powerFxTime = 0f;
	private float powerDragFxTime = 0f; // how long since a power fx for mind control was spawned
	
	private RectTransform rootCanvasRect;
	
	public float powerDrain = 60f;
    
    public RectTransform ui_hook_targetIcon;

   	private float mcStartTime = Mathf.Infinity; // when the mind control will start
    private float mcDuration = 1.0f; // how long the mind control will last	
	
	/// <summary>
	/// Confirms the specified req GameObject
	/// </summary>
	/// <param name="req">A GameObject</param>
	public bool Confirm(GameObject req)
	{
		// Reference equality, so a null destination confirms against a null required object.
		return (destination == req);
	}

	public bool IsPendingForDest() {
		return source != null;
	}

	public static bool CurrentlyHasSource() {
		if (Movement.GetInstance()) {
			MindControl mindControl = Movement.GetInstance().GetComponent<MindControl>();
			if (mindControl) return mindControl.IsPendingForDest();
		}
		return false;
	}

	// called when the script is first enabled
	void Start(){
		ui_hook_targetIcon.gameObject.SetActive(false); // ensure the target icon is off from the start
		SavingManager.GetInstance().OnLoaded += delegate(){
			this.destination = null;
			this.source = null;
		};
	}

	/*
	* Hotfix 1.03
	*/
	// keep a record of the indicator
	private GameObject _NPCindicator;
	public GameObject NPCindicator {
		get{
			return _NPCindicator;
		}
		set{
			if(_NPCindicator != null)
				GameObject.Destroy(_NPCindicator);
			_NPCindicator = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether <see cref="MindControl"/> power active.
	/// </summary>
	/// <value><c>true</c> if power active; otherwise, <c>false</c>.</value>
	public override bool powerActive {
		get {
			return base.powerActive;
		}
		protected set {
            base.powerActive = value;
			if(!powerActive){
				potential = null;
				source = null;
                destination = null;
                // Setting the indicator to null destroys the one spawned earlier through its
                // setter.
                NPCindicator = null; // its important to remember to remove it when the power is turned off too
                mcStartTime = Mathf.Infinity; 
                HealthBarSys.GetInstance().SetVisible(false);
                HealthBarSys.GetInstance().SetBarType(HealthBarSys.BarType.Normal);
            }
		}
	}

	public override bool IsPowerUsableToTarget () {
		if (!TargetingMgr.GetInstance()) return false;
		GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
		if (!target) return false;
		MindCon_Trg_Base mct = target.GetComponent<MindCon_Trg_Base>();
		if (!mct) return false;
		return mct.GetWeakMind();
	}

	public void Held(Vector3 mousePos){
		// A finite start time means a weak-minded target is being held and charging.
		if(potential && mcStartTime < Mathf.Infinity) {
			// subtract energy
			PowerMgr pmgr = PowerMgr.GetInstance();
            // With a drain of 60 per second, a one-second hold costs 60 mana.
            pmgr.mana -= powerDrain * Time.deltaTime;
			// force power off if out of energy
			if (pmgr.mana <= 1) {
				PowerOff();
			}
			
			if (powerDragFxTime > 0.50f) { 
				powerDragFxTime = 0f;
				hudIconSpawner.GetInstance().Spawn(potential.transform, hudIconSpawner.SpawnType.PowerMindControlTouchVictimFx); 
			}
			
			// Fills the bar from empty to full over the duration; half a second into a one-second
			// hold gives half of maxHealth.
			HealthBarSys.GetInstance().Health = (1f - (mcStartTime + mcDuration - Time.time)/mcDuration) * HealthBarSys.GetInstance().maxHealth;
			// Once held for the full duration the target becomes the source; the start time goes
			// back to infinity so this does not run again.
			if (Time.time > (mcStartTime + mcDuration)) {
				source = potential;
				mcStartTime = float.PositiveInfinity;
				
				NPCindicator = hudIconSpawner.GetInstance().Spawn(source.transform, hudIconSpawner.SpawnType.MindControlledIndicator);
				if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("mindcontrol1", false, 1f);
			}
		}
	}
	
	public void Begin(GameObject target) {
		// First touch picks a potential target; a touch once a source is held picks the
		// destination.
		if (!source && !potential) {
			TargetingMgr.GetInstance().SetTarget(target);
			potential = target.GetComponent<MindCon_Trg_Base>();
			if (potential) {
				if (potential.GetWeakMind()) {
					mcStartTime = Time.time;
					HealthBarSys.GetInstance().SetVisible(true);
					HealthBarSys.GetInstance().SetBarType(HealthBarSys.BarType.Purple);
				} else {
					if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
					if (MessageMgr.GetInstance()) MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID0660"), MessageMgr.MessageType.System));
				}
			} else {
				if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
				if (target.GetComponent<Route>() && MessageMgr.GetInstance()) {
					MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID0660"), MessageMgr.MessageType.System));
				}
			}
		} else if (source && !destination) {
			DispatchPowerUseEvent();
			destination = target;
			// The destination must be the source's required object; otherwise the destination is
			// cleared and another touch is allowed.
			if (Confirm(source.requiredDestinationObject)){
				source.Interact(this);
				hudIconSpawner.GetInstance().Spawn(target.transform, hudIconSpawner.SpawnType.PowerMindControlTouchTargetFx);
				NPCindicator = null;
				powerActive = false;
				
				if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("mindcontrol2", false, 1f);
			} else {
				// Touching the controlled character again only plays feedback.
				if (target == source.gameObject) {
					hudIconSpawner.GetInstance().Spawn(target.transform, hudIconSpawner.SpawnType.PowerMindControlTouchVictimFx);
					if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("mindcontrol1", false, 1f);
				} else {
					if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
				}
				destination = null;
			}
		}
	}
	
	public void End() {
		potential = null;
		mcStartTime = Mathf.Infinity; // a charge let go before it completes does not carry over
		// Releasing with no controlled source after a destination was chosen turns the power off.
		if (!source && destination) {
			powerActive = false;
		}
	}

	// Update is called once per frame
	void Update () {
        // Android TV path
        if (MenuMgr.AndroidTV) {
            UpdatePC();
            return;
        }
		powerFxTime += Time.deltaTime;
		powerDragFxTime += Time.deltaTime;
		if (powerActive) {
            
			if (!potential) {
				HealthBarSys.GetInstance().SetVisible(false);
				HealthBarSys.GetInstance().SetBarType(HealthBarSys.BarType.Normal);
			}
			// Effects spawn twice as often while a target is held, and never with empty mana.
			if (powerFxTime > (source||potential ? 0.50f : 1f) && PowerMgr.GetInstance().mana > 0f) {
				powerFxTime = 0f;
				hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.PowerMindControl);
			}
			if (source && !destination) {
				Route route = source.GetComponent<Route>();
				if (route) {
					// A controlled character that leaves view is released; while held it is
					// stunned so it stays in place.
					if (false == route.GetVisible()) {
						source = null;
                        ui_hook_targetIcon.gameObject.SetActive(false);
					}
					route.AddStun(1f);
				} else {
					source = null;
                    ui_hook_targetIcon.gameObject.SetActive(false);
				}
			}
		}
	}

    // button driven power handling, used on Android TV
    private void UpdatePC() {

        // handle setting target icon off
        if(!source && NPCindicator){
            NPCindicator = null;
            ui_hook_targetIcon.gameObject.SetActive(false);
        }

        // remove source when out of range
        if (source) {
            Route route = source.GetComponent<Route>();
            if (route) {
                if (false == route.GetVisible()) {
                    source = null;
                    ui_hook_targetIcon.gameObject.SetActive(false);
                }
                route.AddStun(1f);
            } else {
                source = null;
                ui_hook_targetIcon.gameObject.SetActive(false);
            }
        }

        // stop trying to control npcs destroyed from underneath you
        if (destination && !destination.activeInHierarchy) { source = null; ui_hook_targetIcon.gameObject.SetActive(false); }

        // allow input control
        if (!GetIsAllowed()) return;

        // read the button input
        if (InputManager.GetInstance() && InputManager.GetInstance().GetButtonDown("Mind control")) {
            // With a source already held, the press goes on to choose a destination even if the
            // target is not mind-controllable.
            if (!source && !IsPowerUsableToTarget()) return;

            // Mana is paid on every accepted press, including destination picks and refusals.
            if (!DoManaCost()) return;
            
            // get the target
            MindCon_Trg_Base mindconb = GetFromTargeting<MindCon_Trg_Base>();
            if (!mindconb) {
                GameObject obj = GetFromTargeting();
                if (obj && obj.GetComponent<Route>()) {
                    if (MessageMgr.GetInstance()) MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID0660"), MessageMgr.MessageType.System));
                    DispatchPowerUseEvent();
                    if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
                }
            }
            
            //if both objects are valid and we're not already controlling the target
            if (mindconb && !source) {
                if(mindconb.GetWeakMind()){
                    source = mindconb;
                    destination = null;

                    hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.PowerMindControl);
                    DispatchPowerUseEvent();
                    
                    // figure out what indicator to use
                    NPCindicator = hudIconSpawner.GetInstance().Spawn(mindconb.transform, hudIconSpawner.SpawnType.MindControlledIndicator);

                    if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("mindcontrol1", false, 1f);
                }else{
                    // the target can't be mind-controlled
                    if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
                    if(MessageMgr.GetInstance()) MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID0660"), MessageMgr.MessageType.System));
                    
                    DispatchPowerUseEvent();
                }
            } else {
                GameObject obj = GetFromTargeting();
                if (obj) destination = obj;
                if (source) {
                    if (Confirm(source.requiredDestinationObject)){
                        source.Interact(this);
                        Route route = source.GetComponent<Route>();
                        if (route) route.AddStun(1f);

                        // spawn mind control fx
                        hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.PowerMindControl);
                        // The stat is counted once per target over repeated controls.
                        if (!source.calculatedForStat) { // don't calculate twice
                            source.calculatedForStat = true;
                            if (JournalMgr.GetInstance()) JournalMgr.GetInstance().stats.AddMindControl();
                        }
                        DispatchPowerUseEvent();
                        if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("mindcontrol2", false, 1f);
                    }else{
                        if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("invalid_action", false, 1f);
                    }
                    // Source and destination are cleared whether or not the destination matched,
                    // so a wrong pick needs a new control.
                    destination = null;
                    source = null;
                }

            }
            // The power is marked active after any accepted press; clearing happens only through
            // the setter.
            powerActive = true;
        }

        // handle target icon on or off
        ui_hook_targetIcon.gameObject.SetActive(source);

        // update the position of the target icon
        if(source){
            powerActive = true;
            
            Vector3 target_pos = source.transform.position;
            // The icon sits slightly above the character's position.
            target_pos += Vector3.up * 0.35f;
            Vector3 rtPos = Camera.main.WorldToViewportPoint(target_pos);
            
            if(!rootCanvasRect){
                // The root canvas is looked up by name once and cached; without it the icon is not
                // moved.
                Canvas root_canvas = GameObject.Find("ui_mainhud").GetComponent<Canvas>();
                if(root_canvas)
                    rootCanvasRect = (RectTransform)root_canvas.transform;
            }
            
            if(!rootCanvasRect)
                return;
            
            // Viewport coordinates run from 0 to 1, so scaling by the canvas size gives anchored
            // coordinates; 0.5 on a 1920 wide canvas is 960.
            rtPos.x *= rootCanvasRect.rect.width;
            rtPos.y *= rootCanvasRect.rect.height;
            
            ui_hook_targetIcon.anchoredPosition = rtPos;
        }
    }
}
