using UnityEngine;

/// <summary>
/// Settings looked at on startup, before any menu: whether the analytics question was answered.
/// </summary>
public class startupSettingMgr : MonoBehaviour
{
	public bool hasSetAnalytics
	{
		get { return PlayerPrefs.HasKey("set_analytics"); }
	}
}
