/*
 * Drives the priest enemy: Update picks a target point, asks Pathfinding for the next waypoint,
 * and stores a direction and speed that FixedUpdate applies to the Rigidbody2D. The priest chases
 * a distant player, backs off from a near one, flees to the node farthest from the player while
 * the cross is active, and heads to any override target. Stuns freeze it, throws push it, and
 * close range fires notes.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;

using Rewired;

public class PriestAI : MonoBehaviour
{
	NpcAnimationMgr _animMan;
	NpcAnimationMgr CurrentAnimator
	{
		get
		{
			if(!_animMan)
				_animMan = GetComponent<NpcAnimationMgr>();
			return _animMan;
		}
	}
	
	public int staggerSustainsLeft = 5;
	
	public GameObject droppableCross;
	
	public delegate void OverrideTargetReached();
	
	Transform overrideTarget = null;
	OverrideTargetReached overrideReachedCallback = null;
	/// <summary>
	/// The target stays set after it is reached and only the callback is cleared, so the priest
	/// re-stuns every second while it stands there.
	/// </summary>
	public void SetOverride(Transform trg, OverrideTargetReached cb)
	{
		overrideTarget = trg;
		overrideReachedCallback = cb;
	}
	
	GameObject lucius;
	public float speed = 2;
	bool hasStaggerTarget;
	Vector3 staggerTarget;
	float staggerEnd = -1;
	float staggerSpeed = 1.0f;
	
	float stunEnd = -1;
	
	public void AddStun(float dur)
	{
		stunEnd = Time.time + dur;
	}
	
	/// <summary>
	/// Pushes the priest one unit along vec at speed |vec| for at most duration seconds; for
	/// example, Throw((3,4,0)) aims one unit toward (0.6,0.8) at 5 units per second.
	/// </summary>
	public void Throw(Vector3 vec, float duration = 0.5f)
	{
		hasStaggerTarget = true;
		staggerTarget = transform.position + vec.normalized;
		staggerEnd = Time.time + duration;
		staggerSpeed = vec.magnitude;
	}
	
    public void StaggerBack(Vector3 dir)
    {
        // The cross drops only when the count hits exactly zero. Further hits keep decrementing,
        // and the attack check in Update stops once the count reaches zero.
        staggerSustainsLeft--;
        AddStun(1);
        if (staggerSustainsLeft == 0)
        {
            droppableCross.SetActive(true);
            droppableCross.transform.position = transform.position;
        }

        NpcAnimationMgr aniMan = GetComponent<NpcAnimationMgr>();
        if (dir.x < 0)
        {
            aniMan.PlayOverrideOnce("fallLeft", delegate() { aniMan.ClearOverride(); });
        }
        else
        {
            aniMan.PlayOverrideOnce("fallRight", delegate() { aniMan.ClearOverride(); });
        }
    }
	
	Pathfinding pf;
	public GameObject Note;
	
	List<Vector3> pf_path;
	Vector3 pf_dest;
	
	public bool debugShotsFired = false;
	
	public static bool shotsFired = false;
	
	// Use this for initialization
	void Start ()
	{
		lucius = GameObject.FindGameObjectWithTag("Player");
		pf = GetComponent<Pathfinding>();
		
		if (SavingManager.GetInstance())
		{
			SavingManager.GetInstance().OnLoaded += delegate()
			{
				GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			};
			SavingManager.GetInstance().OnLoaded += ResetLucius;
		}
    }
	
	public void ResetLucius()
	{
		lucius.GetComponentInChildren<SpriteRenderer>().color = Color.white;
	}
	
	void Update ()
	{
		debugShotsFired = shotsFired;
		// Cleared first, so a frozen menu or fullscreen message leaves FixedUpdate with nothing to
		// move.
		MoveDirectionByProxy(Vector3.zero, 0);
		if(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze)) return;
		if(MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf) return;
		
		// Prevent flashes of movement when right after staggering.
		GetComponent<Rigidbody2D>().isKinematic = !hasStaggerTarget;
		
		if(Time.time < stunEnd)
		{
			GetComponent<Rigidbody2D>().velocity =  Vector3.zero;
		}
		else
		{
			Vector3 targPos = transform.position;
			if((transform.position - lucius.transform.position).magnitude > 3f)
			{
				targPos = lucius.transform.position;
			}
			else
			{
				// 8/4 is integer division giving 2, so the target mirrors the player at twice the
				// distance: priest (0,0) and player (2,0) give (-4,0).
				targPos = transform.position - 8/4 * (lucius.transform.position - transform.position);
			}
			
            // While the droppable cross is in the scene, the priest runs away from you.
            if(droppableCross && droppableCross.activeInHierarchy)
            {
                // The way this works is, we get the nodes-array off the pathfinding, then we just
                // compare which of the nodes has the longest distance to lucius.
                Vector3[] nodes = pf.navPointContainer.points;
                float furthestAway = float.NegativeInfinity;
                for(int i = 0; i < nodes.Length; i++)
                {
                    float furDist = (Movement.GetInstance().transform.position - nodes[i]).magnitude;
                    if(furDist > furthestAway)
                    {
                        furthestAway = furDist;
                        targPos = nodes[i];
                    }
                }
            }
			
			if(overrideTarget)
			{
				targPos = overrideTarget.position;
				if((transform.position - overrideTarget.position).magnitude < 0.3f)
				{
					AddStun(1);
					if(overrideReachedCallback != null)
						overrideReachedCallback();
					overrideReachedCallback = null;
				}
			}
			
			Vector3 navVec = pf.NavigateTowards(targPos);
			
			// A stagger replaces the navigation result. It ends on timeout or within 0.2 units of
			// its target, and the latter adds a half-second stun.
			if(hasStaggerTarget)
				navVec = staggerTarget;
				
			
			if(Time.time > staggerEnd)
				hasStaggerTarget = false;
			
			if((transform.position - staggerTarget).magnitude < 0.2f && hasStaggerTarget)
			{
				hasStaggerTarget = false;
				AddStun(0.5f);
			}
			
			float mySpeed = hasStaggerTarget ? staggerSpeed : speed;
			Vector3 dir = (navVec - (transform.position));
			MoveDirectionByProxy(dir, mySpeed);
			
			// Each attack also stuns for 4 seconds, which spaces out attacks while the player
			// stays within 3.5 units.
			if(staggerSustainsLeft > 0)
			{
				if((lucius.transform.position - transform.position).magnitude < 3.5f
				&& !overrideTarget)
				{
					Attack();
					AddStun(4);
				}
			}
		}
	}
	
	/// <summary>
	/// Skipped while staggered or falling, so a hit interrupts the shot. The note starts 0.4 units
	/// above the priest and is aimed at the player.
	/// </summary>
	public void SpawnNote()
	{
		if(hasStaggerTarget)
			return;
		
    	if(CurrentAnimator)
    	{
    		switch(CurrentAnimator.asys.GetCurrentAnimationName())
    		{
    		case "fallLeft": case "fallRight":
        		return;
    		}
    	}
    		
        GameObject createdNote = Instantiate(Note, transform.position + new Vector3(0, 0.4f, 0), Quaternion.identity);
        // Set up the destination for the note
        createdNote.GetComponent<NoteProjectileMovement>().target = Movement.GetInstance().transform;
        createdNote.GetComponent<NoteProjectileMovement>().ripple = 0.25f;
	}
	
	/// <summary>
	/// Repaths through PlayerPathfinder when the target changes, at most every 0.1 seconds. It
	/// drops the first waypoint once within speed+0.1 units, returns the target when the path runs
	/// out, and returns its own position when no path exists.
	/// </summary>
	Vector3 GetPathfindVector(Vector3 targetPos, float speed)
	{
		if(targetPos != pf_dest && Time.time > canSet)
		{
			canSet = Time.time + 0.1f;
			pf_path = PlayerPathfinder.GetInstance().EasyGenPath(transform.position, targetPos);
			pf_dest = targetPos;
		}
		if(pf_path == null || pf_path.Count == 0) return transform.position;
		if((transform.position - pf_path[0]).magnitude <= speed+0.1f)
			pf_path.RemoveAt(0);
		if(pf_path.Count == 0) return targetPos;
		return pf_path[0];
	}
	
	float canSet = 0;
	
	Vector3 _proxyMoveDirection = Vector3.zero;
	float _proxyMaxStep = 0;
	
	void MoveDirectionByProxy(Vector3 dir, float maxStep)
	{
		_proxyMoveDirection = dir;
		_proxyMaxStep = maxStep;
	}
	
	void FixedUpdate()
	{
		// The step is capped at the remaining distance so it never overshoots: speed 2 with a 0.02
		// fixed step moves 0.04, but a target 0.01 away moves only 0.01.
		Vector3 diff = _proxyMoveDirection.normalized * Mathf.Min(_proxyMaxStep * Time.fixedDeltaTime, _proxyMoveDirection.magnitude);
		GetComponent<Rigidbody2D>().MovePosition(transform.position + diff);
	}
	
	public void Attack()
	{
		shotsFired = true;
		Invoke("SpawnNote", 0);
	    NpcAnimationMgr aniMan = GetComponent<NpcAnimationMgr>();
        if (aniMan)
        {
            Vector3 attackVec = (lucius.transform.position - transform.position).normalized;
            string aniName = string.Empty;
            // When the player is mostly above or below (|x| ≤ 0.5), aniName stays empty, which
            // NpcAnimationMgr treats as no override, so the walk animation keeps playing.
            if (attackVec.x < -0.5f)
            {
                aniName = "attackLeft";
            }
            else if (attackVec.x > 0.5f)
            {
                aniName = "attack";
            }
            aniMan.PlayOverrideOnce(aniName, delegate() { aniMan.ClearOverride(); });
        }
	}
}
