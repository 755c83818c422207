/*
 * Each frame, sorts this sprite in front of the player (order 1) when its y plus yOffset is below
 * the player's y, and behind it (-1) otherwise.
 */
using UnityEngine;

public class SetPlayerRelativeDrawDepth : MonoBehaviour
{
    public float yOffset = -0.3f;

    private SpriteRenderer sren;

    void Start()
    {
        sren = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        sren.sortingOrder = this.transform.position.y + yOffset < Movement.GetInstance().transform.position.y ? 1 : -1;
    }
}
