/*
 * When triggered, sets health to the given value, or to the current maximum when health is zero or
 * negative.
 */
using UnityEngine;

public class SetHealth : MonoBehaviour
{
    public float health = -1;
	
    public void OnTrigger()
    {
        float newHealth = health > 0 ? health : HealthBarSys.GetInstance().maxHealth;
        // A value above the maximum raises the maximum to it before health is set.
        if (newHealth > HealthBarSys.GetInstance().maxHealth)
            HealthBarSys.GetInstance().maxHealth = newHealth;

        HealthBarSys.GetInstance().Health = newHealth;
    }
}
