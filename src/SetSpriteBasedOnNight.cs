/*
 * Each frame, swaps the sprite between its day and night versions according to DaynightMgr's
 * current state.
 */
using UnityEngine;

public class SetSpriteBasedOnNight : MonoBehaviour
{
    public Sprite daySpr, nightSpr;

    private SpriteRenderer _sprRen;
    private SpriteRenderer CurrentRenderer
    {
        get
        {
            if (!_sprRen)
                _sprRen = GetComponent<SpriteRenderer>();

            return _sprRen;
        }
    }

    void Start()
    {
        // When no day sprite is assigned, the sprite the renderer starts with is used instead.
        if (daySpr == null && CurrentRenderer)
            daySpr = CurrentRenderer.sprite;

        // When no night sprite is assigned, a warning is logged and the day sprite is used for
        // both states.
        if (nightSpr == null)
        {
            Debug.LogWarning("No night sprite defined for " + this, this);
            nightSpr = daySpr;
        }
    }

    void Update()
    {
        if (DaynightMgr.GetInstance() && CurrentRenderer)
        {
            bool isNight = DaynightMgr.GetInstance().currentState == DaynightMgr.DayState.Night;
            CurrentRenderer.sprite = isNight ? nightSpr : daySpr;
        }
    }
}
