/*
 * Mutes in-game music and keeps this object across scene loads until the scene at build index 1
 * becomes active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Start()
    {
        InGameMusicSys.GetInstance().isMuted = true;
        // DontDestroyOnLoad only applies to root objects, so the object is unparented first.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            Destroy(gameObject);
        }
    }
}
