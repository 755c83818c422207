/*
 * Each frame, sets this sprite's colour to white with an alpha taken from NightFaderSys's night
 * density. A density of 0.3 gives alpha 0.3, or 0.7 when flip is set.
 */
using UnityEngine;

public class SprAlphaFromNightlevelSys : MonoBehaviour
{
    public bool flip;

    private SpriteRenderer spr;
    private NightFaderSys nfs;

    void Start()
    {
        nfs = GetComponent<NightFaderSys>();
        spr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if(spr && nfs)
            spr.color = new Color(1f, 1f, 1f, flip ? 1f - nfs.currentNightDensity : nfs.currentNightDensity);
    }
}
