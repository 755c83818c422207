/*
 * Lets the player steer a telekinetically held object. Interact stores the Telekinesis master,
 * sets an unlimited stop time and records the current position as basePosition. Each Update reads
 * the move buttons and, except on Android TV, adds a pull toward the target set by setTarget. It
 * moves basePosition unless a 2D raycast hits the layer mask or the new point is not visible in
 * the room, and draws the object with a small lift and sideways wobble. Cancel zeroes the stop
 * time, so the next Update calls Cleanup, which releases the master and puts the object back at
 * basePosition.
 */
using UnityEngine;

public class Tel_Target_Levitate : Tel_Target_Base
{
	public Vector3 movVec {get;private set;}

	private float timeToStop;
	private Telekinesis master;

	public float levitateDuration = 5.0f;
	public float speed = 3.0f;
	public float radius = 0.2f;
	IndependentActivator indAct;
	public bool fireTrigger;
	public LayerMask layerMask = 1;

	void OnDrawGizmos()
	{
		if(movVec.magnitude>0)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawRay(transform.position, movVec*(speed*Time.deltaTime + radius));
		}

	}


	private Vector3 basePosition;

	public bool TelekinesisMaster
	{
		get{return master != null;}
	}

	public override void Interact( Telekinesis m )
	{
		// Infinity keeps timeToStop > Time.time true until Cancel sets it to 0.
		timeToStop = float.PositiveInfinity;
		
		master = m;

		if(fireTrigger)
		{
			TriggerHandler.FireTrigger(gameObject,"OnTrigger",true, true);
		}

		basePosition = transform.position;
		targetPos = basePosition;
	}

	public override void Cancel()
	{
		RefreshConnectionToTheWorld();
		
		timeToStop = 0.0f;
	}

	void RefreshConnectionToTheWorld()
	{
		if(indAct)
		{
			indAct.CheckActivationStatus();
		}
	}

	Transform cache_fl = null;

	void Start()
	{
		indAct = GetComponent<IndependentActivator>();
	}

	ActivationTrigger[] cache_actTrigs = null;

	
	protected Vector3 targetPos;
	public void setTarget(Vector3 target)
	{
		targetPos = target;
		// The target keeps basePosition's z so the pull stays in the 2D plane.
		targetPos.z = basePosition.z;
	}

	public override void Update()
	{
		base.Update();
		
		// While these managers are missing or a world-freezing menu is open, the object holds its
		// place and stays held.
		if(MenuStacking.GetInstance()==null || InputManager.GetInstance()==null){ return; }
		if(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze)){ return; }
		
		if(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.Journal))
		{
			Cancel();//Ending telekinesis if journal is opened. This way we can keep the player from being able to open journal while levitating an item.
			return;
		}
		
		if(InputManager.GetInstance().GetButtonUp("Telekinesis"))
		{
			Cancel();
		}
		
		if(timeToStop > Time.time)
		{
			Vector3 keyInput = new Vector3(0,0,0);
			if(InputManager.GetInstance().GetButton("Move Right")){ keyInput.x++;}
			if(InputManager.GetInstance().GetButton("Move Left")){ keyInput.x--;}
			if(InputManager.GetInstance().GetButton("Move Up")){ keyInput.y++;}
			if(InputManager.GetInstance().GetButton("Move Down")){ keyInput.y--;}
			movVec = keyInput;
			if(!MenuMgr.AndroidTV)
			{
				Vector3 diff = targetPos - transform.position;
				// The pull is capped at length 2: a target 5 units away adds length 2, while one
				// 0.5 away adds 0.5.
				movVec += diff.normalized*Mathf.Min(diff.magnitude, 2);
			}
			
			//Movement toward next position
			
			if(Physics2D.Raycast(basePosition, movVec, speed*Time.deltaTime+radius, layerMask))
			{
				movVec=Vector3.zero;
				return;//You can't go there
			}
			
			if(!StaticRoomBinding.GetInstance().CheckIfVisible(basePosition+movVec*speed*Time.deltaTime))
			{
				movVec=Vector3.zero;
				return;//You can't go there
			}
			
			basePosition+=movVec*speed*Time.deltaTime;
			
			
			float yLevitation = 0.1f;
			float xWavey = 0.05f;
			float xWaveFreq = 5.0f;

			// The drawn position sits 0.1 above basePosition and sways ±0.05 in x at 5 radians per
			// second.
			transform.position = (basePosition + Vector3.up*yLevitation + Vector3.right*Mathf.Sin(Time.time*xWaveFreq)*xWavey);
			if(movVec.magnitude>0)
			{
				RefreshConnectionToTheWorld();
			
				if(JournalMgr.GetInstance())
				{
					// Only frames with movement add to the telekinesis distance statistic.
					JournalMgr.GetInstance().stats.AddTelekinesisDistance(movVec.magnitude*speed*Time.deltaTime);
				}
			}
		}
		else
		{
			// Runs on every frame after stopping, but acts only while a master is still set.
			Cleanup();
		}
	}

	public bool HasMaster
	{
		get{return master != null;}
	}

	public void Cleanup()
	{
		if(master != null)
		{
			master.ClearTarget();
			master = null;

			// Returning to basePosition drops the lift and wobble offsets.
			transform.position = basePosition;
		}
	}
}
