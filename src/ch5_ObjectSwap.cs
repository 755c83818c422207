using UnityEngine;

/// <summary>
/// Shows the first day's version of a place or the later one, as isFirstDay says
/// (Trigger_SetDayBool sets it, also while this is inactive; it applies when enabled again).
/// </summary>
public class ch5_ObjectSwap : MonoBehaviour
{
	public bool isFirstDay = true;
	public GameObject[] firstDayObjects = new GameObject[0];
	public GameObject[] laterDayObjects = new GameObject[0];

	void OnEnable()
	{
		Swap();
	}

	void Update()
	{
		Swap();
	}

	void Swap()
	{
		for (int i = 0; i < firstDayObjects.Length; i++)
		{
			firstDayObjects[i].SetActive(isFirstDay);
		}
		for (int i = 0; i < laterDayObjects.Length; i++)
		{
			laterDayObjects[i].SetActive(!isFirstDay);
		}
	}
}
