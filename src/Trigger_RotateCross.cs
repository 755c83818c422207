/*
 * Flips a cross between two z rotations each time it is triggered, animating the turn and shifting
 * its tint between a red normal color and white. Init reads the starting orientation from the
 * current angle. OnTrigger flips the flag and sets when the turn ends, and Update derives angle
 * and color from the time left. SetUpright changes the flag with no turn animation.
 */
using UnityEngine;

public class Trigger_RotateCross : MonoBehaviour
{

    #region internal vars
    public float rotationUpwards = 0;
    public float rotationDownwards = 180;
    public bool isUpright = true;
    public float rotationSpeed = 2f / 8f;

    /// <summary>
    /// Time at which the current turn reaches its target; Update interpolates by how far away this
    /// still is.
    /// </summary>
    private float endTime;
    #endregion

    #region color mods
    Color invertedColor = Color.white;
    Color normalColor = new Color(0.8784314f, 0.2509804f, 0.2509804f);
    float flickerSpeed = 30f;
    #endregion

    public Transform crossTransform;

	SpriteRenderer sren;

    /// <summary>
    /// Depth-first search from this transform for the first enabled SpriteRenderer, checking each
    /// node before its children; returns null if there is none.
    /// </summary>
    SpriteRenderer GetSpriteRenderer(Transform tra = null)
    {
        if (tra == null)
            tra = transform;

        var spr = tra.GetComponent<SpriteRenderer>();
        if (spr && spr.enabled)
            return spr;

        for (int i = 0; i < tra.childCount; i++)
        {
            var childSpr = GetSpriteRenderer(tra.GetChild(i));
            if (childSpr)
                return childSpr;
        }

        return null;
    }

    public bool HasInited { get; set; }

    public void Init()
    {
        if (HasInited)
            return; HasInited = true;

        sren = GetSpriteRenderer();

        if (!crossTransform)
            crossTransform = transform;

        isUpright = true;


        // With the default angles (0 up, 180 down), a starting z of 180 reads as down; when the
        // down angle is 90 or less the test flips, so any z below 90 reads as down.
        if (rotationDownwards > 90)
        {
            if (crossTransform.localEulerAngles.z > 90)
                isUpright = false;
        }
        else
        {
            if (crossTransform.localEulerAngles.z < 90)
                isUpright = false;
        }
    }

    void Start()
    {
        Init();
    }
	
	public Vector3 GetPos()
	{
		return transform.position;
	}
	
    public void SetUpright( bool upr)
    {
        isUpright = upr;
        endTime = Time.time;
    }

    public void OnTrigger()
    {
        if(MenuStacking.GetInstance().IsMenuOpen(FullMotionVideo.GetInstance()))
            return;

        isUpright = !isUpright;
        endTime = Time.time + rotationSpeed;
        // Only turns into the down position count toward the journal statistic.
        if(!isUpright)
			JournalMgr.GetInstance().stats.AddCrossTurnCount();

        if(AudioMgr.GetInstance())
            AudioMgr.GetInstance().PlaySound("cross_turn");
    }

    void Update()
    {
        if (!gameObject.activeInHierarchy)
            return;

        float z = 0;
        // With rotationSpeed 0.25, lerpFactor is 4, so remaining falls from 1 to 0 over a quarter
        // second. Mathf.Lerp clamps, so a past endTime holds the target angle.
        float lerpFactor = 1f / rotationSpeed;
        Color c;

        if (isUpright)
        {
            var remaining = (endTime - Time.time) * lerpFactor;
            // While remaining is above 0 the angle is still on its way from the other side; at 0 it
            // rests on the target.
            z = Mathf.Lerp(rotationUpwards, rotationDownwards, remaining);
            c = Color.Lerp(normalColor, invertedColor, remaining);
        }
        else
        {
            var remaining = (endTime - Time.time) * lerpFactor;
            z = Mathf.Lerp(rotationDownwards, rotationUpwards, remaining);
            c = Color.Lerp(invertedColor, normalColor, remaining);


        }

        crossTransform.localEulerAngles = new Vector3(0, 0, z);
        if (MenuStacking.GetInstance().IsMenuOpen(null))
            c = invertedColor;

        if (sren)
            sren.color = Color.Lerp(Color.white, c, Mathf.Sin(Time.time * flickerSpeed) * .5f + .5f);

    }
}
