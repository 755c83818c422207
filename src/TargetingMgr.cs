using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The player's one current target. The targetable objects (power targets, item-use and inspect
/// spots, world items, NPCs) are gathered every frame; without a manual choice the nearest within
/// maxAutoTargetRange of the player is taken. A target that goes inactive or stops being
/// targetable is dropped, and nothing is targeted while a registered cutscene plays.
/// A manual choice ends once the player walks on by keys, pad or stick, not while a path is
/// walked (a tapped target or an item use); a power that holds its target keeps the player still.
/// </summary>
public class TargetingMgr : MonoBehaviour
{
	public float maxAutoTargetRange = 1.5f;

	// Optional marker and label that follow the current target.
	public GameObject targetMarker;
	public Text targetNameText;

	[System.NonSerialized]
	public List<GameObject> targetable = new List<GameObject>();

	public bool targetingIsManual { get; private set; }

	GameObject currentTarget;
	List<AnimationSequencerSys> sequences = new List<AnimationSequencerSys>();

	static TargetingMgr instance;

	public static TargetingMgr GetInstance()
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

	public GameObject GetCurrentTarget()
	{
		return currentTarget ? currentTarget : null;
	}

	/// <summary>
	/// A chosen target stays until it is lost, another is set or the player walks on; null goes
	/// back to automatic.
	/// </summary>
	public void SetTarget(GameObject target)
	{
		currentTarget = target;
		targetingIsManual = target != null;
	}

	public void RegisterAniSeqSys(AnimationSequencerSys seq)
	{
		if(!sequences.Contains(seq))
			sequences.Add(seq);
	}

	public string GetCurrentTargetName()
	{
		GameObject t = GetCurrentTarget();
		if(!t)
			return string.Empty;

		TargetingItem ti = t.GetComponentInChildren<TargetingItem>();
		if(ti)
			return LocalizationSys.GetWithKey(ti.targetName);
		PowerTarget_Base pt = t.GetComponent<PowerTarget_Base>();
		if(pt)
			return LocalizationSys.GetWithKey(pt.targetName);
		TargetableItemObject tio = t.GetComponent<TargetableItemObject>();
		if(tio)
			return LocalizationSys.GetWithKey(tio.targetName);
		return t.name;
	}

	bool SequencePlaying()
	{
		sequences.RemoveAll(s => !s);
		for(int i = 0; i < sequences.Count; i++)
		{
			if(sequences[i].IsPlaying)
				return true;
		}
		return false;
	}

	void AddTargetable<T>(System.Predicate<T> ok = null) where T : MonoBehaviour
	{
		T[] found = FindObjectsOfType<T>();
		for(int i = 0; i < found.Length; i++)
		{
			if(found[i].enabled && (ok == null || ok(found[i])) && !targetable.Contains(found[i].gameObject))
				targetable.Add(found[i].gameObject);
		}
	}

	static bool Shown(MonoBehaviour mb)
	{
		SpriteRenderer sr = mb.GetComponent<SpriteRenderer>();
		return !sr || sr.enabled;
	}

	void RefreshTargetable()
	{
		targetable.Clear();
		if(SequencePlaying())
			return;

		AddTargetable<PowerTarget_Base>();
		AddTargetable<TargetingItem>();
		AddTargetable<TargetableItemObject>();
		AddTargetable<Route>();
		AddTargetable<BumpSpeak>();
		AddTargetable<TriggerMgr>(t => t.requireUseButtonToActivate);
		// The chore rewards stay in place, hidden until unlocked.
		AddTargetable<World_Item>(Shown);
		AddTargetable<Ouija_Item>(Shown);
		AddTargetable<Tricycle_Item>(Shown);

		// Hidden NPCs and power targets switched off by nonTargetable are left out.
		targetable.RemoveAll(go =>
		{
			Route rt = go.GetComponent<Route>();
			if(rt && !rt.GetVisible())
				return true;
			Confusion_Trg_Base[] ct = go.GetComponents<Confusion_Trg_Base>();
			for(int i = 0; i < ct.Length; i++)
			{
				if(ct[i].nonTargetable)
					return true;
			}
			return false;
		});
	}

	void Update()
	{
		RefreshTargetable();

		Movement player = Movement.GetInstance();
		if(targetingIsManual && player && player.movVec != Vector3.zero && player.pathfindMode == Movement.PathfindMode.None)
			targetingIsManual = false;

		if(currentTarget && !targetable.Contains(currentTarget))
			currentTarget = null;
		if(!currentTarget)
			targetingIsManual = false;

		if(!targetingIsManual)
		{
			currentTarget = null;
			if(Movement.GetInstance())
			{
				Vector2 playerPos = Movement.GetInstance().transform.position;
				float nearest = maxAutoTargetRange;
				for(int i = 0; i < targetable.Count; i++)
				{
					float dist = ((Vector2)targetable[i].transform.position - playerPos).magnitude;
					if(dist <= nearest)
					{
						nearest = dist;
						currentTarget = targetable[i];
					}
				}
			}
		}

		GameObject t = GetCurrentTarget();
		if(targetMarker)
		{
			targetMarker.SetActive(t != null);
			if(t)
			{
				TargetOffsetter offsetter = t.GetComponent<TargetOffsetter>();
				targetMarker.transform.position = t.transform.position + (offsetter ? offsetter.GetCurrentOffset() : Vector3.zero);
			}
		}
		if(targetNameText)
			targetNameText.text = GetCurrentTargetName();
	}
}
