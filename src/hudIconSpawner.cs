using UnityEngine;

/// <summary>
/// Spawns the HUD icons and power effects over world objects: one prefab per SpawnType, placed
/// under hudRoot, its HUDtrackingSys set to follow the target.
/// </summary>
public class hudIconSpawner : MonoBehaviour
{
	public enum SpawnType
	{
		SpeechBubble,
		AlertIndicator,
		AndroidAlertIndicator,
		MindWipedIndicator,
		MindControlledIndicator,
		PowerCombustion,
		PowerMindControl,
		PowerMindControlTarget,
		PowerMindControlTouchTargetFx,
		PowerMindControlTouchVictimFx,
		PowerMindWipe,
		PowerTelekinesis,
		PowerTelekinesisTarget,
		PowerTelekinesisDragFx
	}

	static hudIconSpawner instance;

	/// <summary>
	/// Indexed by SpawnType.
	/// </summary>
	public GameObject[] prefabs = new GameObject[0];
	/// <summary>
	/// Parent of the spawned icons; this object when unset.
	/// </summary>
	public Transform hudRoot;

	void Awake()
	{
		instance = this;
	}

	public static hudIconSpawner GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public GameObject Spawn(Transform target, SpawnType type)
	{
		GameObject pref = (int)type < prefabs.Length ? prefabs[(int)type] : null;
		if (!pref)
		{
			Debug.LogWarning("No HUD icon for " + type);
			return null;
		}
		GameObject go = Instantiate(pref, target.position, Quaternion.identity);
		go.transform.SetParent(hudRoot ? hudRoot : transform, true);
		go.SetActive(true);
		HUDtrackingSys hs = go.GetComponent<HUDtrackingSys>();
		if (hs)
			hs.SetParent(target, null);
		return go;
	}
}
