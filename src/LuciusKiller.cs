/*
 * Destroys its own object when triggered. It does the same on touching the player, once per game
 * over, after marking game over and forcing the player's death animation.
 */
using UnityEngine;

public class LuciusKiller : MonoBehaviour
{
	
	void KillThis()
	{
		if(gameObject)
			Destroy(gameObject);
	}
	
	public void OnTrigger()
	{
		KillThis();
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(GameOverMgr.GetInstance() && other.GetComponent<Movement>() && !GameOverMgr.GetInstance().gameOverTriggered)
		{
			Debug.Log("Hit by killer");
			GameOverMgr.GetInstance().gameOverTriggered = true;
			Movement.GetInstance().GetComponent<avatarAnimationMgr>().overrideAnimation = "death";
			KillThis();
		}
	}
}
