/*
 * Crossfades through a list of background sprites as the credits scroll, but only when allow is
 * set, as it is when a GameEndDetectObject marker exists at Start. Two image layers are used: the
 * first holds the previous sprite at full alpha while the second fades in the new one at
 * crossFadeSpeed per second. Scroll progress comes from CreditsMgr.GetScrollPos, normalized
 * against the first position read.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsBgMgr : MonoBehaviour
{
    public Image img1d;
    public Image img2d;

    public CanvasGroup img1g;
    public CanvasGroup img2g;

    public float crossFadeSpeed = 0.1f;
    bool crossFadeInProg;
    public string resBase;

    public string[] resWriteAr;

    public Sprite[] sprList;
    float timer;

    int curInd = 0;
    public float startScrollRequirement = 0.1f;
    float startScroll = -1f;

    public bool allow;

    public void WriteConcepts()
    {
        
    }

    void SetAlpha(bool first, float val)
    {
        CanvasGroup group = first ? img1g : img2g;
        group.alpha = val;
        group.gameObject.SetActive(true);
    }

    void SetImage(bool first, Sprite val)
    {
        Image srcImg = first ? img1d : img2d;
        srcImg.sprite = val;
        srcImg.transform.parent.gameObject.SetActive(true);
    }

    void StartCrossfade(Sprite newImg)
    {
        img1d.sprite = img2d.sprite;
        if (img1d.sprite)
        { SetAlpha(true, 1f); }
        else
        { SetAlpha(false, 0f); }

        SetImage(false, newImg);
        SetAlpha(false, 0f);
        crossFadeInProg = true;
    }

    private CreditsMgr cMgr;
    /// <summary>
    /// While the stored start is below 1, each call re-reads the current position and returns 0;
    /// after that it returns the fraction of the starting distance already covered. Example: a
    /// start of 800 and a current 200 give 0.75.
    /// </summary>
    float GetScrollNormalized()
    {
        if(startScroll < 1f)
        {
            startScroll = cMgr.GetScrollPos();
            return 0f;
        }
        return (1f - (cMgr.GetScrollPos() / startScroll));
    }

    void Start ()
    {
        cMgr = FindObjectOfType<CreditsMgr>();
        SetAlpha(false, 0f);
        SetAlpha(true, 0f);

        GameObject gameEndMarker = GameObject.Find("GameEndDetectObject");
        if (gameEndMarker)
        {
            Destroy(gameEndMarker);
            allow = true;
        }
    }

    bool hasWritten;
    void Update ()
    {
        if (allow)
        {
            if (!hasWritten)
            {
                hasWritten = true;
                WriteConcepts();
            }

            // Thresholds are spaced evenly from startScrollRequirement: with 4 sprites and 0.1,
            // diff is 0.18, so the sprites start at 0.1, 0.28, 0.46 and 0.64.
            float diff = (1f - startScrollRequirement) / (sprList.Length + 1);
            if (curInd < sprList.Length && GetScrollNormalized() >= startScrollRequirement + (diff*curInd))
            {
                StartCrossfade(sprList[curInd]);
                curInd++;
            }
        }

        if (crossFadeInProg)
        {
            SetAlpha(false, img2g.alpha + (crossFadeSpeed * Time.deltaTime));
            if (img2g.alpha >= 1f)
            {
                crossFadeInProg = false;
                SetAlpha(false, 1f);
            }
        }
    }
}
