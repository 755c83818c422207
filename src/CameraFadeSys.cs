/*
 * Fades the screen to or from a solid color drawn with OnGUI. Fade records the start time and
 * enables the component, and OnGUI draws the overlay. After duration plus endFreezeDuration,
 * Update calls the callback once and disables the component. A new Fade replaces the current one
 * without calling the old callback.
 */
using UnityEngine;

public class CameraFadeSys : MonoBehaviour {

	private float beginTime;
	
	
	public class ParamData
	{
		public enum Direction
		{
			ToColor,
			FromColor
		}
		public delegate void CB();
		
		public Color color = Color.black;
		public Direction direction = Direction.FromColor;
		public float duration = 1f;
		public CB callback;
		
		public float endFreezeDuration = 0f;
	}
	
	ParamData curFade = null;
	
	
	private static CameraFadeSys instance;
	
	void Awake()
	{
		instance = this;
	}
	
	public static CameraFadeSys GetInstance()
	{
		return instance;
	}
	
	protected virtual void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if (curFade == null) enabled = false;
	}

	public void Fade()
	{
		Fade(new ParamData());
	}
	public void Fade(ParamData pd)
	{
		if (pd == null) return;
		beginTime = Time.time;
		curFade = pd;
		
		enabled = true;
	}
	
	
	
	// Update is called once per frame
	void Update ()
	{
		if (curFade == null) return;
		
		float elapsed = Time.time - beginTime;
		
		if (elapsed > curFade.duration + curFade.endFreezeDuration)
		{
			if (curFade.callback != null)
			{
				curFade.callback();
			}
			
			curFade = null;
			
			enabled = false;
			return;
		}
	}
	
	private int chopper = 4;
	
	void OnGUI()
	{
		if (curFade == null) return;
		
		float elapsed = Time.time - beginTime;
		
		// Clamping holds the end alpha during endFreezeDuration: full color for ToColor and clear
		// for FromColor.
		if (elapsed > curFade.duration)
		{
			elapsed = curFade.duration;
		}
		
		float alpha = elapsed / curFade.duration;
		if (curFade.direction == CameraFadeSys.ParamData.Direction.FromColor)
		{
			alpha = 1 - alpha;
		}
		
		// Alpha moves in quarters: a ToColor fade with duration 1, at 0.3 s, gives Round(1.2)/4 =
		// 0.25.
		GUI.color = new Color(curFade.color.r, curFade.color.g, curFade.color.b, Mathf.Round(alpha * chopper) / chopper);
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
	}
}
