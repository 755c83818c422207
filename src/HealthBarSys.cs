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

	float health = 100f;

	public float Health
	{
		get { return health; }
		set
		{
			health = value;
			RefreshFill();
		}
	}

	void RefreshFill()
	{
		if (fill)
			fill.fillAmount = maxHealth > 0f ? Mathf.Clamp01(health / maxHealth) : 0f;
	}

	// maxHealth is a plain field, so the fill is checked again each frame.
	void LateUpdate()
	{
		RefreshFill();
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
		if (barRoot)
			barRoot.SetActive(v);
	}

	public void SetBarType(BarType t)
	{
		if (fill && (int)t < barColors.Length)
			fill.color = barColors[(int)t];
	}
}
