/*
 * Turns a dial-style UI control into a number from 0 to 99. Update builds up an angle from the
 * Move Left/Move Right buttons (40 degrees per second) or from dragging the pointer around the
 * wheel's centre. It then wraps the angle into [0,360) and maps it to a number plus a fractional
 * scroll offset, so the digit strip slides between neighbouring numbers, and it also swaps the
 * ring and cap sprites. On release, or when button turning stops without a touch, OnPointerUp sets
 * the number to the nearest value and resets the scroll. The touching and moved flags decide
 * whether a frame recomputes anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SafeWheel : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
	public int range = 100;

	public ScrollRect window;
	public GameObject numberText1;
	public GameObject numberText2;
	public Image wheelCap;
	public Image wheel;
	public Sprite[] wheelRingTex;
	public Sprite[] WheelCapTex;
	/// <summary>
	/// Pointer positions are kept relative to the wheel's RectTransform position, so their
	/// direction gives the angle around the wheel's centre.
	/// </summary>
	private Vector2 touchPos = new Vector2(0f,0f);
	private Vector2 touchLastPos = new Vector2(0f,0f);
	
	public int number;
	public float angle;
	public bool touching;
	private bool moved;
	
	// Use this for initialization
	void Start ()
	{
		reset ();
	}
	
	public void reset ()
	{
		number = 0;
		touchPos = new Vector2(0f,0f);
		touchLastPos = new Vector2(0f,0f);
		angle = 0;
		setText (number);
	}

	private void setText (int number)
	{
		Text[] childText = numberText2.GetComponentsInChildren<Text>();
		foreach (Text childT in childText)
		{
			// The second text shows the following number, wrapping 99 to "0".
			childT.text = ((number+1)==100)?"0":(number + 1).ToString();
		}
		
		childText = numberText1.GetComponentsInChildren<Text>();
		foreach(Text childT in childText)
		{
			childT.text = number.ToString();
		}    
	}

	// Update is called once per frame
	void Update ()
	{
		if(InputManager.GetInstance().GetButton("Move Left"))
		{
			angle -= Time.deltaTime*40;
			moved = true;
		}else if(InputManager.GetInstance().GetButton("Move Right"))
		{
			angle += Time.deltaTime*40;
			moved = true;
		}else if(moved && !touching){
			moved = false;
			// Keyboard turning has just stopped, so the release logic runs; the event data is not
			// read there.
			OnPointerUp(null);
		}
		if(touching)
		{

			touchPos = (Vector2) Input.mousePosition - (Vector2) gameObject.GetComponent<RectTransform>().position;
			if((touchPos-touchLastPos).magnitude> 0.25f)
			{
				// Vector2.Angle is unsigned (0 to 180), so the cross product's sign sets the
				// direction: a counter-clockwise drag lowers the angle. Only half the swept angle
				// is applied.
				float addAngle = Vector2.Angle(touchLastPos, touchPos);
				if(Vector3.Cross(touchLastPos.normalized, touchPos.normalized).z > 0)
				{//use left hand rule
					addAngle = -addAngle;
				}
				angle += addAngle*.5f;
				touchLastPos = touchPos;
				moved = true;
			}

		}
		if(moved)
		{
			if(angle < 0){
				angle += 360;
			}
			if(angle >= 360){
				angle -= 360;
			}
			// Each number spans 3.6 degrees. For angle 91.8, preRound is 25.5, so number is 25 and
			// the scroll position is 1 - 0.5 = 0.5, halfway to the next digit.
			float preRound = angle / 360 * 100;
			window.verticalNormalizedPosition = 1-(angle / 360 * 100 - (int)preRound);
			number = (int)(preRound) % 100;
			while(number < 0)
				number += 100;
			while(number >= 100)
				number -= 100;
			setText(number);
			wheel.sprite = wheelRingTex[number % wheelRingTex.Length];
			// The cap cycles through its sprites twice per 100 numbers; with 10 cap sprites,
			// number 25 gives 25*2*0.1 = index 5.
			wheelCap.sprite = WheelCapTex[(int)(number*2*(WheelCapTex.Length/100f)) % WheelCapTex.Length];
		}
	}

	public void OnPointerDown(PointerEventData eventData){
		touching = true;
		touchLastPos = eventData.position - (Vector2) gameObject.GetComponent<RectTransform>().position;
	}
	public void OnPointerUp(PointerEventData eventData){
		touching = false;
		moved = false;
		//round angle to nearest number
		number = (int)(Mathf.Round(angle / 360 * 100));
		while(number < 0)
			number += 100;
		while(number >= 100)
			number -= 100;
		setText(number);
		window.verticalNormalizedPosition = 1;
	}
}
