/*
 * Caps PowerMgr's mana at maxPower every frame while this component runs.
 */
using UnityEngine;

public class PowerLimiter : MonoBehaviour
{
	public float maxPower = 30f;

	void Update()
	{
		if( PowerMgr.GetInstance() && PowerMgr.GetInstance().mana > maxPower )
		{
			PowerMgr.GetInstance().mana = maxPower;
		}
	}
}
