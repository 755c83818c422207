/*
 * Hides the enemy health bar on every frame while this component is enabled.
 */
using UnityEngine;

public class HideEnemyHealthOnActivate : MonoBehaviour
{

	void Start ()
	{
		
	}
	
	void Update ()
	{
		HealthBarSys.GetInstance().SetVisible(false);
	}
}
