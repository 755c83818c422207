/*
 * Plays a short pop effect: Prime shows a sprite, then each frame grows it toward about 1.5 times
 * its size and fades it out over half a second before deactivating the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiInvOverlayEffect : MonoBehaviour {

    Image img;
    RectTransform rt;
    /// <summary>
    /// Elapsed seconds while playing and -1 when idle, which is what IsInProgress reads.
    /// </summary>
    float startTime = -1;
    float duration = 0.5f;
    float scaleFactor = 0.5f;

    public void Prime(Sprite spr)
    {
        if (!img)
        {
            img = GetComponent<Image>();
            rt = (RectTransform)transform;
        }
        img.sprite = spr;
        gameObject.SetActive(true);
        SetScale(1.0f);
        startTime = 0;
    }

    public bool IsInProgress()
    {
        return startTime >= 0;
    }

    void SetScale(float s)
    {
        rt.localScale = new Vector3(s, s, 1);
    }

    void SetAlpha(float a)
    {
        img.color = new Color(1, 1, 1, a);
    }

	void Update () {
        startTime += Time.deltaTime;
        // At 0.25 s this gives scale 1.25 and alpha 0.5.
        SetScale(1.0f + startTime / duration * scaleFactor);
        SetAlpha(1.0f - startTime / duration);
        
        if (startTime > duration)
        {
            startTime = -1;
            gameObject.SetActive(false);
        }
	}
}
