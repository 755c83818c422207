/*
 * Hides the sprite renderer every frame while the menu manager's RetroNight value equals 1.
 */
using UnityEngine;

public class DisableSprRenIfRetroNight : MonoBehaviour
{
    SpriteRenderer sprRen;
    void Start()
    {
        sprRen = GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        sprRen.enabled = !(MenuMgr.GetInstance().RetroNight == 1);
    }
}
