using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one on-screen bar: an enemy's health, or the charge of a power. fill shows Health against
/// maxHealth, in the colour of the bar type.
/// </summary>
public class HealthBarSys : MonoBehaviour
{
	public enum BarType
	{
		Normal,
		Purple,
		Constant,
		Default
	}

	static HealthBarSys instance;

	public GameObject barRoot;
	public Image fill;
	public float maxHealth = 100f;
	/// <summary>
	/// Fill colour by BarType: Normal, Purple, Constant, Default.
	/// </summary>
	public Color[] barColors = { new Color(0.8f, 0.1f, 0.1f), new Color(0.6f, 0.2f, 0.8f), Color.white, new Color(0.8f, 0.1f, 0.1f) };

	public float Health = 100f;

	// Drawn each frame, as callers set Health and maxHealth in either order.
	void LateUpdate()
	{
		if (fill)
			fill.fillAmount = Mathf.Clamp01(Health / maxHealth);
	}

	void Awake()
	{
		instance = this;
	}

	public static HealthBarSys GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void SetVisible(bool v)
	{
		barRoot.SetActive(v);
	}

	public void SetBarType(BarType t)
	{
		if (fill)
			fill.color = barColors[(int)t];
	}
}
