/*
 * Moves a short-lived projectile in a straight line and sets the game-over flag while it is within
 * 0.5 units of the player. Init sets the direction at speed 0.5. The object destroys itself after
 * one second, or when SavingManager finishes loading.
 */
using UnityEngine;

public class Charles_SplashSys : MonoBehaviour
{
    Vector3 movVector;

    float speed = 0.5f;
    float lifeLeft = 1f;

    void Start ()
    {
        if (SavingManager.GetInstance())
        {
            SavingManager.GetInstance().OnLoaded += Kill;
        }

        AnimationSystem ansys = GetComponent<AnimationSystem>();
        if (ansys) { ansys.AllowDuringGameover = true; }
    }

    void Kill()
    {
        // Returns early if a load event arrives after this component was destroyed; unsubscribing
        // below keeps the handler from staying registered on SavingManager.
        if (!this) { return; }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
        if (SavingManager.GetInstance())
        {
            SavingManager.GetInstance().OnLoaded -= Kill;
        }
    }

    public void Init(Vector3 dir)
    {
        movVector = dir.normalized * speed;
    }

    void Update ()
    {
        lifeLeft -= Time.deltaTime;
        if (lifeLeft<0)
        {
            Kill();
            return;
        }

        if (Movement.GetInstance())
        {
            float dist = (Movement.GetInstance().transform.position - transform.position).magnitude;
            if(dist < 0.5f)
            {
                //We killed the player
                if (GameOverMgr.GetInstance())
                {
                    GameOverMgr.GetInstance().gameOverTriggered = true;
                }
            }
        }

        transform.Translate(movVector * Time.deltaTime);
    }
}
