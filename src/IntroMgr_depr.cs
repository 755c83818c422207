/*
 * Shows full-screen splash textures in turn, each for its matching timePerTex seconds, optionally
 * with an intro clip, then loads the next scene in build order. Pressing Space moves to the next
 * image at once, and the cursor is kept locked and hidden meanwhile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroMgr_depr : MonoBehaviour {

    public Texture[] splashImages;
    public float[] timePerTex;

    private int curFrame = 0;

    public AudioClip introAudio;

    void Start()
    {
        currentStarted = Time.time;

        if (introAudio)
        {
            GetComponent<AudioSource>().clip = introAudio;
            GetComponent<AudioSource>().Play();
        }
    }

    float currentStarted = 0;

    void OnGUI()
    {
        if (curFrame < splashImages.Length)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashImages[curFrame], ScaleMode.ScaleToFit);
        }
    }

    void Update()
    {
        // If timePerTex has fewer entries than splashImages, the sequence ends here once curFrame
        // passes its end, instead of indexing out of range.
        if (curFrame >= timePerTex.Length)
        {
            Debug.LogWarning("Texture times don't match with texture count so skipping to the end.");
            Finish();
            return;
        }
        // E.g. timePerTex[0] = 3 with a start at time 1.0: the first Update at time 4.0 or later
        // moves on and restarts the clock.
        if (Time.time >= currentStarted + timePerTex[curFrame])
        {
            curFrame++;
            currentStarted = Time.time;
            if (curFrame >= splashImages.Length)
            {
                Finish();
            }
        }

        //lock to prevent focus change when game window mouse is accidentally clicked
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        //Skipping with Space key
        if (Input.GetKeyUp(KeyCode.Space))
        {
            curFrame++;
            currentStarted = Time.time;
            if (curFrame >= splashImages.Length)
            {
                Finish();
            }
        }
    }

    public void Finish()
    {
        // Needs a scene after the active one in the build settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

}
