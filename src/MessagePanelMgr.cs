using UnityEngine;

/// <summary>
/// Knows the popup message panels, to tell whether one of them is on screen.
/// </summary>
public class MessagePanelMgr : MonoBehaviour
{
	public GameObject[] panels = new GameObject[0];

	static MessagePanelMgr instance;

	void Awake()
	{
		instance = this;
	}

	public static MessagePanelMgr GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool MessagesVisible()
	{
		for (int i = 0; i < panels.Length; i++)
			if (panels[i] && panels[i].activeInHierarchy)
				return true;
		return false;
	}
}
