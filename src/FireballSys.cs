/*
 * Flies one fireball along movementVector and keeps a static list of live fireballs. Each frame it
 * hides its renderer outside active rooms, steps speed times frame time forward and circle-casts
 * that far ahead. The first hit that is neither the caster nor a note moving its way stops it, and
 * a Combustion_Trg_Base there gets Interact. It is destroyed after life seconds, on a save load,
 * or one second after a hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FireballSys : MonoBehaviour
{
	/// <summary>
	/// Start adds and OnDestroy removes, so the list holds fireballs that have started and are not
	/// destroyed.
	/// </summary>
	private static List<FireballSys> _fbList = new List<FireballSys>();

	private float spawnTime;

	private ActivationTrigger[] actTrigs;

	private bool done;

	public float speed = 6f;

	public float life = 2f;

	public float radius = 0.3f;

	public Vector3 movementVector { get; set; }

	private static void RegisterNewFireball(FireballSys fbs)
	{
		_fbList.Add(fbs);
	}

	private static void UnregisterFireball(FireballSys fbs)
	{
		for (int i = 0; i < _fbList.Count; i++)
		{
			if (fbs == _fbList[i])
			{
				_fbList.RemoveAt(i);
				break;
			}
		}
	}

	public static List<FireballSys> GetFireballList()
	{
		// Returns the shared list; GetFireballListArray gives a copy that later changes don't
		// touch.
		return _fbList;
	}

	public static FireballSys[] GetFireballListArray()
	{
		return _fbList.ToArray();
	}

	private void Start()
	{
		actTrigs = StaticRoomBinding.GetInstance().rooms;
		spawnTime = Time.time;
		RegisterNewFireball(this);
		if (SavingManager.GetInstance())
		{
			SavingManager.GetInstance().OnLoaded += Kill;
		}
	}

	public void Kill()
	{
		if (this)
		{
			if (base.gameObject)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			if (SavingManager.GetInstance())
			{
				SavingManager.GetInstance().OnLoaded -= Kill;
			}
		}
	}

	public void KillReally()
	{
		if (this)
		{
			if (base.gameObject)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			if (SavingManager.GetInstance())
			{
				SavingManager.GetInstance().OnLoaded -= Kill;
			}
		}
	}

	private void OnDestroy()
	{
		UnregisterFireball(this);
	}

	private bool CheckIfAbortiveObject(RaycastHit2D hit)
	{
		if (hit.collider.name.Contains("PriestNote2"))
		{
			ObjectWaypointMovementSys mover = hit.collider.GetComponent<ObjectWaypointMovementSys>();
			if (mover)
			{
				// A positive dot product means the note moves with the fireball, so the fireball
				// passes through it.
				float alignment = Vector3.Dot(movementVector.normalized, mover.LastVector.normalized);
				if (alignment > 0f)
				{
					return true;
				}
			}
		}
		return false;
	}

	private void Update()
	{
		if (done)
		{
			return;
		}
		bool inActiveRoom = false;
		for (int i = 0; i < actTrigs.Length; i++)
		{
			if (actTrigs[i].gameObject.activeInHierarchy && actTrigs[i].CheckInside(base.transform.position))
			{
				inActiveRoom = true;
				break;
			}
		}
		base.GetComponent<Renderer>().enabled = inActiveRoom;
		if (Time.time >= spawnTime + life)
		{
			Kill();
			return;
		}
		base.transform.Translate(movementVector.normalized * speed * Time.deltaTime);
		// Starting 0.2 below undoes the 0.2 lift given at spawn in Combustion.
		RaycastHit2D hit = Physics2D.CircleCast(base.transform.position - new Vector3(0f, 0.2f, 0f), radius, movementVector, speed * Time.deltaTime);
		if (hit && !hit.collider.GetComponent<Combustion>() && !CheckIfAbortiveObject(hit))
		{
			// done halts movement and hits while the impact animation plays until Kill.
			done = true;
			Combustion_Trg_Base target = hit.collider.GetComponent<Combustion_Trg_Base>();
			if (target)
			{
				target.Interact(UnityEngine.Object.FindObjectOfType<Combustion>());
			}
			if (AudioMgr.GetInstance())
			{
				AudioMgr.GetInstance().PlaySound("fireballhit");
			}
			base.GetComponent<AnimationSystem>().Play(base.GetComponent<AnimationSystem>().GetByKey("flying"), 0);
			Invoke("Kill", 1f);
		}
	}
}
