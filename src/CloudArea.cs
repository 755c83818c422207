/*
 * Animates a cloud sprite that grows and fades in while drifting right, glides to targetPos, then
 * blinks and fades out until it destroys itself when deathtimer runs out. Each frame the player
 * overlaps its trigger, it calls the player's cloud movement and zeroes mana.
 */
using UnityEngine;

public class CloudArea : MonoBehaviour {

    public float deathtimer = 10f;
    public Vector3 targetPos = Vector3.zero;
    public Vector3 startPos = Vector3.zero;
    float movementlerp = 0f;
    public float scalemultiplier = 0.1f;

    bool triggered = false;

    // Use this for initialization

    void Start () {
        // Subtracting a full unit of alpha makes an opaque sprite start invisible.
        transform.localScale = Vector3.one * scalemultiplier;
        GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, 1);
        startPos = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
	// Scale grows by one per second, so from 0.1 it reaches 1.5 after about 1.4 s; startPos
	// follows along so the glide starts where growth ends.
	if(scalemultiplier < 1.5f)
        {


            scalemultiplier += Time.deltaTime;
            transform.position += Vector3.right * Time.deltaTime * 0.25f;
            transform.localScale = Vector3.one * scalemultiplier;
            startPos = transform.position;
            GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, Time.deltaTime * 0.25f);

        }
        else if(movementlerp < 1)
        {
            movementlerp += Time.deltaTime * 0.25f;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            transform.position = Vector3.Lerp(startPos, targetPos, movementlerp);
        }
        else
        {
            transform.position = targetPos;
        }
        deathtimer -= Time.deltaTime;
        // These override earlier colour changes: the last 2 s blink alpha between 0 and 0.5, and
        // the final 0.5 s set alpha to the time left.
        if (deathtimer < 0.5f)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, deathtimer);
        }
        else if (deathtimer < 2f)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, Mathf.PingPong(Time.time*3, 0.5f));
        }
        if (deathtimer < 0f){ Destroy(gameObject); }

        if (triggered) { Clouded(); }
	}

    void Clouded()
    {
        Movement.GetInstance().CloudMovement();
        Movement.GetInstance().GetComponent<PowerMgr>().mana = 0;
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        if (other.gameObject == Movement.GetInstance().gameObject)
        {triggered = true;}
    }

    void OnTriggerExit2D(Collider2D other)
    {

        if (other.gameObject == Movement.GetInstance().gameObject)
        { triggered = false; }
    }
}
