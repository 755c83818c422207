/*
 * Plays frame-by-frame sprite animations on the attached SpriteRenderer, looking clips up by key
 * in an AnimationDatabase and at most one inherited database. Play sets the current clip and
 * frame, spawns the clip's effect and fires its triggers. Update then advances one frame each time
 * the 1/frameTime interval has passed, either wrapping or holding the last frame.
 * GetByDirectionVector picks among directional keys; with DirectionLock on, it keeps returning the
 * last directional clip until the current clip reaches its end.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class AnimationSystem : MonoBehaviour
{
	public AnimationDatabase animationDB;
	public string defaultAnimation;
	
	public bool playOnStart, playOnAwake, playOnEnable;
	
	public GameObject triggerHost;
	
	
	public string GetCurrentAnimationName()
	{
		if (current == null) return string.Empty;
		if (!current) return string.Empty;
		return GetAnimationName(current, animationDB);
	}
	/////////////////////////////////////
	/// searches an animation's name by clip. this will search the clip list first, then the overwrite list
	/// 
	public string GetAnimationName(AnimationDBclip clip, AnimationDatabase db, int layer = 0)
	{
		if (!clip)
		{
			Debug.LogWarning(this + " clip was not given.");
			return string.Empty;
		}
		if (!db)
		{
			Debug.LogWarning(this + " database was not given.");
			return string.Empty;
		}
		// layer counts inherit hops, so only the given database and one inherited level are
		// searched; a clip found only two levels down gives an empty name.
		if (layer > 1)
		{
			Debug.LogWarning(this + " couldn't find animation name since inheritance went too deep.");
			return string.Empty;
		}
		
		// Entries with no clip are skipped before Equals is called on them.
		for (int i = 0; i < db.animationClips.Count; i++)
		{
			if (!db.animationClips[i].clip) continue;
			if (db.animationClips[i].clip.Equals(clip))
			{
				return db.animationClips[i].key;
			}
		}
		for (int i = 0; i < db.overwriteList.Count; i++)
		{
			if (!db.overwriteList[i].clip) continue;
			if (db.overwriteList[i].clip.Equals(clip))
			{
				return db.overwriteList[i].key;
			}
		}
		
		if (db.inherit)
			return GetAnimationName(clip, db.inherit, layer + 1);
		
		Debug.LogWarning(this + " couldn't find animation name from database " + db + " at inheritance level " + layer);
		return string.Empty;
	}
	/////////////////////////////////////
	/// public. search an animation by key from animationDB in this component.
	/// 
	public AnimationDBclip GetByKey(string key)
	{
		if (animationDB)
			return GetByKey(key, animationDB);
		return null;
	}
	
	/////////////////////////////////////
	/// searches an animation by key. this will search the clip list first, then the overwrite list
	/// 
	public AnimationDBclip GetByKey(string key, AnimationDatabase db, int layer = 0)
	{
		// The same depth limit as GetAnimationName applies: only layer 0 and layer 1 are searched.
		if (layer > 1)
		{
			Debug.LogWarning(this + " couldn't find animation with key " + key + " since inheritance went too deep.");
			return null;
		}
		// A key match in animationClips is returned even when its clip is null, and that ends the
		// search; overwrite entries count only when they hold a clip.
		for (int i = 0; i < db.animationClips.Count; i++)
		{
			if (db.animationClips[i].key == key)
			{
				return db.animationClips[i].clip;
			}
		}
		for (int i = 0; i < db.overwriteList.Count; i++)
		{
			if (db.overwriteList[i].key == key
				&& db.overwriteList[i].clip != null)
			{
				return db.overwriteList[i].clip;
			}
		}
		
		if (db.inherit)
			return GetByKey(key, db.inherit, layer + 1);
		
		Debug.LogWarning(this + " couldn't find animation with key " + key + " from database " + db);
		return null;
	}
	
	
	/// <summary>
	/// _currentlyDlocking is set when a directional clip is found under DirectionLock, and Update
	/// clears it when the current clip reaches its last frame.
	/// </summary>
	private bool _currentlyDlocking;
	private AnimationDBclip _currentDlockAnimation;
	public bool DirectionLock { get; set; }
	
	public AnimationDBclip GetByDirectionVector(Vector2 vector, string center, string left, string up, string right, string down)
	{
		AnimationDBclip retVal = null;
		// The x axis is tested first, so diagonals pick left or right: (1,1) normalizes to (0.707,
		// 0.707) and gives the right key. A zero vector matches no direction.
		Vector2 direction = vector.normalized;
		if (direction.x < -.5f) retVal = GetByKey(left);
		else if (direction.x > .5f) retVal = GetByKey(right);
		else if (direction.y < -.5f) retVal = GetByKey(down);
		else if (direction.y > .5f) retVal = GetByKey(up);
		
		if (DirectionLock && retVal != null)
		{
			_currentDlockAnimation = retVal;
			_currentlyDlocking = true;
		}
		
		// When no direction matched, a locked clip wins over center; an empty center key returns
		// null without a lookup.
		if (retVal != null)
			return retVal;
		else if (DirectionLock && _currentlyDlocking)
			return _currentDlockAnimation;
		
		if (center == string.Empty) return null;
		return GetByKey(center);
	}
	
	
	////
	/// playing
	/// 
	private void CheckEffectInit()
	{
		// Runs when a clip starts and each time a looping clip wraps: it spawns the effect prefab
		// at this object's pose and fires every trigger on triggerHost.
		if (_current.effectPref)
		{
			Instantiate(_current.effectPref, transform.position, transform.rotation);
		}
		for (int i = 0; i < _current.trigger.Length; i++)
		{
			TriggerHandler.FireTrigger(triggerHost, _current.trigger[i], true, true);
		}
	}
	
	public void Play(AnimationDBclip clip, int startframe = 0)
	{
		if (!clip)
		{
			Stop();
			return;
		}
		
		// Playing the clip that is already current does nothing, so it neither restarts nor
		// refires effects; setting both playOnAwake and playOnEnable therefore starts the default
		// clip once. startframe must be a valid index into spriteList.
		if (clip != _current)
		{
			_index = startframe;
			_current = clip;
			// frameTime acts as frames per second: a value of 10 gives a new frame every 0.1 s.
			frameLeft = Time.time + 1f/_current.frameTime;
			_isPlaying = true;
			CheckEffectInit();
			if (spr_ren)
				spr_ren.sprite = _current.spriteList[index];
		}
	}
	
	////////////////////
	/// stop the animation playing
	/// 
	public void Stop()
	{
		// The sprite stays on screen; Update returns at once because current is null.
		_current = null;
		_isPlaying = false;
	}
	
	
	
	////
	/// attributes
	/// 
	public AnimationDBclip current {get{return _current;}}
	private AnimationDBclip _current;
	
	public bool isLooping {get{if (!current) return false; return current.looping;}}
	
	private int _index;
	public int index
	{
		get{return _index;}
		set{_index = value;}
	}
	
	public bool isPlaying {get{return _isPlaying;}}
	private float frameLeft;
	private bool _isPlaying;
	private SpriteRenderer spr_ren;
	
	#region builtin_unity
	
	void Awake()
	{
		spr_ren = GetComponent<SpriteRenderer>();
		if (playOnAwake)
			Play(GetByKey(defaultAnimation), 0);
	}
	/// <summary>
	/// The renderer is fetched in Awake, Start and OnEnable, so whichever play flag fires first
	/// already has it.
	/// </summary>
	void Start()
	{
		spr_ren = GetComponent<SpriteRenderer>();
		if (playOnStart)
			Play(GetByKey(defaultAnimation), 0);
	}
	
	void OnEnable()
	{
		spr_ren = GetComponent<SpriteRenderer>();
		if (playOnEnable)
			Play(GetByKey(defaultAnimation), 0);
	}
	public bool AllowDuringGameover { get; set; }
	
	void Update()
	{
		if (!current) return;
		// Frames do not advance while the game-over menu is open unless AllowDuringGameover is
		// set.
		if (!AllowDuringGameover && MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.GameOver))
			return;
		if (Time.time > frameLeft)
		{
			// The next deadline is measured from now rather than from the old deadline, so at most
			// one frame advances per Update.
			frameLeft = Time.time + 1f/current.frameTime;
			_index++;
			// With 4 sprites, index 3 becomes 4: a looping clip wraps to 0 and refires its
			// effects, while a non-looping one stays on 3 with isPlaying false and current still
			// set.
			if (index >= _current.spriteList.Count)
			{
				if (_current.looping)
				{
					_index = 0;
					CheckEffectInit();
				}
				else
				{
					_index = _current.spriteList.Count-1;
					_isPlaying = false;
				}
				_currentlyDlocking = false;
			}
			if (spr_ren)
				spr_ren.sprite = _current.spriteList[_index];
		}
		
	}
	
	public void ReAssignSprite(int ind = -1)
	{
		// A negative ind means the current frame is redrawn.
		if (ind < 0)
			ind = _index;
		
		if (_current == null)
		{
			Debug.Log("Couldn't ReAssignSprite since _current == null on " + this, this);
			return;
		}
		
		// The renderer is fetched lazily in case this runs before Awake has set it.
		if (!spr_ren)
			spr_ren = GetComponent<SpriteRenderer>();
		
		if (spr_ren)
			spr_ren.sprite = _current.spriteList[ind];
	}
	#endregion
}
