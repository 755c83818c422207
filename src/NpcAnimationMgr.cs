/*
 * Picks a directional sprite clip each frame from how far the NPC moved since the last frame, or
 * plays a named override clip instead. The Prefix property rebuilds the six clip names the walk
 * logic uses. PlayOverrideOnce lets callers run a clip and get a callback once it stops playing.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;

[SelectionBase]
public class NpcAnimationMgr : MonoBehaviour
{
	public delegate void OverrideEndCallback();
	
	private Animator anim;
	public AnimationSystem asys;
	
	public string initialPrefix = string.Empty;	
	public bool initiateDirLock = false;
	Vector3 oldPos = Vector3.zero;
	
	bool abortInitialPrefixSetting = false;
	public bool initialPrefixSet { get; set; }
	
	public string overrideAnimation = string.Empty;

	void Start ()
	{
		anim = GetComponentInChildren<Animator>();
		if(!asys) asys = GetComponentInChildren<AnimationSystem>();
		oldPos = transform.position;
		
		if(asys) asys.DirectionLock = initiateDirLock;
	}
	
	// For some reason, changing the prefix in Start didn't work
	void Awake()
	{
		// Applies initialPrefix only if nothing has assigned Prefix yet and initialPrefixSet is
		// still false, so a prefix set earlier by another script survives.
		if(!abortInitialPrefixSetting && !initialPrefixSet)
		{
			Prefix = initialPrefix;
			initialPrefixSet = true;
		}
	}
	
	string _prefix = null;
	public string Prefix
	{
		get { return _prefix; }
		set
		{
			abortInitialPrefixSetting = true;
			_prefix = value;
			if(_prefix == null)
			{
				Debug.Log("Prefix was null at "+this, this);
				_prefix = string.Empty;
			}
			// Example: prefix "lawn" gives "lawn_staticLeft" and "lawn_up", while an empty prefix
			// gives plain "staticLeft" and "up".
			string postfix = _prefix;
			if(postfix.Length != 0)
				postfix += "_";
			aniStaticLeft = postfix+"staticLeft";
			aniStaticRight = postfix+"staticRight";
			aniUp = postfix+"up";
			aniDown = postfix+"down";
			aniLeft = postfix+"left";
			aniRight = postfix+"right";
		}
	}
	
	string aniStaticLeft, aniStaticRight, aniLeft, aniUp, aniRight, aniDown;
	
	// Sometimes we just want to play an animation and then return to idle, for example when an NPC picks up an item.
	OverrideEndCallback _ovrCallback = null;
	public void PlayOverrideOnce(string overrideAnim, OverrideEndCallback cb = null)
	{
		_ovrCallback = cb;
		overrideAnimation = overrideAnim;
	}
	
	public void ClearOverride()
	{
		_ovrCallback = null;
		overrideAnimation = string.Empty;
	}
	
	public void StopPlayback()
	{
		if(asys)
			asys.Stop();
	}
	
	[System.NonSerialized] public Vector2 facingDir;
	
	public void RefreshSet()
	{
		if(!asys) asys = GetComponentInChildren<AnimationSystem>();
		if(asys)
		{
			Update();
			asys.ReAssignSprite();
		}
		else Debug.Log("Couldn't RefreshSet on "+this);
	}
	
	void Update()
	{
		if(overrideAnimation != string.Empty)
		{
			if(asys) asys.Play(asys.GetByKey(overrideAnimation), 0);
			// The callback fires once, on the first frame the clip is no longer playing. The
			// override itself stays until ClearOverride is called.
			if((!asys || !asys.isPlaying) && _ovrCallback != null)
			{
				_ovrCallback();
				_ovrCallback = null;
			}
			return;
		}
		
		// Normalized displacement is either zero or unit length, so the 0.1 test below just means
		// the NPC moved this frame. Standing still keeps the last facing, which picks the left or
		// right idle clip.
		Vector2 velocity = (transform.position - oldPos).normalized;
		oldPos = transform.position;
		
		// To prevent static - we only read the facing direction if we are actually moving.
		if(velocity.magnitude > 0.1f)
		{
			facingDir = velocity;
		}
		
		if(anim)
		{
			anim.SetFloat("xspeed", velocity.x);
			anim.SetFloat("yspeed", velocity.y);
		}
		
		if(asys)
		{
			AnimationDBclip ani = asys.GetByDirectionVector(new Vector2(velocity.x, velocity.y), (facingDir.x < 0 ? aniStaticLeft : aniStaticRight), aniLeft, aniUp, aniRight, aniDown);
			asys.Play(ani, 0);
		}
	}
}
